/*
 * Shows gamepad prompt icons over a draggable grid item. Hover and drag events from DragableObject
 * and press or release of a named gamepad action update the flags IsOver, IsMoving and IsPress.
 * Each change calls OnSliderOver, which destroys the current icons and creates new ones that match
 * those flags. Subscriptions are added in OnEnable and removed in OnDisable, so a disabled
 * component neither receives input nor rebuilds icons.
 */
using UnityEngine;
using PRIRATIX;
using Rewired;
using Minigames;


/// <summary>
/// показывает иконки геймпада (Rewired) при наведении и перетаскивании итема
/// 
/// Компонент иконки должен быть GamepadZoneIcon
/// </summary>
[RequireComponent (typeof(GridItem))]
public class GridItem_Gamepad : MonoBehaviour
{
	[Tooltip("Имя экшена для нажатия на итем (после чего стартует перемещение итема).")]
	public string PressActionName = string.Empty;
	
	[Tooltip("Префаб иконки - нажать на итем.")]
	public GamepadZoneIcon PressIconPrefab;	
	[Tooltip("Префаб иконки - отпустить итем.")]
	public GamepadZoneIcon PutIconPrefab;
	[Tooltip("Префаб иконки - переместить итем.")]
	public GamepadZoneIcon MoveIconPrefab;

    /// <summary>
    /// Taken from the same object in Awake and may be null, in which case no hover or drag events
    /// are subscribed.
    /// </summary>
    DragableObject MyDragable;
	bool IsOver;
    bool IsMoving;
    bool IsPress;

    /// <summary>
    /// Icon shows the press prompt or the move prompt, and PutIcon shows the release prompt during
    /// a drag.
    /// </summary>
    GamepadZoneIcon Icon;
	GamepadZoneIcon PutIcon;

    void Awake()
    {
        MyDragable = GetComponent<DragableObject>(); 
    }

    void OnEnable()
    {
        if (MyDragable)
        {
			MyDragable.OnZoneOver += OnSliderOver;
            MyDragable.OnDragStart += OnSliderMoveStart;
            MyDragable.OnDragEnd += OnSliderMoveEnd;
        }
		
        if (PressActionName != null)
        {
            GamepadManager.AddInputEventDelegate_ButtonPress(PressActionName, OnPressSlider);
            GamepadManager.AddInputEventDelegate_ButtonRelease(PressActionName, OnReleaseSlider);
        }
    }

    void OnDisable()
    {
        if (MyDragable)
        {
			MyDragable.OnZoneOver -= OnSliderOver;
            MyDragable.OnDragStart -= OnSliderMoveStart;
            MyDragable.OnDragEnd -= OnSliderMoveEnd;
        }

        if (PressActionName != null)
        {
            GamepadManager.RemoveInputEventDelegate_ButtonPress(PressActionName, OnPressSlider);
            GamepadManager.RemoveInputEventDelegate_ButtonRelease(PressActionName, OnReleaseSlider);
        }
    }

    void Start()
    {
     // do nothing 
    }

	bool OnSliderOver(GestureObjectBase obj, bool bOver)
	{
		// Stays false when the gamepad is disabled, and in that case the old icons are still
		// removed and no new ones are created.
		bool result = false;

		// clear icons first
		if(Icon)
			Object.DestroyObject(Icon.gameObject);
		if(PutIcon)
			Object.DestroyObject(PutIcon.gameObject);

		// show icons
		if(SingletonMB<GamepadManager>.Instance.IsGamepadEnabled)
		{
			// While dragging, the move icon is always shown and the put icon only while the action
			// button is not held; otherwise the press icon appears only while hovered.
			if(IsMoving)
	    	{
				if(MoveIconPrefab)
					Icon = GamepadZoneIcon.Create(MoveIconPrefab, transform.parent, transform.position);

				if(!IsPress && PutIconPrefab)
				PutIcon = GamepadZoneIcon.Create(PutIconPrefab, transform.parent, transform.position);
	    	}
	    	else if(bOver)
	    	{
				if(PressIconPrefab)
				Icon = GamepadZoneIcon.Create(PressIconPrefab, transform.parent, transform.position);
	    	}
		
			result = true;	
		}
		
		
        // Stored so the drag and button handlers can rebuild icons using the last known hover
        // state.
        IsOver = bOver;
        return result;
	}

    void OnSliderMoveStart(DragableObject obj)
    {
        IsMoving = true;
        // IsMoving is changed before the redraw so the new icon set reflects the drag state.
        OnSliderOver(MyDragable, IsOver); // update icon
    }

    void OnSliderMoveEnd(DragableObject obj)
    {
        IsMoving = false;        
        OnSliderOver(MyDragable, IsOver); // update icon
    }

    void OnPressSlider(InputActionEventData obj)
    {
        // Holding the button during a drag hides the put icon until it is released.
        IsPress = true;
        OnSliderOver(MyDragable, IsOver);// update icon
    }

    void OnReleaseSlider(InputActionEventData obj)
    {
        IsPress = false;
        OnSliderOver(MyDragable, IsOver);// update icon
    }

}
