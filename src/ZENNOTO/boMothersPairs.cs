/*
 * Adds effects and a finish action to a matching pairs minigame. OnEnable subscribes to game
 * completion and to each item's open and close events, and OnDisable removes the same handlers.
 * Opening an item spawns an effect and moves the item into its animator. Closing undoes this and
 * puts the item back at the local position cached on first enable. Completion and skip both
 * execute FinishAction.
 */
using UnityEngine;
using System.Collections.Generic;
using Minigames;
using Adv;
using PRIRATIX;


namespace ZENNOTO
{
	public class boMothersPairs : mgMatchingPairsController
    {
	    public advActionMB FinishAction;

	    public gzEffect effectOpenPrefab;

		Dictionary<GameObject, Vector3> cashePositions = new Dictionary<GameObject,Vector3>();

		protected void OnEnable()
        {
            base.OnEnable();
			OnGameCompleted += CheckGameCompleted;
			foreach(mgMatchingPairItem itm in game_items)
			{
				itm.OnItemOpen += OnFlaconOpen;
				itm.OnItemClose += OnFlaconClose;
			}

			//Кэшируем позиции фиалок
			if(cashePositions.Count == 0) {
				foreach(mgMatchingPairItem itm in game_items)
					cashePositions.Add(itm.gameObject, itm.transform.localPosition);
			}
		}

		protected void OnDisable()
        {
            base.OnDisable();
			OnGameCompleted -= CheckGameCompleted;
			foreach(mgMatchingPairItem itm in game_items)
			{
				itm.OnItemOpen -= OnFlaconOpen;
				itm.OnItemClose -= OnFlaconClose;
			}
		}
		
		private void CheckGameCompleted(mgPairsController ref_game)
		{
			FinishAction.Execute();
		}

		private void OnFlaconOpen(mgPair obj)
		{
		    if (effectOpenPrefab)
		    {
		        obj.current_animation = Instantiate(effectOpenPrefab, transform.position, Quaternion.identity) as gzEffect;
		        obj.current_animation.gameObject.SetActive(true);
		        obj.PlaceItemToAnimator();
		    }
		}

		private void OnFlaconClose(mgPair obj)
		{
		    obj.ReturnItemFromAnimator();
		    obj.ClearCurrentAnimation();

		    if (cashePositions.ContainsKey(obj.gameObject))
				obj.transform.localPosition = cashePositions[obj.gameObject];
		}

		protected override YieldInstruction OnSkip()
        {
			FinishAction.Execute();
			return base.OnSkip();
		}
	}
}
