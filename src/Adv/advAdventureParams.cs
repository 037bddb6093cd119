/*
 * Holds inspector values for wrong-item feedback: the effect prefab to play, the text id of the
 * hint, and how many hint variants are cycled; Start does nothing.
 */
using UnityEngine;

namespace Adv
{
    public class advAdventureParams : MonoBehaviour
    {
        [Tooltip("Префаб эффекта, который будет проигрываться при попытке применить неправильный итем.")]
        public PRIRATIX.gzEffect WrongHintEffectPrefab;

        [Tooltip("Хинт (id текста) - подсказка при попытке использовать неверный предмет.")]
        public string WrongItemHintID = "Panels/ID_Adventure_Wrong_click";

        [Tooltip("К-во разнообразных вариантов хинта. Если 0 - всегда выводится только 1 текст. Иначе - есть hintCount текстов, которые выводятся по кругу.")]
        public int WrongHintCount = 3;

	    void Start () 
        {
	    }
    }
}
