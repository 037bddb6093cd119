/*
 * Builds and tracks a graph of game locations. CreateLocation reads each location's actions from
 * advActionsManager, keeps the important ones, and follows move actions to create destination
 * locations recursively, linking them with transits. Level activation and deactivation events from
 * GameManager keep CurrentLocation, OldLocation and the profile-stored main location in step as
 * the player enters scenes and zoom views. Hint resets the graph state, asks the current location
 * for the next action, finds its visual object and any item it needs, and raises OnHint and
 * OnHint2 for listeners to display it.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Adv 	//----------------------------------------
{
	public class advMap : PRIRATIX.SingletonMB<advMap>
	{
        /// <summary>
        /// Last non-zoom location that was closed; used as the previous location when the next
        /// level starts while CurrentLocation is null.
        /// </summary>
        public static advLocation OldLocation;
        /// <summary>
        /// Location of the active level, or null when the active level is not in the graph or a
        /// non-zoom level has just closed.
        /// </summary>
        public static advLocation CurrentLocation = null;
        /// <summary>
        /// All graph nodes keyed by scene name; only CreateLocation adds to it.
        /// </summary>
        private Dictionary<string, advLocation> Locations = new Dictionary<string,advLocation>();

        public delegate void OnHintHandler(GameObject target, GameObject item, bool bMove);
        public delegate void OnHintHandler2(advActionMB actionMB, advAction action);
		
		/// <summary>
		/// Stored by name in the profile under the advMap scope; reading looks that name up in
		/// Locations, so a missing, empty or unknown name yields null.
		/// </summary>
		public static advLocation CurrentMainLocation
        {
            get
            {
                return PRIRATIX.SingletonMB<advMap>.Instance.GetLocation(PRIRATIX.Profile.LoadLocalVar<string>("CurrentMainLocation", "advMap"));
            }

            set
            {
                // Null deletes the stored variable instead of saving an empty name.
                if (value == null)
                {
                    PRIRATIX.Profile.DeleteLocalVar("CurrentMainLocation", "advMap");
                }
                else
                {
                    PRIRATIX.Profile.SaveLocalVar<string>("CurrentMainLocation", value.Name, "advMap");
                }
            }
        }

		//------------------------------------------------------------------------------------
		void OnEnable()
		{
            // Each call builds the graph reachable from one start scene; scenes already created by
            // an earlier call are reused as transit destinations.
            Initialize("Intro_Room");
            Initialize("Gate_Start");
            Initialize("Admissions_Entrance");
            Initialize("Prologue_Start");
            
			// The handlers look levels up in the graph, so they are subscribed only after the
			// start locations are built; OnDisable removes them.
			PRIRATIX.GameManager.OnLevelActivated += OnLevelStart;
            PRIRATIX.GameManager.OnLevelDeactivated += OnLevelClose;
        }
		
		//------------------------------------------------------------------------------------
		void OnDisable()
		{
			PRIRATIX.GameManager.OnLevelActivated -= OnLevelStart;
            PRIRATIX.GameManager.OnLevelDeactivated -= OnLevelClose;
		}
		
		//------------------------------------------------------------------------------------
		public void Initialize(string startLocation)
		{
            CreateLocation(startLocation);
		}

        //------------------------------------------------------------------------------------
        protected advLocation CreateLocation(string name)
        {
            advLocation location = new advLocation();
            if (location == null)
                return null;

            location.Name = name;
            // The node is registered before its actions are walked, so a destination that leads
            // back here finds it through GetLocation instead of recursing forever. On a duplicate
            // name the existing entry stays, and the new object is still filled and returned.
            if (!Locations.ContainsKey(name))
            { 
                Locations[name] = location;
            }
            else
            { 
                Debug.LogError("Locations dict already contain key " + name);
            }

            // Получаем список доступных действий из этой локации.
            List<advAction> actions = advActionsManager.GetInstance().GetLocationActions(name);
            List<advTransit> noZoomTransits = new List<advTransit>();
            if (actions != null)
            { 
                foreach (advAction a in actions)
                {
                    // Only important actions are kept for hint search; move actions become
                    // transits whether or not they are important.
                    if (a.IsImportant)
                        location.Actions.Add(a);
                    
                    if ( (a.bMove) && (a.MoveToSceneName != string.Empty) )
                    { 
                        advTransit transit = new advTransit();
                        if (transit != null)
                        {
                            transit.LocationFrom = location;
                            transit.LocationTo = GetLocation(a.MoveToSceneName);
                            // Recursive call: the destination's own transits are built before this
                            // loop continues, depth first.
                            if (transit.LocationTo == null)        // Создаем, если еще не создавали
                            {
                                transit.LocationTo = CreateLocation(a.MoveToSceneName);
                            }
                            transit.Action = a;

                            // The destination's zoom flag comes from the action leading to it; if
                            // several actions lead there, the last one processed wins.
                            transit.LocationTo.IsZoom = a.bMoveZoom;
                            // Zoom transits are added during the loop and non-zoom ones after it;
                            // e.g. moves to A (zoom), B (no zoom), C (zoom) give Transits A, C, B.
                            if (transit.LocationTo.IsZoom)
                            {
                                location.Transits.Add(transit);
                            }
                            else
                            {
                                noZoomTransits.Add(transit);
                            }
                        }
                    }

                } // foreach     
            }
            // добавляем zoom переходы в первую очередь.
            location.Transits.AddRange(noZoomTransits);

            return location;
        }

        public bool Hint()
        {
            bool bHintSucceded = false;

            // Если не проинициализирована, то подстрахуемся тут...
            if (CurrentLocation == null)
            {
                // Fallback when no level event was seen: treats GameManager's current level as
                // just started so CurrentLocation gets set.
                PRIRATIX.RootObject currentLevel = PRIRATIX.SingletonMB<PRIRATIX.GameManager>.Instance.GetCurrentLevel();
                if (currentLevel)
                {
                    OnLevelStart(currentLevel, PRIRATIX.SingletonMB<PRIRATIX.GameManager>.Instance.GameLevels.Count > 1);
                }
            }

            if (CurrentLocation == null)
            {
                Debug.LogError("advMap::GetHint(): CurrentLocation == null");
                return false;
            }
            
            // Clears visit and ready state in every location before GetHint works from the current
            // location.
            UpdateLocations(CurrentLocation);

            advAction hintAction = null;                            // Действие, по выполнению которого нужно обозначить хинт.
            // Собираем все варианты дальнейших действий для указанной комнаты/локации.
            hintAction = CurrentLocation.GetHint();
            if (hintAction == null)
            {
                Debug.LogError("advMap::GetHint(): hintAction == null");
                return false; 
            }

            // Выделяем визуальный ActionMB
            advActionMB hintActionMB = advActionsManager.GetActionMB(hintAction);
            if (hintActionMB == null)
            {
                Debug.LogError("advMap::GetHint(): hintActionMB == null");
                return false;
            }

            // From here the hint counts as found; a missing item only leaves gameItem null.
            bHintSucceded = true;
            GameObject gameItem = null;
            if (hintAction.UseItem != null)
            { 
                // An item the player owns is pointed at through its inventory icon; otherwise a
                // draggable scene object with exactly the item's name is searched.
                if (advInventoryManager.LoadPlayerHaveItem(hintAction.UseItem))
                {
                    advInventoryVisual_Base inventory = (advInventoryVisual_Base)GameObject.FindObjectOfType(typeof(advInventoryVisual_Base));
                    if (inventory)
                    {
                        advInventoryItemVisual visualItem = inventory.GetVisualItem(hintAction.UseItem);
                        if (visualItem)
                        {
                            gameItem = visualItem.gameObject;
                        }
                    }
                }
               
                // Searching item in scene...
                if (gameItem == null)
                {
                    PRIRATIX.DragableObject[] dragableObjects = (PRIRATIX.DragableObject[])GameObject.FindObjectsOfType(typeof(PRIRATIX.DragableObject));
                    foreach (PRIRATIX.DragableObject dragableObject in dragableObjects)
                    {
                        if (dragableObject.name == hintAction.UseItem.Name)
                        {
                            gameItem = dragableObject.gameObject;
                            break;
                        }
                    }
                }
            }

            // Listeners get the target object, the item object (possibly null) and whether the
            // action is a move.
            if (OnHint != null)
            {
                OnHint(hintActionMB.gameObject, gameItem, hintAction.bMove);
            }

            if (OnHint2 != null)
            {
                OnHint2(hintActionMB, hintAction);
            }

            return bHintSucceded;
        }

        public static event OnHintHandler OnHint;
        public static event OnHintHandler2 OnHint2;

        //------------------------------------------------------------------------------------
        private static void OnLevelStart(PRIRATIX.RootObject level, bool bZoom)
        {
            // The main menu changes no location state.
            if (level.name == "MainMenu")
                return;

            advLocation location = PRIRATIX.SingletonMB<advMap>.Instance.GetLocation(level.gameObject.name);
            if (location == null)
            {
                CurrentLocation = null;            // Сцены нет в графе?
                CurrentMainLocation = null;
                return;
            }
            else
            {
                // After a non-zoom close CurrentLocation is null, so OldLocation supplies the
                // previous one. Example: Gate_Start open, zoom X starts: X.LocationFrom is
                // Gate_Start; X closes: CurrentLocation returns to Gate_Start; Gate_Start closes:
                // OldLocation is Gate_Start; Admissions_Entrance starts with LocationFrom
                // Gate_Start.
                advLocation oldLocation = CurrentLocation != null ? CurrentLocation : OldLocation;
                CurrentLocation = location;
				CurrentLocation.LocationFrom = oldLocation;

				// Zoom views never replace the stored main location.
				if (!CurrentLocation.IsZoom)
                    CurrentMainLocation = CurrentLocation;        
            }
        }

        //------------------------------------------------------------------------------------
        private static void OnLevelClose(PRIRATIX.RootObject level, bool bZoom)
        {
            if (level.name == "MainMenu")
                return;
            
            advLocation location = PRIRATIX.SingletonMB<advMap>.Instance.GetLocation(level.gameObject.name);
            if (location == null)
            {
                CurrentLocation = null;            // Сцены нет в графе?
                OldLocation = null;
                CurrentMainLocation = null;
                return;
            }

            // Closing a zoom view returns to the location it was opened from.
            if (location.IsZoom)
            {
                CurrentLocation = location.LocationFrom;
            }
            else
            { 
                OldLocation = CurrentLocation;
                CurrentLocation = null;
            }
        }
		
		//------------------------------------------------------------------------------------
        public advLocation GetLocation(string name)
        {
            advLocation location = null;
            // Null or empty names return null without reaching the dictionary, which throws on a
            // null key.
            if (!string.IsNullOrEmpty(name))
            {
                Locations.TryGetValue(name, out location);
            }

            return location;
        }
		
		//------------------------------------------------------------------------------------
        public void UpdateLocations(advLocation startLocation)
        {
            if (startLocation == null)
                startLocation = CurrentLocation;

            // Every node is reset, reachable or not, so ready lists from an earlier hint cannot
            // carry over.
            Dictionary<string, advLocation>.ValueCollection locations = Locations.Values;
            foreach (advLocation l in locations)
            {
                l.IsVisited = false;
                l.ReadyActions.Clear();
                l.ReadyTransits.Clear();
            }

            // With no start location only the reset is done.
            if (startLocation == null)
                return;

            startLocation.Update();
        }	
	 }
}
