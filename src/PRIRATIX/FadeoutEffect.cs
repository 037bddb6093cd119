using UnityEngine;

namespace PRIRATIX {
	/// <summary>
	/// Эффект исчезновения.
	/// </summary>
	public class FadeoutEffect : FadeEffectBase {
	
	}

}
