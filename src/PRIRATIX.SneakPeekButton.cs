/*
 * Button that opens the game's store page when the network is reachable, and otherwise shows a
 * localized network-error message through IapManager.CreateNotification, which loads the
 * "IapPurchase" panel.
 */
using UnityEngine;

public class SneakPeekButton : MonoBehaviour
{
    public  void OnClick()
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            if (PRIRATIX.SingletonMB<PRIRATIX.IapManager>.Instance)
            {
                PRIRATIX.SingletonMB<PRIRATIX.IapManager>.Instance.CreateNotification(I2.Loc.LocalizationManager.GetTermTranslation("Panels/ID_SYSTEMERROR_NET"));
            }
        }
        else
        {
            Application.OpenURL("https://play.google.com/store/apps/details?id=com.Sydatia.TrueFear");
        }
    }
}
