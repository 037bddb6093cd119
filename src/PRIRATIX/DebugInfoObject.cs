/*
 * Keeps its object active only while DebugInfo.IsDebugInfoOn is true, reading it in Start and
 * following OnDebugInfoOn after that.
 */
using UnityEngine;

namespace PRIRATIX {
	public class DebugInfoObject : MonoBehaviour {

		void Start () {
			gameObject.SetActive(DebugInfo.IsDebugInfoOn);
			DebugInfo.OnDebugInfoOn += HandleOnDebugInfoOn;
		}

		void OnDestroy() {
			DebugInfo.OnDebugInfoOn -= HandleOnDebugInfoOn;
		}

		void HandleOnDebugInfoOn (bool bOn)
		{
			gameObject.SetActive(bOn);
		}
	}
}
