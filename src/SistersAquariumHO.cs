/*
 * Runs a staged hidden-object tutorial in the aquarium scene. It listens to HO controller, drag,
 * action and tutorial events. It moves TutorialsManager stages forward or back as the player finds
 * the horseshoe, flower and "elefant", drags the watering can, or finishes the flower and boxsend
 * actions. After most steps it saves the stage under "HOTutorialStage", so the next OnHOBegin
 * resumes there. Outside single-level mode, tutorial start, stage change, end and close events
 * make the flower and "elefant" labels clickable only at stages 2 and 6. Saving "HOTutorialEnded"
 * stops the tutorial from starting again.
 */
using UnityEngine;

using Adv;
using PRIRATIX;

public class SistersAquariumHO : MonoBehaviour
{
	/// <summary>
	/// Found once in Awake. If it is null, only the static drag, action and tutorial events get
	/// subscribed, and label updates and arrow moves do nothing.
	/// </summary>
	private advHOController HOController;
	public advHOItem horseshoe;
	public advHOItemAction flower;
	public advActionMB flowerAction;
	public DragableObject wateringcan;
	public advActionMB boxsendAction;

	/// <summary>
	/// Armed when the tutorial reaches the hint stage, either by resuming at stage 9 or by finding
	/// "elefant", so that the next hint ends the tutorial.
	/// </summary>
	private bool hintTutorial = false;
	
	void Awake()
	{
		HOController = FindObjectOfType<advHOController>();
	}

	// Use this for initialization
	void Start ()
	{
		// OnDestroy repeats this same check, so unsubscribing always matches what was subscribed
		// here.
		if (!GameManager.Instance.IsSingleLevelMode) {
			
			if (HOController != null) {
				HOController.OnHOBegin += OnHOBegin;
				HOController.OnHOItemFind += OnHOItemFind;
				HOController.OnHint += OnHint;
				HOController.OnHOClick += OnClick;
			}
			DragableObject.OnDragStartBroadcast += OnDragStart;
			DragableObject.OnDragEndBroadcast += OnDragEnd;
			advActionsManager.OnActionExecuteFinish += OnActionExecute;
			TutorialsManager.OnTutorialStart += HandleOnTutorialStart;
			TutorialsManager.OnTutorialEnd += HandleOnTutorialEnd;
			TutorialsManager.OnTutorialClose += HandleOnTutorialClose;
			TutorialsManager.OnTutorialStageChanged += HandleOnTutorialStageChanged;
		}
	}

	void OnDestroy()
	{
		if (!GameManager.Instance.IsSingleLevelMode) {
			if (HOController != null) {
				HOController.OnHOBegin -= OnHOBegin;
				HOController.OnHOItemFind -= OnHOItemFind;
				HOController.OnHint -= OnHint;
				HOController.OnHOClick-=OnClick;
			}
			DragableObject.OnDragStartBroadcast -= OnDragStart;
			DragableObject.OnDragEndBroadcast -= OnDragEnd;
			advActionsManager.OnActionExecuteFinish -= OnActionExecute;
			TutorialsManager.OnTutorialStart -= HandleOnTutorialStart;
			TutorialsManager.OnTutorialEnd -= HandleOnTutorialEnd;
			TutorialsManager.OnTutorialClose -= HandleOnTutorialClose;
			TutorialsManager.OnTutorialStageChanged -= HandleOnTutorialStageChanged;
		}
		// This runs in every mode, so leaving the scene ends whatever tutorial is still running.
		if(TutorialsManager.GetInstance().IsTutorialStarted()){
			TutorialsManager.GetInstance().TutorialEnd();
		}
	}

	void OnHint (GameObject item, GameObject inventoryItem, bool bMove)
	{
		
		if (GameManager.Instance.GetDifficulty () == GameManager.GameDifficulty.Expert) {
			return;
		}
        if (hintTutorial) 
		{
			TutorialsManager.GetInstance ().TutorialEnd ();
		}
		// The ended flag is saved even when hintTutorial is false, so any hint outside Expert mode
		// stops OnHOBegin from starting the tutorial on a later visit.
		Profile.SaveLocalVar<bool> ("HOTutorialEnded", true, "Sisters_AquariumHO");
	}

	/// <summary>
	/// Returns true only when the clicked object carries an advHOLabel, which is then passed to
	/// OnHOLabelClick. Other clicks, and any click in Expert mode, return false.
	/// </summary>
	bool OnClick(ClickableObject clickable, advHOItemBase hoItem)
	{
		if (GameManager.Instance.GetDifficulty () == GameManager.GameDifficulty.Expert) {
			return false;
		}

		advHOLabel label = clickable.gameObject.GetComponent<advHOLabel>();
		if (label != null) {
			OnHOLabelClick(label);
			return true;
		}
		return false;
	}

