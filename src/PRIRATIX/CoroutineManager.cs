/*
 * Runs coroutines on this singleton for other components, so they can be stopped per owner and
 * wait while the owner is inactive. AddCoroutine wraps the enumerator in BaseCoroutine, records
 * the wrapper with its owner in mAllCoroutines and starts it. StopClassCoroutines stops and drops
 * every record for one owner, and a wrapper that ends removes its own record.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace PRIRATIX {

	public class CoroutineManager : SingletonMB<CoroutineManager> {

		private class CoroutineStuct {
			public CoroutineStuct () {}
			public CoroutineStuct (IEnumerator cor, Component comp) {
				mComponent = comp;
				mCoroutine = cor;
			}
			
			private IEnumerator mCoroutine;
			private Component mComponent;

			public IEnumerator GetCoroutine() {
				return mCoroutine;
			}
			public Component GetComponent() {
				return mComponent;
			}
			public void SetComponent(Component comp) {
				mComponent = comp;
			}
			public void SetCoroutine(IEnumerator cor) {
				mCoroutine = cor;
			}
		};
		
		private List<CoroutineStuct> mAllCoroutines = new List<CoroutineStuct>();
		
		public void StopClassCoroutines(Component comp) {
			// Walks backwards so that Remove inside the loop does not skip the next entry.
			for (int i = mAllCoroutines.Count-1; i > -1; i--) {
				CoroutineStuct cs = mAllCoroutines[i];
				if (comp != null && cs != null && cs.GetCoroutine() != null && cs.GetComponent() != null) {
					if (cs.GetComponent() == comp) {
						StopCoroutine(cs.GetCoroutine());
						mAllCoroutines.Remove(cs);
					}
				}
			}
		}
		

		public void AddCoroutine(Component root, IEnumerator coroutine) {
			CoroutineStuct cm = new CoroutineStuct ();
			mAllCoroutines.Add(cm);
			// The wrapper body does not run until StartCoroutine, so passing cm before its fields
			// are set is fine; cm lets the finished wrapper find and remove its own record.
			var cor = BaseCoroutine(root, coroutine, cm);
			mAllCoroutines[mAllCoroutines.Count-1].SetCoroutine(cor);
			mAllCoroutines[mAllCoroutines.Count-1].SetComponent(root);
			StartCoroutine(cor);
		}

		IEnumerator BaseCoroutine(Component root, IEnumerator coroutine, CoroutineStuct cor) {
			// Advances the inner enumerator once per frame and does not pass on what it yields, so
			// a yielded wait lasts one frame. The loop ends once root is destroyed (Unity's
			// overloaded null) or the inner enumerator ends.
			while (root != null && root.gameObject != null && coroutine.MoveNext()) {
				while (root != null && root.gameObject != null && !root.gameObject.activeInHierarchy) {
					yield return null;
				}
				yield return null;
			}
			mAllCoroutines.Remove(cor);
		} 
	}
}
