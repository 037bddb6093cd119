/*
 * Map screen behaviour. While enabled, it hides the gameplay menu, resets the cursor and shows the
 * legend label for Expert or other difficulty. Outside Expert, it starts the map tutorial until
 * that tutorial has ended. Disabling restores the menu and cursor and marks the map tutorial
 * ended. Loading a level unloads the scene named in sceneName. The gamepad close button shows only
 * with a gamepad enabled and no tutorial running.
 */
using UnityEngine;

public class boMap : MonoBehaviour 
{
	public GameObject	LegendExpertLabel;
	public GameObject	LegendAvailableLabel;
	public GameObject	ButtonCloseGamepad;

	public string		sceneName = string.Empty;
	
	private void Start()
	{
		if(ButtonCloseGamepad)
		{
			// While a tutorial runs the button stays hidden. OnTutorialClose re-shows it based on
			// the gamepad check alone.
			bool bVisible = !PRIRATIX.TutorialsManager.GetInstance().IsTutorialStarted() && 
				PRIRATIX.SingletonMB<PRIRATIX.GamepadManager>.Instance.IsGamepadEnabled;

			ButtonCloseGamepad.SetActive(bVisible);
		}
	}

	private void OnEnable()
	{
		PRIRATIX.SceneManager.OnLevelLoad += OnLevelLoad;
		
		PRIRATIX.PlayerCursor.ResetCursor();
		PRIRATIX.SingletonMB<Adv.advGameplayMenuManager>.Instance.SetMenuVisible(false);

		if(LegendExpertLabel)
			LegendExpertLabel.SetActive(PRIRATIX.SingletonMB<PRIRATIX.GameManager>.Instance.GetDifficulty() == PRIRATIX.GameManager.GameDifficulty.Expert);

		if(LegendAvailableLabel)
			LegendAvailableLabel.SetActive(PRIRATIX.SingletonMB<PRIRATIX.GameManager>.Instance.GetDifficulty() != PRIRATIX.GameManager.GameDifficulty.Expert);

		if(!PRIRATIX.SingletonMB<PRIRATIX.GameManager>.Instance.GetDifficulty().Equals(PRIRATIX.GameManager.GameDifficulty.Expert) &&
			!PRIRATIX.TutorialsManager.GetInstance().IsTutorialEnded("Map"))
			PRIRATIX.TutorialsManager.GetInstance().TutorialStartAtStage("Map", 1);


		PRIRATIX.GamepadManager.OnActivate += OnRewiredActivate;
		PRIRATIX.TutorialsManager.OnTutorialClose += OnTutorialClose;
	}
	
	private void OnDisable()
	{
		PRIRATIX.SceneManager.OnLevelLoad -= OnLevelLoad;
		
		PRIRATIX.SingletonMB<Adv.advGameplayMenuManager>.Instance.SetMenuVisible(true);
		PRIRATIX.PlayerCursor.ResetCursor();

		// Closing the map always marks its tutorial ended, so the check in OnEnable never starts
		// it again on later openings.
		PRIRATIX.TutorialsManager.GetInstance().SetTutorialEnded("Map", true);
		PRIRATIX.TutorialsManager.GetInstance().TutorialClose();

		PRIRATIX.GamepadManager.OnActivate -= OnRewiredActivate;
		PRIRATIX.TutorialsManager.OnTutorialClose -= OnTutorialClose;
	}
	
	private void OnLevelLoad(PRIRATIX.RootObject root)
	{
		if(!string.IsNullOrEmpty(sceneName))
		{
			PRIRATIX.SingletonMB<PRIRATIX.SceneManager>.Instance.UnloadScene(sceneName);
		}
		
	}

	void OnRewiredActivate (bool bActive) 
	{
		if(ButtonCloseGamepad)
			ButtonCloseGamepad.SetActive(!PRIRATIX.TutorialsManager.GetInstance().IsTutorialStarted() && bActive);
	}

	void OnTutorialClose (PRIRATIX.Tutorial tutorial) 
	{
		if(ButtonCloseGamepad)
			ButtonCloseGamepad.SetActive(PRIRATIX.SingletonMB<PRIRATIX.GamepadManager>.Instance.IsGamepadEnabled);
	}
}
