/*
 * Keeps the fullscreen choice in the local profile variable "FullscreenMode" under "Gfx",
 * defaulting to fullscreen when nothing is saved. The saved value is applied when the component is
 * enabled, and the screen's current state is saved when it is disabled.
 */
using UnityEngine;

namespace PRIRATIX
{
    public class Gfx : SingletonMB<Gfx>
    {
        public const string FULLSCREEN_VAR = "FullscreenMode";

        public bool IsFullScreen
        {
            get
            {
                bool bFull = true;
                if (Profile.IsLocalVarExist(FULLSCREEN_VAR, "Gfx"))
                {
                    bFull = Profile.LoadLocalVar<bool>(FULLSCREEN_VAR, "Gfx");
                }

                return bFull;
            }
            set
            {
                Profile.SaveLocalVar<bool>(FULLSCREEN_VAR, value, "Gfx");
                Screen.fullScreen = value;
            }
        }

        void OnEnable()
        {
            Screen.fullScreen = IsFullScreen;
        }

        void OnDisable()
        {
            IsFullScreen = Screen.fullScreen;
        }

    }
}
