/*
 * Records a video of one adventure action being performed. RecordActionVideo starts a coroutine
 * that blocks mouse input, drags the action's item onto its target if it needs one, starts
 * RecordingTool, executes the action and locks further action execution. RecordStage then moves
 * from 1 to 2 when OnActionExecuteFinish is called, or the wait gives up after 10 seconds, and
 * from 3 to 4 when RecordingTool reports the video converted, after which input and execution are
 * restored.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using PRIRATIX;

public class advRecordActionsVideo : MonoBehaviour
{
    public bool bInRecord = false;

    public void RecordActionVideo(Adv.advAction action)
    { 
        // The action sits in a field shared by the coroutine, DragUseItem and the stage callbacks;
        // a second call during a recording replaces it.
        Action = action;
        StartCoroutine(RecordActionVideo());
    }

    private IEnumerator RecordActionVideo()
    { 
        bInRecord = true;
        gzInputManager.IsMouseActive = false;

        if (Action.UseItem)
        { // Если действий с предметом, предмет в кадр
            DragUseItem();
        }
        Debug.Log("RecordActionVideo START: " + Action.Name);
        // Начинаем запись
        RecordStage = 0;
        SingletonMB<RecordingTool>.Instance.StartRecording(Action.Name, Action.SceneName);
        
        yield return new WaitForSeconds(1f);
        // Выполняем действие
        RecordStage = 1;
        // Stage 1 is set just before this, so OnActionExecuteFinish can move it to 2.
        Action.OnExecuted();
        //Запрещаем запускать другие действия из этой сцены (на сцене могут быть задачи, которые по switch выполнят действия, даже если игрок с ними работать не будет).
        Adv.advActionsManager.GetInstance().LockActionsExecute_Editor = true;

        // Ждём окончания действия, и завалимся по таймауту
        float EndTime = Time.time + 10f;
        // Ends on stage 2 or after 10 seconds; on timeout the recording is stopped all the same.
        while (RecordStage != 2 && EndTime > Time.time)
        {
            yield return null;
        }
        // Время на удачу замедления.
        yield return new WaitForSeconds(1f);

        // Останавливаем запись
        RecordStage = 3;
        SingletonMB<RecordingTool>.Instance.StopRecording(OnVideoConverted);
        // No timeout here: the coroutine waits until OnVideoConverted is called.
        while ( RecordStage != 4)
        {
            yield return null;
        }
        // Запускаем действия из текущей сцены
        Adv.advActionsManager.GetInstance().LockActionsExecute_Editor = false;
        Debug.Log("RecordActionVideo END: " + Action.Name);
        gzInputManager.IsMouseActive = true;
        bInRecord = false;
    }

    private void DragUseItem()
    {
        Adv.advActionMB ActionMB = null;
        // Finds the scene object whose Action is this action, to aim the drag at its collider.
        Adv.advActionMB[] actionsMB = (Adv.advActionMB[])GameObject.FindObjectsOfType(typeof(Adv.advActionMB));
        foreach (Adv.advActionMB ab in actionsMB)
        {
            if (ab.Action == Action)
            {
                ActionMB = ab;
                break;
            }
        }
        if (!ActionMB)
        { 
            Debug.LogError("Cann't find ActionMB for action: "+Action.Name);
            return;
        }

        // Drag посреди действия
        Adv.advInventoryVisual_Base inv = (Adv.advInventoryVisual_Base)GameObject.FindObjectOfType(typeof(Adv.advInventoryVisual_Base));
        if (inv != null)
        {
            List<Adv.advInventoryItemVisual> items = inv.GetVisualItems();
            foreach (Adv.advInventoryItemVisual item in items)
            {
                if (item.InventoryItem == Action.UseItem)
                {
                    DragableObject drag = item.GetComponent<DragableObject>();
                    if (drag)
                    {
                        drag.CursorCentering = true;
                        Collider2D bc = ActionMB.GetComponent<Collider2D>();
                        // Fixed fallback screen point used when the target has no 2D collider;
                        // otherwise the collider's centre is projected to the screen.
                        Vector2 v2MousePosition = new Vector3(640f,480f);
                        if (bc)
                        {
                            v2MousePosition = Camera.main.WorldToScreenPoint(bc.bounds.center);
                        }
                        gzInputManager.SetMousePosition(v2MousePosition);

                        // Запускаем процесс DRAG
                        SingletonMB<GestureManager>.Instance.DragStart(drag, 0, new Vector2(0, 0), new Vector2(0, 0), true);
                    }
                                        
                    break;
                }
            }
        }
    }

    //------------------------------------------------------------------------------------
    private void OnVideoConverted()
    {
        // Only advances from stage 3, so a callback at another stage is ignored.
        if (RecordStage == 3)
            RecordStage = 4;
    }

    internal void OnActionExecuteFinish()
    {
        if (bInRecord)
        {
            // Ignored unless a recording is running and the action stage is active.
            if (RecordStage == 1)
                RecordStage = 2;
        }
    }

    int RecordStage = 0;        // 0-Start recording, 1-start action, 2-end action, 3-stop recording, 4-video processed.
    Adv.advAction Action = null;

	
	
	// Update is called once per frame
	void Update () {
		
    }
}
