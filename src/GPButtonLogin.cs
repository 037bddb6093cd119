/*
 * Shows one of two labels depending on whether the local Social user is signed in, refreshing them
 * on Start and then about once a second, and toggles sign-in on click. A click while signed out
 * and online starts authentication, whose callback runs GPManager's achievement check and sets
 * Locked to 0 on success or 1 on failure. A click while signed in signs out of the Play Games
 * platform and sets Locked to 1.
 */
using PRIRATIX;
using UnityEngine;

// Определяет состояние кнопки Google Play аккаунта
public class GPButtonLogin : MonoBehaviour
{
	/// <summary>
	/// Лейбл состояния логина
	/// </summary>
	public UILabel mLabelLogin;
	/// <summary>
	/// Лейбл состояния Логаута
	/// </summary>
	public UILabel mLabelLogout;
	private float timeToUpdate = 0;

	void Awake()
	{

	}

	void Start()
	{
		UpdateStatus();
	}

	// Update is called once per frame
	void Update()
	{
		// timeToUpdate starts at 0, so the first Update also refreshes; after that the one-second
		// countdown in scaled time makes this poll about once a second.
		if (timeToUpdate <= 0)
		{
			timeToUpdate = 1;
			UpdateStatus();
		}
		else
		{
			timeToUpdate -= Time.deltaTime;
		}
	}

	private void UpdateStatus()
	{
		// Both labels must be assigned; if either is missing, neither label is changed.
		if (mLabelLogin && mLabelLogout)
		{
			if (!Social.localUser.authenticated)
			{
				mLabelLogin.gameObject.SetActive(true);
				mLabelLogout.gameObject.SetActive(false);
			}
			else
			{
				mLabelLogin.gameObject.SetActive(false);
				mLabelLogout.gameObject.SetActive(true);
			}
		}
	}

	/// <summary>
	/// При нажатии кнопки GP
	/// </summary>

	public void OnClick()
	{

		if (!Social.localUser.authenticated)
		{
			if (Application.internetReachability != NetworkReachability.NotReachable)
			{
				if (SingletonMB<GPManager>.Instance)
				{
					// The result may come back after OnClick returns, so UpdateStatus runs again
					// inside the callback once Locked has been set.
					Social.localUser.Authenticate(success =>
					{
						Debug.Log("On click auth " + success);

						if (success == true)
						{
							if (SingletonMB<GPManager>.Instance)
							{
								SingletonMB<GPManager>.Instance.FirstCheckAchiev();
								SingletonMB<GPManager>.Instance.Locked = 0;
							}
						}
						else
						{
							if (SingletonMB<GPManager>.Instance)
							{
								SingletonMB<GPManager>.Instance.Locked = 1;
							}
						}
						UpdateStatus();
					});
				}
			}
			else
			{
				if (SingletonMB<IapManager>.Instance)
					SingletonMB<IapManager>.Instance.CreateNotification(I2.Loc.LocalizationManager.GetTermTranslation("Panels/ID_SYSTEMERROR_NET"));
			}
		}
		else
		{
			Debug.Log("On click auth logout ");
			((GooglePlayGames.PlayGamesPlatform)Social.Active).SignOut();

			if (SingletonMB<GPManager>.Instance)
			{
				SingletonMB<GPManager>.Instance.Locked = 1;
			}
		}

		// This runs straight after Authenticate is called, so the labels may still show the old
		// state until the callback or the next poll.
		UpdateStatus();
	}
}
