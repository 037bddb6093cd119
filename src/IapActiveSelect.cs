/*
 * Shows ActiveState when the Android purchase manager reports the game unlocked, and NoActiveState
 * otherwise. Start hides both and then checks once, and while the component is enabled the check
 * runs again on each IapManager.OnPurchaseEvent.
 */
using PRIRATIX;
using UnityEngine;
using UnityEngine.Analytics;

public class IapActiveSelect : MonoBehaviour
{
	public GameObject ActiveState;
	public GameObject NoActiveState;

	void Check()
	{
		Debug.Log("IapActiveSelect event");
		
		if (ActiveState != null && NoActiveState != null && SingletonMB<IapManager>.Instance)
		{
			if (((AndroidIapManager)SingletonMB<IapManager>.Instance.GetManager()).GameUnlocked)
			{
				// Objects are toggled only when the wanted one is hidden, so repeated events leave
				// an already correct state alone.
				if (!ActiveState.activeSelf)
				{
					ActiveState.SetActive(true);
					NoActiveState.SetActive(false);
				}
			}
			else
			{
				if (!NoActiveState.activeSelf)
				{
					ActiveState.SetActive(false);
					NoActiveState.SetActive(true);
				}
			}
		}
	}
	
	void Start()
	{
		if (ActiveState != null && NoActiveState != null)
		{
			ActiveState.SetActive(false);
			NoActiveState.SetActive(false);
		}	
		Check();
	}

	void OnEnable()
	{
		IapManager.OnPurchaseEvent += Check;
	}

	void OnDisable()
	{
		IapManager.OnPurchaseEvent -= Check;
	}
}
