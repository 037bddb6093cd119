/*
 * Button that forwards a click to the assigned AuthenticationController, which runs the login
 * check.
 */
namespace Minigames.Email
{
    using UnityEngine;
    using I2.Loc;
    using PRIRATIX;

    public class AuthenticationButton : ButtonBase
    {
        public AuthenticationController ControllerAuthentication;

        protected override void OnClick()
        {
            if (ControllerAuthentication) ControllerAuthentication.AuthenticationClick();
        }
    }
}
