using UnityEngine;

namespace PRIRATIX {
	/// <summary>
	/// Эффект появления.
	/// </summary>
	public class FadeinEffect : FadeEffectBase {


		protected void Start () {
			// The base Start stops the effect first, then it starts again fresh.
			base.Start ();
			StartEffect();
		}
		
	}

}
