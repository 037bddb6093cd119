/*
 * Runs a rotation puzzle that is won when every listed item reports IsCompleted. Activation is
 * deferred one frame. It shuffles items only on the first activation, sets each item's active flag
 * and completion, and then checks for a win. Any item's static rotate-end broadcast schedules
 * another win check one frame later.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using PRIRATIX;

namespace Minigames
{
	public class mgRotationController : MinigameController
	{
		[Tooltip("Итемы, участвующие в игре")]
		public List<mgRotationItem> Items;
		
		/// <summary>
		/// Makes sure RandomRotation shuffles happen only once per controller instance, even across
		/// repeated activations.
		/// </summary>
		bool ShuffleIsDone = false;
		
		protected void OnEnable()
		{
			base.OnEnable();
			mgRotationItem.OnRotateEndBroadcast += OnRotateEnd;
		}
		
		protected void OnDisable()
		{
			base.OnDisable();
			mgRotationItem.OnRotateEndBroadcast -= OnRotateEnd;
		}

		/// <summary>
		/// An empty Items list counts as completed.
		/// </summary>
		public virtual bool CheckCompleted()
		{
			bool result = true;
				
			foreach (var item in Items)
			{
				if (!item.IsCompleted)
				{
					result = false;
					break;
				}
			}
			
			return result;
		}
		
		protected override void CheckWinState()
		{
			if (!IsActive())
				return;
			
			SetWinState(CheckCompleted());
		}

		protected IEnumerator DelayedCheckWinState()
		{
			yield return null;
			CheckWinState();
		}
		
		private IEnumerator SetMinigameEnable(bool value)
		{
			yield return null;
			foreach(var item in Items)
			{
				if (item.RandomRotation && !ShuffleIsDone)
				{
					item.RandomRotate();
				}
				
				item.IsActive = value;
				// Rechecking after setting IsActive lets completed items without AllowRotateAlways
				// lock themselves again.
				item.CheckCompleted();
			}
			ShuffleIsDone = true;	
			
			if (value)
				CheckWinState();
		}
		
		public override void SetMinigameActive(bool bActive)
		{
			StartCoroutine(SetMinigameEnable(bActive));
		}

		/// <summary>
		/// Because the broadcast is static, items outside Items also trigger a check. The check
		/// itself looks only at Items.
		/// </summary>
		public void OnRotateEnd(mgRotationItem item)
		{
			StartCoroutine (DelayedCheckWinState ());
		}
	}
}
