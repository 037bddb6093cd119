/*
 * Keeps the in-game menu buttons in step with profile progress. The map button appears once the
 * map is found or the Map cheat is on, and the doll hint button replaces the plain hint button
 * once the doll is found. While enabled, it refreshes these from cheat, difficulty, zoom-close and
 * menu-loaded events, along with gamepad button icons. Finding the doll saves a profile flag and
 * plays an effect whose end reveals the doll button. The four tweens can be played or reset
 * together.
 */
using UnityEngine;

namespace ZENNOTO 
{
	public class boGameplayMenu : MonoBehaviour 
	{
		public GameObject			MapButton;
		
		public GameObject 			HintButtonSimple;
		
		public GameObject 			HintButtonDoll;

		public GameObject			ExpertModeLabel;

		public PRIRATIX.gzEffect 			DollFindEffectPrefab;
		
		public bool				TestDollFinded;

		public UITweener 			LeftTween;
		
		public UITweener 			RightTween;
		
		public UITweener 			CenterTween;
		
		public UITweener 			OtherTween;

		private void OnEnable()
		{
			PRIRATIX.CheatsManager.OnCheat += OnCheat;
			PRIRATIX.GameManager.OnDifficultyChanged += OnDifficultyChanged;
			
			PRIRATIX.GameManager.OnZoomClose += HandleOnZoomClose;
			MenuComparer.OnMenuLoaded += OnScene;
			
			// Refreshes immediately on enable instead of waiting for the next menu-loaded event.
			OnScene();
		}
		
		private void OnDisable()
		{
			PRIRATIX.CheatsManager.OnCheat -= OnCheat;
			PRIRATIX.GameManager.OnDifficultyChanged -= OnDifficultyChanged;
			
			PRIRATIX.GameManager.OnZoomClose -= HandleOnZoomClose;
			MenuComparer.OnMenuLoaded -= OnScene;			
		}

		private void OnScene()
		{
			// With no menu comparer yet, nothing is refreshed here. Start still runs the same
			// three updates.
			if(PRIRATIX.SingletonMB<Adv.advGameplayMenuManager>.Instance.GetMenuComparer() == null)
			{
				return;
			}
			
			UpdateMapButtonState();
			UpdateHintButtonsState();
			
			UpdateRewiredIcons();
		}
		
		/// <summary>
		/// Ons the cheat.
		/// </summary>
		/// <param name="name">Name.</param>
		/// <param name="bOn">If set to <c>true</c> b on.</param>
		private void OnCheat(string name, bool bOn)
		{
			UpdateMapButtonState();
		}
		
		/// <summary>
		/// Handles the on difficulty changed.
		/// </summary>
		/// <param name="newDifficulty">New difficulty.</param>
		/// <param name="oldDifficulty">Old difficulty.</param>
		private void OnDifficultyChanged(PRIRATIX.GameManager.GameDifficulty newDifficulty, PRIRATIX.GameManager.GameDifficulty oldDifficulty)
		{
			UpdateHintButtonsState();
		}
		
		/// <summary>
		/// Start this instance.
		/// </summary>
		private void Start()
		{
			UpdateMapButtonState();
			UpdateHintButtonsState();
			
			UpdateRewiredIcons();
		}
		
		/// <summary>
		/// Updates the state of the map.
		/// </summary>
		public void UpdateMapButtonState()
		{
			if(MapButton != null)
			{
				// A missing "MapFounded" variable counts as not found, so LoadGlobalVar runs only
				// when the variable exists.
				bool bOn = PRIRATIX.Profile.IsGlobalVarExist("MapFounded") && 
					PRIRATIX.Profile.LoadGlobalVar<bool>("MapFounded");
				
				bOn = bOn || PRIRATIX.SingletonMB<PRIRATIX.CheatsManager>.Instance.GetCheatOn("Map");
				
				MapButton.SetActive(bOn);
			}
		}
		
		/// <summary>
		/// Closes the current tutorial.
		/// </summary>
		public void MapButtonClick()
		{
			PRIRATIX.TutorialsManager.GetInstance().TutorialClose();
		}
		
