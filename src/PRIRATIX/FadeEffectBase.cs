/*
 * Stops the configured gzEffect at Start. StartEffect then runs it on this object, using the
 * effect itself when it sits on this object and otherwise applying it to this object.
 */
using UnityEngine;

namespace PRIRATIX {
	public class FadeEffectBase : MonoBehaviour {
		public gzEffect FadeEffect;
		public RuntimeAnimatorController FadeAnimatorController = null;

		protected void Awake () {

		}
		
		protected void Start () {
			if (FadeEffect) {
				FadeEffect.StopEffect();
			}
		}

		public gzEffect StartEffect () {
			gzEffect effect = null;
			if (FadeEffect) {
				bool flDestroyEffectObj = (FadeEffect.gameObject == gameObject);
				if (flDestroyEffectObj) {
					effect = FadeEffect;
				} else {
					effect = FadeEffect.ApplyForObject (gameObject);
				}
				if(effect != null) {
					// Without an animator controller, the effect destroys itself once its
					// animation ends; with one, no cleanup is scheduled here.
					if(FadeAnimatorController != null) {
						effect.SetAnimatiorController(FadeAnimatorController);
					}
					effect.StartEffect();
					if (FadeAnimatorController == null) {
						effect.WaitForAnimation(()=>{
							effect.DestroyAll();
						});
					}
				}
			}
			return effect;
		}
	}

}
