/*
 * Runs a find-the-differences minigame in which every zone has a ClickableObject that stays
 * enabled until the zone is found. SetClickableZones subscribes only zones not already marked
 * found in the profile. A click disables that zone and any other listed zone with the same name,
 * saves each as found, and re-checks the win. The game is won once no listed zone has an enabled
 * ClickableObject.
 */
using UnityEngine; 
using System.Collections.Generic;
using PRIRATIX;
 
namespace Minigames
{ 
	public class mgFindDifferenceController : MinigameController
	{		 
		/// <summary>
		/// Prefix of the profile key; the full key is this prefix plus the zone name, an underscore
		/// and the parent name, such as Zone_finded_Cup_Left.
		/// </summary>
		private const string ZONE_FINDED_SAVE_VAR = "Zone_finded_";
		protected bool isEnabled;
		/// <summary>
		/// Holds only zones that were not found when SetClickableZones ran, so zones found in an
		/// earlier session never re-enter it.
		/// </summary>
		private List<GameObject> clickable_zones = new List<GameObject>();

        //------------------------------------------------
         
        protected void OnDestroy()
        {
			// Handlers are removed before the base cleanup so clicks cannot reach a destroyed
			// controller.
			ClickUnsubscribe ();
			base.OnDestroy();
        }

        protected override void CheckWinState()
        {
			if (!IsActive ()) {				
				return;
			}

			SetWinState (IsCompleted ());
        }

		protected virtual bool IsCompleted() {			
			// An empty list has nothing enabled, so it counts as completed.
			for(int i = 0; i < clickable_zones.Count; i++) {
				ClickableObject co = clickable_zones [i].GetComponent<ClickableObject>();
				if(co != null && co.enabled){
					return false;
				}
            }
            return true;

		}
		protected virtual void SetClickableZones(List<GameObject> list) {
			// Unsubscribing first keeps a repeated call from attaching ClicktHandler twice to a
			// zone still in the list.
			ClickUnsubscribe ();	
			clickable_zones.Clear ();

			foreach (GameObject co in list) {				
				if (!IsZoneFinded (co)) {
					clickable_zones.Add (co);
				}
			}

			ClickSubscribe ();
			// Checked right away because every zone may already be saved as found, which leaves
			// the list empty and wins at once.
			CheckWinState ();
		}
		protected virtual void RemoveClickableZone(GameObject zone){
			ClickableObject co = zone.GetComponent<ClickableObject>();
			RemoveClickableZone (co);
		}
		protected virtual void RemoveClickableZone(ClickableObject obj){
			obj.enabled = false;
		}
		
		protected virtual bool ClicktHandler (ClickableObject obj)
        {
			RemoveClickableZone (obj);
			SetZoneFinded (obj.gameObject);

			for(int i = 0; i < clickable_zones.Count; i++) {
				// Zones with the same name form a group, so one click marks every copy of that
				// difference as found.
				if (clickable_zones [i] != obj.gameObject && clickable_zones [i].name == obj.name) {
					RemoveClickableZone (clickable_zones [i]);
					SetZoneFinded (clickable_zones [i]);
				}
			}
			
			CheckWinState();
			return true;
		}

		protected virtual void SetMinigameEnable(bool p){
			isEnabled = p;
		}

		public override void SetMinigameActive(bool bActive){
			// Only stores the flag through SetMinigameEnable and does not call the base
			// implementation.
			SetMinigameEnable (bActive);
		}

		//возвращает количество не найденных зон.
		protected virtual int GetRemainCount(){
			int res = 0;
			// Looks only at every second entry, so a list of six zones inspects indices 0, 2 and 4
			// and counts at most three.
			for(int i = 0; i < clickable_zones.Count; i+=2) {
				ClickableObject co = clickable_zones [i].GetComponent<ClickableObject> ();
				if (co.enabled) {
					res++;
				}
			}
			return res;
		}
		//------------------------------------------------
		private void ClickSubscribe(){
			for(int i = 0; i < clickable_zones.Count; i++) {
				ClickableObject co = clickable_zones [i].GetComponent<ClickableObject>();
				if(co != null){
					// Subscribing also re-enables the click component, so zones kept in the list
					// start clickable.
					co.enabled = true;
					co.OnClick += new ClickableObject.ClicktHandler2 (ClicktHandler);
				}
			}
		}
		private void ClickUnsubscribe(){
			for(int i = 0; i < clickable_zones.Count; i++) {
				ClickableObject co = clickable_zones [i].GetComponent<ClickableObject>();
				if(co != null){ 					
					co.OnClick -= new ClickableObject.ClicktHandler2 (ClicktHandler);
				}
			}
		}

		//------------------------------------------------
		private void SetZoneFinded(GameObject zone) {	
			string levelName = PRIRATIX.SceneManager.GetSceneName (transform);
			string var = ZONE_FINDED_SAVE_VAR + zone.name+"_";
			Transform tr = zone.transform.parent;
			if (tr) {				
				// Without a parent the key ends in a bare underscore, so same-named root zones
				// share one saved flag.
				var += tr.name;
			}
			Profile.SaveLocalVar<bool>(var, true, levelName);
		}
		public bool IsZoneFinded(GameObject zone) {	
			bool res = false;
			string levelName = PRIRATIX.SceneManager.GetSceneName (transform);
			string var = ZONE_FINDED_SAVE_VAR + zone.name+"_";
			Transform tr = zone.transform.parent;
			if (tr) {				
				var += tr.name;
			}
			// A zone with no saved value is treated as not found.
			if (Profile.IsLocalVarExist(var, levelName)) {
				res = Profile.LoadLocalVar<bool>(var, levelName);
			}
			return res;
		}
    }
}
