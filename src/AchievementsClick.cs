/*
 * Shows the sign-in icon only while Social.localUser is authenticated and the network is
 * reachable, polled each frame with the icon touched only on change. Clicks open the achievements
 * screen and zero GPManager's Locked when signed in, otherwise use the base click.
 */
using UnityEngine;
using PRIRATIX;

public class AchievementsClick : Button_AddPanel
{
	[Tooltip("Иконка GooglePlay - показывается только тогда, когда залогинены на GooglePlay.")]
	public GameObject iconToDisable;
	bool IsLogginedGP;

	void Start()
	{
		IsLogginedGP = false;
		if (iconToDisable)
			iconToDisable.SetActive(false);
	}

	protected override void OnClick()
	{
		if (IsLogginedGP)
		{
			UnityEngine.Social.ShowAchievementsUI();
			if(GPManager.Instance)
			{
				GPManager.Instance.Locked = 0;
			}
		}
		else
			base.OnClick();
	}

	void Update()
	{
		bool isLogin = (UnityEngine.Social.localUser.authenticated && (Application.internetReachability != NetworkReachability.NotReachable));
		if (isLogin != IsLogginedGP)
		{
			IsLogginedGP = isLogin;
			if (iconToDisable)
				iconToDisable.SetActive(IsLogginedGP);
		}
	}

};
