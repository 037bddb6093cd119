/*
 * Models a location as a node linked to others by transits and works out which actions and
 * transits are playable from it. Update clears the static CheckedLocations list and walks the
 * graph depth-first through _Update, which fills ReadyActions and ReadyTransits for each location
 * it reaches and visits each location once per walk. GetHint then picks an action from these
 * lists.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Adv
{
	public class advLocation
	{
		/// <summary>
		/// Shared by all locations; it stops a location from being revisited within one walk, which
		/// breaks cycles in the transit graph.
		/// </summary>
		static List<advLocation> CheckedLocations = new List<advLocation>();

		public string Name;
		public advLocation LocationFrom;
		public bool IsZoom;
		public bool IsVisited;
		public List<advAction> Actions = new List<advAction>();
		public List<advAction> ReadyActions = new List<advAction>();
		public List<advTransit> Transits = new List<advTransit>();
		public List<advTransit> ReadyTransits = new List<advTransit>();

		/// <summary>
		/// Prefers the first ready action whose component exists and is not startup, auto or
		/// manual; otherwise returns the first ready transit's action, or null.
		/// </summary>
		public advAction GetHint()
		{
			advAction action = null;
			if (ReadyActions.Count > 0)
			{
				foreach (advAction a in ReadyActions)
				{
					advActionMB am = advActionsManager.GetActionMB(a);
					if (!am || am.ExecuteAtStartup || am.AutoExecute || am.ManualExecute)
						continue;
					action = a;
					break;
				}
			}
			if (action == null && ReadyTransits.Count > 0)
				action = ReadyTransits[0].Action;
			return action;
		}

		public void Update()
		{
			CheckedLocations.Clear();
			_Update(null);
		}

		/// <summary>
		/// locationFrom is the location the walk came from, and null at the root.
		/// </summary>
		public void _Update(advLocation locationFrom)
		{
			if (CheckedLocations.Contains(this))
				return;
			CheckedLocations.Add(this);
			IsVisited = true;
			ReadyActions.Clear();
			foreach (advAction action in Actions)
			{
				bool bCan = action.CanExecute();
				// An action that needs an item is ready when the player owns the item or a
				// draggable object with that name lies in this location.
				if (bCan && action.UseItem)
					bCan = advInventoryManager.IsPlayerHaveItem(action.UseItem) || IsItemInLocation(action.UseItem.Name);
				if (bCan)
				{
					ReadyActions.Add(action);
				}
			}
			ReadyTransits.Clear();
			List<advTransit> ExtraTransits = new List<advTransit>();
			foreach (advTransit transit in Transits)
			{
				if (transit.Action == null)
					continue;
				if (!transit.Action.CanExecute())
					continue;
				if (transit.Action.UseItem != null && !advInventoryManager.IsPlayerHaveItem(transit.Action.UseItem))
					continue;
				// The transit back to the caller is not walked again; if the caller is a zoom with
				// ready actions, that transit counts as a ready action.
				if (transit.LocationTo == locationFrom)
				{
					if (transit.LocationTo.IsZoom && transit.LocationTo.ReadyActions.Count > 0)
						ReadyActions.Add(transit.Action);
					continue;
				}
				transit.LocationTo._Update(this);
				if (transit.Action.bMoveZoom && transit.LocationTo.ReadyActions.Count > 0)
					ReadyActions.Add(transit.Action);
				// A transit is ready only when its destination has something to do, either ready
				// actions or further ready transits.
				if (transit.LocationTo.ReadyActions.Count > 0 || transit.LocationTo.ReadyTransits.Count > 0)
				{
					// Transits to the LocationFrom field are appended after the others, so the
					// first transit GetHint picks favors other directions.
					if (transit.LocationTo == LocationFrom)//возвращаемся выходом обратно
						ExtraTransits.Add(transit);
					else
					{
						ReadyTransits.Add(transit);
					}
				}
			}
			ReadyTransits.AddRange(ExtraTransits);
		}

		bool IsItemInLocation(string itemName)
		{
			bool bHave = false;
			PRIRATIX.DragableObject[] items = MonoBehaviour.FindObjectsOfType<PRIRATIX.DragableObject>();
			foreach (var i in items)
			{
				// An object matches on its name and only when its root object is named like this
				// location.
				if (i.name == itemName && i.transform.root.name == Name)
					bHave = true;
			}
			return bHave;
		}

	}
}