		/// <summary>
		/// Updates the state of the hint buttons.
		/// </summary>
		public void UpdateHintButtonsState()
		{
			bool bDollFinded = PRIRATIX.Profile.IsGlobalVarExist("_DollFinded_") && 
				PRIRATIX.Profile.LoadGlobalVar<bool>("_DollFinded_");
			
			// In the editor, TestDollFinded forces the doll-found layout regardless of the profile
			// flag.
			if(Application.isEditor && TestDollFinded)
				bDollFinded = true;
			
			if(HintButtonSimple != null)
			{
				// When both are assigned, exactly one of the two hint buttons is active at a time.
				HintButtonSimple.SetActive(!bDollFinded);
			}
			
			if(HintButtonDoll != null)
			{
				HintButtonDoll.SetActive(bDollFinded);
			}

			if(ExpertModeLabel != null)
			{
				ExpertModeLabel.SetActive(PRIRATIX.SingletonMB<PRIRATIX.GameManager>.Instance.GetDifficulty() == PRIRATIX.GameManager.GameDifficulty.Expert);
			}
		}

		private void UpdateRewiredIcons()
		{
			bool bEnabled = PRIRATIX.SingletonMB<PRIRATIX.GamepadManager>.Instance.IsGamepadEnabled;
			PRIRATIX.GamepadButtonBase[] rwButtons = FindObjectsOfType<PRIRATIX.GamepadButtonBase>();
			foreach (PRIRATIX.GamepadButtonBase button in rwButtons)
			{
				// Buttons with ShowIcon off are left untouched whether a gamepad is enabled or
				// not.
				if(!button.ShowIcon) continue;

				if (bEnabled)
				{
					button.ShowButtonIcon();
				}
				else
				{
					button.HideButtonIcon();
				}
			}
		}

		private void HandleOnZoomClose (PRIRATIX.RootObject level) 
		{
			UpdateRewiredIcons();
		}
		
		/// <summary>
		/// Map to founded.
		/// </summary>
		public void OnMapFinded()
		{
			UpdateMapButtonState();
		}
		
		/// <summary>
		/// Dolls to founded.
		/// </summary>
		/// <param name="posInScreenCoord">Position in screen coord.</param>
		public void OnDollFinded(Vector3 posInScreenCoord)
		{
			// Saved before the effect plays, so the refresh at the effect's end already sees the
			// doll as found.
			PRIRATIX.Profile.SaveGlobalVar("_DollFinded_", true);
			
			DollFindEffect(posInScreenCoord);
		}
		
		/// <summary>
		/// Dolls the find effect.
		/// </summary>
		/// <param name="startPosInScreenCoord">Start position in screen coord.</param>
		private void DollFindEffect(Vector3 startPosInScreenCoord)
		{
			// With no doll button or no effect prefab, nothing plays. The doll button then appears
			// only at the next hint refresh, from a menu-loaded or difficulty event.
			if(HintButtonDoll && DollFindEffectPrefab)
			{
				PRIRATIX.gzEffect effect = PRIRATIX.gzEffect.InstantiateEffect(DollFindEffectPrefab, transform);
				if(effect != null)
				{
					// Once the animation ends, the hint buttons are refreshed and the effect
					// object is destroyed. If InstantiateEffect returns null, no refresh happens
					// here.
					effect.WaitForAnimation(delegate()
					                        {
						ShowDollButton();
						Destroy(effect.gameObject);
					});
				}
			}
		}

		/// <summary>
		/// Shows the doll button.
		/// </summary>
		private void ShowDollButton()
		{
			UpdateHintButtonsState();
			
			if(HintButtonDoll != null)
			{
				Adv.advHintButton hintDoll = HintButtonDoll.GetComponent<Adv.advHintButton>();
				if(hintDoll != null)
				{
					// Initialize runs after UpdateHintButtonsState has activated the doll button.
					hintDoll.Initialize();
				}					
			}
		}

		/// <summary>
		/// Tweens left unassigned are skipped, here and in ResetFadeAnim.
		/// </summary>
		public void PlayFadeAnim()
		{
			if(LeftTween)
				LeftTween.PlayForward();
			
			if(RightTween)
				RightTween.PlayForward();
			
			if(CenterTween)
				CenterTween.PlayForward();
			
			if(OtherTween)
				OtherTween.PlayForward();
		}

		public void ResetFadeAnim()
		{
			if(LeftTween)
				LeftTween.ResetToBeginning();
			
			if(RightTween)
				RightTween.ResetToBeginning();
			
			if(CenterTween)
				CenterTween.ResetToBeginning();
			
			if(OtherTween)
				OtherTween.ResetToBeginning();
		}
	}
}
