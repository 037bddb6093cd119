/*
 * Base for HO items and groups: it holds the label binding and empty state hooks for subclasses to
 * override.
 */
using UnityEngine;

namespace Adv
{
	public class advHOItemBase : MonoBehaviour
	{
		advHOLabel label = null;

		public advHOLabel Label
		{
			get {return label;}
			set {label = value;}
		}

		public virtual void UpdateState(advHOController controller)
		{
		}

		public virtual void LoadState()
		{
		}

		public virtual void SaveState()
		{
		}
    }
}
