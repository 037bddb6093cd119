/*
 * For as long as this window exists, disables every enabled ButtonBase outside its own scene root,
 * then re-enables exactly those buttons when the window is destroyed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace PRIRATIX
{
  public class ModalWindow : MonoBehaviour 
  {
    List<ButtonBase>    DisabledButtons    = new List<ButtonBase>();

    private IEnumerator Start () 
    {
      yield return null;
      RootObject        myRoot    = SceneManager.GetSceneRoot(transform);
      ButtonBase[]      btns      = FindObjectsOfType<ButtonBase>();
      foreach(var btn in btns)
      {
        if (SceneManager.GetSceneRoot(btn.transform)!=myRoot)
        {
          // Buttons that were already disabled are not recorded, so they stay disabled afterwards.
          if (btn.IsButtonEnabled())
          {
            btn.SetButtonEnabled(false, true);
            DisabledButtons.Add(btn);
          }
        }
      }
    }

    void OnDestroy()
    {
      //включаем обратно все кнопки, которые выключили ранее
      foreach(var btn in DisabledButtons)
      {
        // Skips buttons destroyed while the window was open.
        if (btn!=null)
        {
          btn.SetButtonEnabled(true, true);
        }
      }
    }
  }

}
