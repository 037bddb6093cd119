/*
 * Button handler that asks the scene manager to load the "PayWall" panel.
 */
using UnityEngine;

public class IapPayWallClick : MonoBehaviour
{
    public void OnClick()
    {
        PRIRATIX.SingletonMB<PRIRATIX.SceneManager>.Instance.LoadPanel("PayWall");
    }
}
