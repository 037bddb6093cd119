/*
 * An item tied to an action: it stays locked until that action has executed, can be hidden until
 * then, and with AvtoFind set it is found automatically once unlocked.
 */
using UnityEngine;

namespace Adv
{
	public class advHOItemAction : advHOItem
	{
		[SerializeField]private advActionMB actionMB = null;
		[SerializeField]private bool avtoFind = false;
		[SerializeField]private bool hideInitially = false;

		public advActionMB ActionMB
		{
			get {return actionMB;}
			set {actionMB = value;}
		}

		public bool AvtoFind
		{
			get {return avtoFind;}
			set {avtoFind = value;}
		}

		public bool HideInitially
		{
			get {return hideInitially;}
			set {hideInitially = value;}
		}

		void Start()
		{
		}

		/// <summary>
		/// Does nothing without an action. The visibility set here replaces the base's, and
		/// auto-find calls back into the controller.
		/// </summary>
		public override void UpdateState(advHOController controller)
        {
			if (ActionMB != null && ActionMB.Action != null)
			{
           		SetLocked(!ActionMB.Action.IsExecuted());

				base.UpdateState(controller);

				if (HideInitially && !ActionMB.Action.IsExecuted())
				{
					gameObject.SetActive(false);
				}
				else
				{
					gameObject.SetActive(!IsFinded());
				}

				if (IsToFind() && !IsLocked() && !IsFinded() && AvtoFind && controller != null)
				{
					controller.HOItemFind(this);
				}
            }
        }
    }
}
