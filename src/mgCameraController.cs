/*
 * Runs a find-the-difference game split into stages, each an mgCameraStage that supplies its own
 * clickable zones. Clearing a stage shows an analysing message, then a not-found or found message,
 * then moves on; past the last stage a looping zoom object appears whose click sets stage_index to
 * stages.Count, the win condition. The stage index is saved per scene on every activation and
 * restored when the game is enabled.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using PRIRATIX;

public class mgCameraController : Minigames.mgFindDifferenceController
{
	private const string STAGE_SAVE_VAR = "Camera_mg_stage";
	private const float AnalisyngMessageTime = 2.0f;
	private const float MatchesMessageTime   = 1.0f;

	public List<mgCameraStage> stages;

    public GameObject ref_analisyng_message;
    public GameObject ref_matches_not_found_message;
    public GameObject ref_matches_found_message;
    public GameObject ref_progress_message;

	public GameObject zoom_animation;
	public GameObject zoom_animation_loop;

	private mgCameraStage current_stage = null;
	private int stage_index = 0;


	protected new void  Start()
	{
		base.Start();
		ShowMessage(ref_analisyng_message, false);
		ShowMessage(ref_matches_not_found_message, false);
		ShowMessage(ref_matches_found_message, false);
	}

	/// <summary>
	/// Exactly the stage at stageIndex is activated and saved; an index outside the list
	/// deactivates every stage and leaves current_stage null.
	/// </summary>
	void ActivateStage(int stageIndex)
	{
		current_stage = null;
		for (int i = 0; i < stages.Count; i++)
		{
			if (i != stageIndex)
			{
				stages[i].DeActivate();
			}
			else
			{
				stages[i].Activate();
				current_stage = stages[i];
				Profile.SaveLocalVar<int>(STAGE_SAVE_VAR, i, SceneManager.GetSceneName(transform));
			}
		}
		ShowProgress();
	}

	void ActivateNextStage()
	{
		if (stage_index < stages.Count - 1)
			ActivateStage(++stage_index);
		else
			zoom_animation_loop.SetActive(true);
	}

	IEnumerator DelayActivateNextStage(float delay)
	{
		yield return new WaitForSeconds(delay);
		ActivateNextStage();
	}

	public void ChangeClickableZones(List<GameObject> list)
	{
		SetClickableZones(list);
	}

	/// <summary>
	/// Setting stage_index past the last stage is what makes CheckWinState report a win; the
	/// clicked zoom object's ClickableObject is then disabled.
	/// </summary>
	virtual protected bool ClicktHandlerWin(ClickableObject obj)
	{
		stage_index = stages.Count;
		CheckWinState();
		obj.enabled = false;
		return true;
	}

	override protected bool ClicktHandler(ClickableObject obj)
	{
		if (current_stage)
			current_stage.SelectZone(obj.gameObject);
		base.ClicktHandler(obj);
		ShowProgress();

		if (IsCompleted())
		{
			ShowMessage(ref_analisyng_message, true);
			StartCoroutine(DelayShowMessage(ref_analisyng_message, false, AnalisyngMessageTime));
			// Timing: analysing shows at 0 s and hides at 2 s, the result message shows from 2 s
			// to 3 s, and the next stage or the zoom loop starts at 3 s.
			if (stage_index < stages.Count - 1)
			{
				StartCoroutine(DelayShowMessage(ref_matches_not_found_message, true, AnalisyngMessageTime));
				StartCoroutine(DelayShowMessage(ref_matches_not_found_message, false, AnalisyngMessageTime + MatchesMessageTime));
			}
			else
			{
				StartCoroutine(DelayShowMessage(ref_matches_found_message, true, AnalisyngMessageTime));
				StartCoroutine(DelayShowMessage(ref_matches_found_message, false, AnalisyngMessageTime + MatchesMessageTime));
			}
			StartCoroutine(DelayActivateNextStage(AnalisyngMessageTime + MatchesMessageTime));
		}

		return true;
	}

	override protected void CheckWinState()
	{
		if (!IsActive())
			return;
		SetWinState(stage_index == stages.Count);
	}

	override protected void SetMinigameEnable(bool enabled)
	{
		// Only a switch to enabled does work; repeated or disabling calls return early.
		if (enabled == isEnabled)
			return;

		if (enabled)
		{
			base.SetMinigameEnable(enabled);
			if (Profile.IsLocalVarExist(STAGE_SAVE_VAR, SceneManager.GetSceneName(transform)))
				stage_index = Profile.LoadLocalVar<int>(STAGE_SAVE_VAR, SceneManager.GetSceneName(transform));
			ActivateStage(stage_index);
			zoom_animation_loop.GetComponent<ClickableObject>().OnClick += ClicktHandlerWin;
			zoom_animation_loop.SetActive(false);
			// A restored stage that was already cleared is skipped at once.
			if (IsCompleted())
				ActivateNextStage();
		}
	}

	void ShowProgress()
	{
		int remain_count = GetRemainCount();
		UILabel label = ref_progress_message.GetComponent<UILabel>();
		if (label)
		{
			label.text = remain_count.ToString();
		}
	}

	void ShowMessage(GameObject message, bool show)
	{
        message.SetActive(show);                    
	}

	IEnumerator DelayShowMessage(GameObject message, bool show, float delay)
	{
		yield return new WaitForSeconds(delay);
		ShowMessage(message, show);
	}
}
