/*
 * Login form logic: on click it reads name and surname from two UILabel inputs, wraps them in
 * AuthenticationData and asks the static OnAuthentication subscribers to accept them, showing the
 * error window when none does.
 */
namespace Minigames.Email
{
    using I2.Loc;
    using UnityEngine;

    public class AuthenticationController : MonoBehaviour
    {
        public GameObject NameInput;

        public GameObject SurnameInput;

        public GameObject ErrorWindow;

        public delegate bool AuthenticationHandler(AuthenticationData data);

        /// <summary>
        /// Static, so any subscriber in the scene can accept the login; with several subscribers
        /// only the last one's return value is used.
        /// </summary>
        public static event AuthenticationHandler OnAuthentication;

        void Start()
        {
            if (ErrorWindow) ErrorWindow.SetActive(false);
        }

        public void AuthenticationClick()
        {
            // Stays false when there is no subscriber, so an unhandled login still shows the error
            // window.
            bool is_success = false;
            AuthenticationData data = new AuthenticationData(GetInputText(NameInput), GetInputText(SurnameInput));
            if (OnAuthentication != null) {
                is_success = OnAuthentication(data);
            }
            if (!is_success) {
                if (ErrorWindow) ErrorWindow.SetActive(true); 
            }
        }

        string GetInputText(GameObject obj)
        {
            string str = string.Empty;
            UILabel label = obj.GetComponent<UILabel>();
            if (label) {
                str = label.text;
            }
            return str;
        }

    }

    public class AuthenticationData {
        public string Name;
        public string Surname;

        public AuthenticationData(string name, string surname) {
            Name = name;
            Surname = surname;
        }
        
    }
}
