/*
 * Clicking resets the profile, then saves a true ProfileNamed global flag into it.
 */
using UnityEngine;

namespace PRIRATIX
{
    public class Button_ResetProfile : ButtonBase
    {
        protected override void OnClick()
        {
            Profile.Reset();
            Profile.SaveGlobalVar<bool>("ProfileNamed", true, false);
        }
    }
}