	//Вызов нового этапа для пазла с цветком, кнопки (если он ещё не вызывался) с горшка при клике на подпись
	void OnHOLabelClick(advHOLabel label)
	{
		if (GameManager.Instance.GetDifficulty () == GameManager.GameDifficulty.Expert) {
			return;
		}

		if (TutorialsManager.GetInstance().IsTutorialStarted())
		{
			// Only the flower's and "elefant"'s labels advance the stage, and UpdateHOLabels keeps
			// them clickable only at stages 2 and 6 respectively.
			if (label.Item == flower || label.Item.name == "elefant")
			{
				TutorialsManager.GetInstance().TutorialNextStage();
				Profile.SaveLocalVar<int>("HOTutorialStage", TutorialsManager.GetInstance().TutorialCurrentStage(), "Sisters_AquariumHO");
			}
		}
	}

	void OnHOBegin ()
	{
		if (GameManager.Instance.GetDifficulty () == GameManager.GameDifficulty.Expert) {
			return;
		}

		if (!Profile.IsLocalVarExist ("HOTutorialEnded", "Sisters_AquariumHO")) {
				// A first run starts at stage 1. A saved stage overrides it, for example a saved 6
				// resumes at the "elefant" label step.
				int startingStage = 1;
			
			//Если запуск не первый, то проверяем сохранение стадии туториала
			if (Profile.IsLocalVarExist ("HOTutorialStage", "Sisters_AquariumHO")) {
				startingStage = Profile.LoadLocalVar<int>("HOTutorialStage", "Sisters_AquariumHO");
			}
			
			TutorialsManager.GetInstance ().TutorialStartAtStage ("HiddenObject", startingStage);
			// Stages 2 and 6 wait for a label click, so on resume the arrow must be moved onto
			// that label. "elefant" is only targeted if the item exists and has a label.
			if (startingStage == 2) {
				MoveArrowToItemLabel (flower.name);
			}
			if (startingStage == 6) {
				advHOItemBase item = HOController.GetHOItem ("elefant");
				if (item && item.Label) {
					MoveArrowToItemLabel ("elefant");
				}
			}

			// Stage 9 is the hint stage, so resuming there re-arms hintTutorial.
			if (startingStage == 9) {
				hintTutorial = true;
			}
		}
	}
	
	void OnHOItemFind (advHOItem item)
	{
		if (GameManager.Instance.GetDifficulty () == GameManager.GameDifficulty.Expert) {
			return;
		}

		if (TutorialsManager.GetInstance ().IsTutorialStarted ()) {
			// Finding the horseshoe advances the stage and points the arrow at the flower's label
			// for the next click.
			if (item == horseshoe) {
				TutorialsManager.GetInstance ().TutorialNextStage ();
				Profile.SaveLocalVar<int> ("HOTutorialStage", TutorialsManager.GetInstance ().TutorialCurrentStage (), "Sisters_AquariumHO");
				MoveArrowToItemLabel (flower.name);
			}
			// Finding the flower points the arrow at "elefant". Finding "elefant" instead hides
			// the "Sisters_Aquarium_Boxsend" zoom, advances, and arms hintTutorial.
			if (item == flower) {
				TutorialsManager.GetInstance ().TutorialNextStage ();
				Profile.SaveLocalVar<int> ("HOTutorialStage", TutorialsManager.GetInstance ().TutorialCurrentStage (), "Sisters_AquariumHO");
				MoveArrowToItemLabel ("elefant");
			} else if (item && item.name == "elefant") {
				GameManager.Instance.SetZoomVisible ("Sisters_Aquarium_Boxsend", false);
				TutorialsManager.GetInstance ().TutorialNextStage ();
				Profile.SaveLocalVar<int> ("HOTutorialStage", TutorialsManager.GetInstance ().TutorialCurrentStage (), "Sisters_AquariumHO");
				hintTutorial = true;
			}
		}
	}
	
	void OnDragStart (DragableObject obj)
	{
		if (GameManager.Instance.GetDifficulty () == GameManager.GameDifficulty.Expert) {
			return;
		}

		// Picking up the watering can advances one stage. OnDragEnd undoes this step if the flower
		// action did not execute.
		if (TutorialsManager.GetInstance ().IsTutorialStarted () && obj == wateringcan) {
			TutorialsManager.GetInstance ().TutorialNextStage ();
			Profile.SaveLocalVar<int> ("HOTutorialStage", TutorialsManager.GetInstance ().TutorialCurrentStage (), "Sisters_AquariumHO");
		}
	}
	
	void OnDragEnd (DragableObject obj)
	{
		if (GameManager.Instance.GetDifficulty () == GameManager.GameDifficulty.Expert) {
			return;
		}

		if (TutorialsManager.GetInstance ().IsTutorialStarted () && obj == wateringcan) {
			// Dropping the can without watering the flower steps back to the stage before the drag
			// and saves it, so the tutorial asks for the drag again.
			if (!flowerAction.Action.GetExecuted ()) {
				TutorialsManager.GetInstance ().TutorialPrevStage ();
				Profile.SaveLocalVar<int> ("HOTutorialStage", TutorialsManager.GetInstance ().TutorialCurrentStage (), "Sisters_AquariumHO");
			}
		}
	}

