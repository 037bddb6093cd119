using UnityEngine;

namespace PRIRATIX
{
    /// <summary>
    /// Адаптирует размер шрифта лейбла под экран. Длудше говря, он приводит низкое разрешение у маленьких экранов из-за резкости шрифта на устройствах с зашибательски малыми разрешениями. Не работает на PC, так как Screen.dpi всегда равно 0.
    /// </summary>
    public class TextAdaptationMobile : MonoBehaviour
    {
        UILabel MyUILabel;
        void Awake()
        {
            MyUILabel = GetComponent<UILabel>();
        }

        void Start()
        {
            if (MyUILabel)
            {
                // Adjusted once at start; the result is cut to an integer.
                MyUILabel.fontSize = (int)AdjustFontSize(MyUILabel.fontSize);
            }
        }

        [Tooltip("Указать вручную параметры для подстройки размеров шрифтов.")]
        public bool ManualParams = false;
        [Tooltip("Множитель для размера шрифта, для маленьких экранов (до 6 дюймов)")]
        public float FontScaleFactorSmallScreen = 1.5f;
        [Tooltip("Множитель для размера шрифта, для больших экранов (от 6 до 12 дюймов)")]
        public float FontScaleFactorBigScreen = 1.25f;


        /// <summary>
        /// Diagonal is in inches. In the default mode the scale runs from 1.75 down to 1 over 0 to
        /// 15 inches, so 6 inches gives 1.45.
        /// </summary>
        float AdjustFontSize(float fontSize)
        {
            float diagonal = new Vector2(Screen.width / Screen.dpi, Screen.height / Screen.dpi).magnitude;

            if (!ManualParams)
            {
                if (diagonal > 0 && diagonal <= 15)
                {
                    fontSize *= 1.75f - 0.75f * diagonal / 15f;
                }
            }
            else
            {
                // Manual mode: up to 6 inches uses the small factor, up to 12 the big factor, and
                // larger screens are left as they are.
                if (diagonal <= 6)
                {
                    fontSize *= FontScaleFactorSmallScreen;
                }
                else if (diagonal <= 12)
                {
                    fontSize *= FontScaleFactorBigScreen;
                }
            }

            return fontSize;
        }
    }
}
