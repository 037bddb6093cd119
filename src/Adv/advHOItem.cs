/*
 * Tracks one findable object with a bit field of in-game, found, locked and offscreen flags,
 * persisted per scene under the object's name, plus a to-find flag held only in memory.
 * advHOController sets the flags, and UpdateState turns them into visibility, label caption and
 * label color.
 */
using UnityEngine;
using PRIRATIX;

namespace Adv
{
    public class advHOItem : advHOItemBase
    {
		public bool Preselect = false;

		/// <summary>
		/// Bits: 0x1 in game, 0x2 found, 0x4 locked, 0x8 offscreen; for example, 3 means in game
		/// and found.
		/// </summary>
		protected int State = 0;
		protected bool _isEffect = false;

		protected advHOItemGroup _group;

		/// <summary>
		/// Not persisted; set when the controller activates the item and cleared after the find
		/// completes.
		/// </summary>
		bool _isToFind = false;

		public bool IsEffect
		{
			get {return _isEffect;}
			set {_isEffect = value;}
		}

		public advHOItemGroup Group
		{
			get {return _group;}
			set {_group = value;}
		}

		/// <summary>
		/// Saved bits are read on start and written back on destroy.
		/// </summary>
		void Start()
		{
			LoadState();
		}

		void OnDestroy()
		{
			SaveState();
		}

        public void Reset()
        {
            State = 0;

            string location = SceneManager.GetSceneName(transform);
            Profile.SaveLocalVar<int>("_HOItemState_" + name, State, location);
        }

        public void SetInGame(bool bInGame)
        {
			if(bInGame)
			{
				State |= 0x1; // setted 1 bit to 1
			}
			else
			{
				State &= ~0x1; // setted 1 bit to 0
			}

			SaveState();
        }

        public bool IsInGame()
        {
            int data = State & 0x1;
			return (data > 0);
        }

		public void SetFinded(bool bFinded)
		{
			if(bFinded)
			{
				State |= 0x2; // setted 2 bit to 1
			}
			else
			{
				State &= ~0x2; // setted 2 bit to 0
			}

			SaveState();
		}

		public bool IsFinded()
		{
			int data = State & 0x2;
			return (data > 0);
		}

		/// <summary>
		/// The locked and offscreen setters do not save; those bits reach the profile with the next
		/// saving setter or on destroy.
		/// </summary>
		public void SetLocked(bool bLocked)
		{
			if(bLocked)
			{
				State |= 0x4; // setted 3 bit to 1
			}
			else
			{
				State &= ~0x4; // setted 3 bit to 0
			}
		}

		public bool IsLocked()
		{
			int data = State & 0x4;
			return (data > 0);
		}

		public void SetOffscreen(bool bOffscreen)
		{
			if(bOffscreen)
			{
				State |= 0x8; // setted 4 bit to 1
			}
			else
			{
				State &= ~0x8; // setted 4 bit to 0
			}
		}

		public bool IsOffscreen()
		{
			int data = State & 0x8;
			return (data > 0);
		}

		public void SetToFind(bool bToFind)
		{
			_isToFind = bToFind;
		}

		public bool IsToFind()
		{
			return _isToFind;
		}

		public override void UpdateState(advHOController controller)
		{
			if (controller == null) return;

            if (IsInGame())
            {
                // A found item stays visible while its find effect plays.
                gameObject.SetActive(!IsFinded() || _isEffect);

                if (IsToFind())
                {
					RootObject root = transform.root.gameObject.GetComponent<RootObject>();
					if (root)
					{
						// Offscreen when the item's root level is paused or is not active and
						// enabled.
						SetOffscreen(root.bPaused || !root.isActiveAndEnabled);
					}

					if (Label != null)
					{
						Label.SetCaption(controller.PrefixItemsNamesID + name);

						if (IsOffscreen())
						{
							// At Expert difficulty offscreen items show the active color.
							Label.SetColor(SingletonMB<GameManager>.Instance.GetDifficulty() == GameManager.GameDifficulty.Expert ? controller.LabelColorActive : controller.LabelColorOffscreen);
						}
						else if (IsLocked())
						{
							Label.SetColor(controller.LabelColorLocked);
						}
						else
						{
							Label.SetColor(controller.LabelColorActive);
						}
					}
                }
            }
		}

		public override void LoadState()
		{
			// Falls back to 0 when nothing is saved.
			State = 0;

            string location = SceneManager.GetSceneName(transform);
            if (Profile.IsLocalVarExist("_HOItemState_" + gameObject.name, location))
            {
				State = Profile.LoadLocalVar<int>("_HOItemState_" + gameObject.name, location);
			}
		}

		public override void SaveState()
		{
            string location = SceneManager.GetSceneName(transform);
            Profile.SaveLocalVar<int>("_HOItemState_" + gameObject.name, State, location);
        }
    }
}