	void OnActionExecute (advAction action)
	{
		if (GameManager.Instance.GetDifficulty () == GameManager.GameDifficulty.Expert) {
			return;
		}

		if (TutorialsManager.GetInstance ().IsTutorialStarted ()) {
			if (action == flowerAction.Action || action == boxsendAction.Action) {
				TutorialsManager.GetInstance ().TutorialNextStage ();
				// The stage reached after the boxsend action is not saved, so a reload resumes at
				// the last saved stage.
				if (action != boxsendAction.Action) {
					Profile.SaveLocalVar<int> ("HOTutorialStage", TutorialsManager.GetInstance ().TutorialCurrentStage (), "Sisters_AquariumHO");
				}
			}
		}
	}

	//Перемещаем стрелку на Label определённого предмета
	void MoveArrowToItemLabel(string itemName)
	{
		// Does nothing if no object is tagged "ArrowTutorial" or there is no HO controller.
		GameObject arrow = GameObject.FindWithTag("ArrowTutorial");
		if (arrow && HOController) {
			foreach (advHOLabel label in HOController.AllLabels) {
				if (label.Item && label.Item.name == itemName) {
					Camera labelCamera = GestureManager.FindObjectRenderCamera(label.gameObject);
					Camera arrowCamera = GestureManager.FindObjectRenderCamera(arrow.gameObject);
					if (labelCamera && arrowCamera) {
						Vector3 pos = labelCamera.WorldToScreenPoint(label.transform.position);
						// aspect is height over width. For 1920x1080 it is 0.5625, giving an
						// upward shift of 30 / 0.5625 ≈ 53.3 px. The 40 px branch applies only
						// when the screen height is 0.
						float aspect = (float)Screen.height / (float)Screen.width;
						pos.y += (aspect == 0) ? 40 : 30 / aspect;	//Меняем координату на количество пикселей, т.к. наше смещение в мировых координатах меняется с разрешением
						Vector3 worldPos = arrowCamera.ScreenToWorldPoint(pos);
						// The world position is rescaled by the arrow's local scale, with x also
						// multiplied by aspect and 1.75. z is zeroed so the arrow stays on the z =
						// 0 plane.
						worldPos.x *= arrow.transform.localScale.x * aspect * 1.75f;
						worldPos.y *= arrow.transform.localScale.y;
						worldPos.z = 0;
						arrow.transform.position = worldPos;
					}
					// Stops at the first label whose item matches, even when a camera was missing
					// and the arrow was not moved.
					break;
				}
			}
		}
	}

	void HandleOnTutorialClose (Tutorial tutorial)
	{
		UpdateHOLabels (tutorial.GetCurrentStage ());
		// Closing and ending both mark the tutorial finished, so OnHOBegin will not restart it.
		Profile.SaveLocalVar<bool> ("HOTutorialEnded", true, "Sisters_AquariumHO");
	}
	
	void HandleOnTutorialEnd (Tutorial tutorial)
	{
		UpdateHOLabels (tutorial.GetCurrentStage ());
		Profile.SaveLocalVar<bool> ("HOTutorialEnded", true, "Sisters_AquariumHO");
	}
	
	void HandleOnTutorialStart (Tutorial tutorial)
	{
		UpdateHOLabels (tutorial.GetCurrentStage ());
	}
	
	void HandleOnTutorialStageChanged (Tutorial tutorial, int newStage, int oldStage)
	{
		UpdateHOLabels (newStage);	
	}
	//Включение или выключение лейбл в соответствии со стадией туториала
	void UpdateHOLabels(int currStage)
	{
		// Only the flower and "elefant" labels are touched, and all other labels keep their state.
		// For example, stage 3 disables both of them.
		if (HOController) {
			advHOItemBase paramItem = HOController.GetHOItem ("elefant");	//Этот предмет проверялся как с подписью, так и без подписи
			foreach (advHOLabel label in HOController.AllLabels) {
				if (label == null) {
					continue;
				}

				if (label == flower.Label) {	//Лэйбл цветка должен включиться только на втором этапе
					ClickableObject clickable = label.GetComponent<ClickableObject>();
					if (clickable) {
						clickable.enabled = (currStage == 2);
					}
				} else if (paramItem && label == paramItem.Label) {	//Лэйбл предмета-параметра должен включиться только на шестом этапе
					ClickableObject clickable = label.GetComponent<ClickableObject>();
					if (clickable) {
						clickable.enabled = (currStage == 6);
					}
				}
			}
		}
	}
}
