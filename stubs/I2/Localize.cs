// Stand-in for I2 Localization's Localize component (Unity plug-in, not in the repo): holds a term and
// writes its translation for the current language into the UILabel on the same object.
using UnityEngine;

namespace I2.Loc
{
    public class Localize : MonoBehaviour
    {
        public string mTerm = string.Empty;
        string localizedTerm, localizedLanguage;

        public string Term
        {
            get { return mTerm; }
        }

        public void SetTerm(string primary, string secondary = null)
        {
            if (primary != null) mTerm = primary;
            OnLocalize();
        }

        void OnEnable()
        {
            OnLocalize();
        }

        // Writes the translation; without Force only when the term or language changed since last time.
        public void OnLocalize(bool Force = false)
        {
            if (!Force && (!isActiveAndEnabled || (localizedTerm == mTerm && localizedLanguage == LocalizationManager.CurrentLanguage)))
                return;
            if (string.IsNullOrEmpty(mTerm)) return;
            localizedTerm = mTerm;
            localizedLanguage = LocalizationManager.CurrentLanguage;
            UILabel label = GetComponent<UILabel>();
            if (label != null) label.text = LocalizationManager.GetTermTranslation(mTerm);
        }
    }
}
