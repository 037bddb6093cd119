/*
 * Button handler that starts a purchase of a fixed product id through the IAP manager's backend,
 * if the manager exists.
 */
using UnityEngine;

public class IapPurchaseClick : MonoBehaviour
{
    public void OnClick()
    {
        PRIRATIX.IapManager im = PRIRATIX.SingletonMB<PRIRATIX.IapManager>.Instance;
        if(im)
        {
            im.GetManager().Purchase("com.sydatia.truefear.iap");
        }
    }
}
