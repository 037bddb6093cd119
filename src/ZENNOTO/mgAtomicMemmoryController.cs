/*
 * Holds a memory pairs game: a board-open animation trigger, a card type that reveals itself after
 * a per-card delay and moves the animation scale onto itself, and a controller that shuffles in
 * groups of SameItemsCount, staggers the card reveals and runs the assigned action when the game
 * completes or is skipped.
 */
using UnityEngine;

namespace ZENNOTO
{
	using PRIRATIX;
	using System.Collections.Generic;
	using Adv;
	using Minigames;
	using System.Collections;
	
	public class mgAtomicMemoryBoardOpen : MonoBehaviour
	{
		private Animator anim;
		int idBoardOpen = Animator.StringToHash("BoardOpen");
		
		// Use this for initialization
		void Awake () 
		{
			anim = this.GetComponent<Animator>();
		}
		
		// Update is called once per frame
		void Update () 
		{
		
		}
		
		public void PlayOpenAnimation()
		{
			anim.SetTrigger(idBoardOpen);	
		}
	}
	
	public class mgAttomicMemmoryCard : mgPair
	{
		float delayForReady;
		public mgAttomicMemmoryCard() {}
		
		public void StartFirstAnimation(float delay)
		{
			// Clicks are switched off before the reveal starts.
			ListenClick(false);

			if (delay > 0.0f)
			{
				delayForReady = delay;
				StartCoroutine(WaitForFirstShowAnimation());
			}
			else
				StartUnlockAnimation();
		}
		
		System.Collections.IEnumerator WaitForFirstShowAnimation()
		{
			yield return new WaitForSeconds(delayForReady);
			yield return StartUnlockAnimation();
		}
		
		public override void PlaceItemToAnimator()
		{
			base.PlaceItemToAnimator();
		
			if (current_animation)
			{
				// The animation's own scale is folded into the card's: card (1,1) with animation
				// (2,0.5) becomes card (2,0.5) and animation (1,1).
				Vector3 origAnimScale = current_animation.transform.localScale;
				Vector3 scale = transform.localScale;
				
				current_animation.transform.localScale = Vector3.one;
				
				scale.x *= origAnimScale.x;
				scale.y *= origAnimScale.y;
				transform.localScale = scale;
			}
		}

		new protected void Start()
		{
			base.Start();
			if (back_object)
				back_object.localScale = Vector3.one;
			if (locked_object)
				locked_object.localScale = Vector3.one;
			if (complete_object)
				complete_object.localScale = Vector3.one;
		}
	}

	public class mgAttomicMemmoryController : mgPairsController
	{
		public int SameItemsCount = 4;
		public PRIRATIX.gzEffect ruchkaAnimation;
		public Adv.advActionMB Action;

		protected void OnEnable()
		{
			base.OnEnable();
			OnGameCompleted += CheckGameCompleted;
		}

		protected void OnDisable()
		{
			base.OnDisable();
			OnGameCompleted -= CheckGameCompleted;
		}

		public override void MinigameRun()
		{
			ShuffleItems(SameItemsCount);
			int index = 0;
			for (index = 0; index < items.Count; index++)
			{
				mgAttomicMemmoryCard card = items[index] as mgAttomicMemmoryCard;
				if (card)
					card.StartFirstAnimation(1.0f + 0.01f * index);
			}
			// After the loop index equals items.Count, so the win check waits just past the last
			// card: 1.16 s for 16 cards.
			StartCoroutine(WaitAndBeginGame(1.0f + 0.01f * index));
		}

		IEnumerator WaitAndBeginGame(float waitTimeInSeconds)
		{
			yield return new WaitForSeconds(waitTimeInSeconds);
			CheckWinState();
		}
		
		void CheckGameCompleted(mgPairsController ref_game)
		{
			Action.Execute();
		}
		
		protected override YieldInstruction OnSkip()
		{
			Action.Execute();
			return base.OnSkip();
		} 
		
		override protected void PrepareObject(int type, GameObject item_object, GameObject place)
		{
			base.PrepareObject(type, item_object, place);
			if ((item_object)) item_object.transform.localScale = Vector3.one;
		}
	}

}
