/*
 * A paintable piece of a picture. The base sprite shows the current colour, and an overlay sprite
 * fades in only while MyColor exactly equals MyCorrectColor, hiding the base. Colour changes fade
 * over a duration in Recolor. Colours persist as four floats in scene-local profile variables
 * keyed by the GameObject name, so parts with the same name share saved values.
 */
using UnityEngine;
using System.Collections;


namespace Minigames
{
    [RequireComponent(typeof(tk2dSprite))]
    public class PaintingPart : MonoBehaviour
    {
        [Tooltip("Правильный спрайт, то что показывается если цвет правильный")]
        public tk2dSprite MyCorrectSprite = null;
        [Tooltip("Текущий цвет")]
        public Color MyColor = Color.white;
        [Tooltip("Мой Правильный цвет. Внимание настройка должна совпадать с 'Цвет краски' у банок")]
        public Color MyCorrectColor;

        private tk2dSprite MySprite;

		private string _SceneName = null;
		protected string SceneName
		{
			get 
			{
				if(_SceneName == null)
				{
					_SceneName = PRIRATIX.SceneManager.GetSceneName(this.transform);
				}

				return _SceneName;
			}
		}

        /// <summary>
        /// The overlay starts fully transparent, so the part looks unpainted until a correct colour
        /// arrives.
        /// </summary>
        void Awake()
        {
            MySprite = GetComponent<tk2dSprite>();
            MySprite.color = MyColor;
            if (MyCorrectSprite != null)
            {
                MyCorrectSprite.color = new Color(1, 1, 1, 0);
            }
        }

        public void SetColor(Color _color)
        {
            SetColor(_color, 1.0f);
        }

        /// <summary>
        /// For a correct colour, the base fades to transparent white and the overlay to opaque;
        /// otherwise the base takes the colour and the overlay fades out.
        /// </summary>
        public void SetColor(Color _color, float _duration)
        {
            MyColor = _color;
            //Прекращаем Recolor, чтобы избежать мигание цвета (если в той же фразе уже был Recolor на другой цвет)
            StopAllCoroutines();
            if (IsColorCorrect)
            {
                StartCoroutine(Recolor(new Color(1, 1, 1, 0), new Color(1, 1, 1, 1), _duration));
            }
            else
            {
                StartCoroutine(Recolor(_color, new Color(1, 1, 1, 0), _duration));
            }
        }


        public bool IsColorCorrect
        {
            get { return MyColor == MyCorrectColor; }
        }

        /// <summary>
        /// Durations below float.Epsilon apply both colours at once, as Load does with 0. Otherwise
        /// each frame lerps from the current colour toward the target with t = elapsed / duration;
        /// t reaches at least 1 on the last pass, so the final frame lands exactly on the target.
        /// </summary>
        IEnumerator Recolor(Color _color1, Color _color2, float _duration)
        {
            if (_duration < float.Epsilon)
            {
                MySprite.color = _color1;
                if (MyCorrectSprite != null)
                {
                    MyCorrectSprite.color = _color2;
                }
                yield break;
            }

            float elapsedTime = 0f;
            while (elapsedTime < _duration)
            {
                elapsedTime += Time.deltaTime;
                MySprite.color = Color.Lerp(MySprite.color, _color1, elapsedTime / _duration);
                if (MyCorrectSprite != null)
                {
                    MyCorrectSprite.color = Color.Lerp(MyCorrectSprite.color, _color2, elapsedTime / _duration);
                }
                yield return new WaitForEndOfFrame();
            }
        }

        public void Save()
        {
			PRIRATIX.Profile.SaveLocalVar<float>(name + "_Color_r", MyColor.r, SceneName);
			PRIRATIX.Profile.SaveLocalVar<float>(name + "_Color_g", MyColor.g, SceneName);
			PRIRATIX.Profile.SaveLocalVar<float>(name + "_Color_b", MyColor.b, SceneName);
			PRIRATIX.Profile.SaveLocalVar<float>(name + "_Color_a", MyColor.a, SceneName);
        }

        /// <summary>
        /// Only the alpha key is checked; the other three are read on the assumption that Save
        /// wrote all four together. The colour is applied with no fade.
        /// </summary>
        public void Load()
        {
			if (PRIRATIX.Profile.IsLocalVarExist(name + "_Color_a", SceneName))
			{
				Color color = new Color (
					PRIRATIX.Profile.LoadLocalVar<float> (name + "_Color_r", SceneName),
					PRIRATIX.Profile.LoadLocalVar<float> (name + "_Color_g", SceneName),
					PRIRATIX.Profile.LoadLocalVar<float> (name + "_Color_b", SceneName),
					PRIRATIX.Profile.LoadLocalVar<float> (name + "_Color_a", SceneName));
				SetColor (color, 0f);
			}
        }
    }

}
