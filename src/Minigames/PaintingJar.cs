/*
 * Holds the colour that a drop onto this jar's zone makes current.
 */
using UnityEngine;


namespace Minigames
{
    public class PaintingJar : MonoBehaviour
    {
        [Tooltip("Цвет краски. Внимание настройка должна совпадать с 'Правильный цвет' разукрашек")]
        public Color MyColor;
    }
}
