/*
 * Shows a panel that presents a just-received inventory item and animates it flying between the
 * panel and the inventory. The static Show stores the item in a shared field and then either hands
 * it to an existing panel or asks the scene manager to load the panel scene, whose Awake picks the
 * stored item up. Callers can then wait with Stand, or play the to-panel or from-panel effect.
 * Each effect reparents the panel's clone under the effect while it plays and gives it back to
 * ItemPlace afterward. Completion is reported through a passed delegate, or through the matching
 * event when none is given.
 */
using System.Collections;
using PRIRATIX;
using UnityEngine;
using DG.Tweening;

namespace Adv
{
	public class advInventoryItemAddPanel: MonoBehaviour
	{
		/// <summary>
		/// This static field passes the item from the static Show to a panel instance, and it is
		/// also the inventory-side end of both flight effects.
		/// </summary>
		public static advInventoryItemVisual InventoryVisualItem = null;

		//------------------------------------------------
		public Transform ItemPlace;
		public gzEffect ItemEffectToPanelPrefab = default(gzEffect);
		public gzEffect ItemEffectFromPanelPrefab = default(gzEffect);

		//------------------------------------------------
		private GameObject PanelVisualItem;
		private float StandTime;

		//-------------------------------------------------

		void Awake()
		{
			// A freshly loaded panel has no caller to pass the item, so it reads the one the
			// static Show stored before loading the scene.
			Show(InventoryVisualItem);
		}

		private void Show(advInventoryItemVisual item)
		{
			// An earlier clone is destroyed first, so the panel holds at most one copy; a null
			// item only clears the panel, and OnShown still fires with a null object.
			if(PanelVisualItem != null)
			{
				Destroy(PanelVisualItem);
				PanelVisualItem = null;
			}
			
			if(item != null)
			{
				// The item's object is cloned rather than moved, so the inventory keeps its own
				// visual, and the clone's sprite is switched on whatever its state on the source.
				PanelVisualItem = Instantiate(item.gameObject, new Vector3(0, 0, 0), new Quaternion()) as GameObject;
				if(PanelVisualItem && ItemPlace)
				{
					PanelVisualItem.transform.SetParent(ItemPlace, false);
					PanelVisualItem.transform.localPosition = new Vector3(0, 0, 0);
					UISprite mySprite = PanelVisualItem.GetComponent<UISprite>();
					if(mySprite)
					{
						mySprite.enabled = true;
					}
				}


			}

			if (OnShown != null)
				OnShown(this, this.PanelVisualItem);
		}

		public Coroutine Stand(float standTime, StandComplete dlg)
		{
			if(PanelVisualItem == null)
			{
				Debug.Log("advInventoryItemAddPanel::Stand: PanelVisualItem == null");
			}

			// The warning only logs, and the wait still runs; the returned Coroutine lets a caller
			// yield on it.
			StandTime = standTime;
			
			return StartCoroutine(CheckStandComplete(dlg));
		}

		public IEnumerator CheckStandComplete(StandComplete dlg)
		{
			yield return new WaitForSeconds(StandTime);

			// When dlg is given it replaces the event, and OnStandComplete subscribers are not
			// called.
			if (dlg != null)
				dlg();
			else if (OnStandComplete != null)
				OnStandComplete();
		}

		//----------------------------------------------

		public static bool Show(string sceneName, advInventoryItemVisual item)
		{
			Debug.Log("advInventoryItemAddPanel::Show: item = " + item.ToString());
			InventoryVisualItem = item;

			// The method returns false when no panel existed and a load was requested, because the
			// loaded panel shows the item from its own Awake.
			advInventoryItemAddPanel panel = FindObjectOfType<advInventoryItemAddPanel>();
			if (!panel)
			{
				SingletonMB<SceneManager>.Instance.LoadPanel(sceneName);
			}
			else
			{
				panel.Show(item);
			}

			return (panel != null);
		}

		public void Close()
		{
			// This unloads the whole scene, named after this panel's root object, before raising
			// OnClose.
			SingletonMB<SceneManager>.Instance.UnloadScene(gameObject.transform.root.name, true);

			if (OnClose != null)
				OnClose();
		}
		
		#region Events
		
		public delegate	void ShownHandler(advInventoryItemAddPanel panel, GameObject item);
		public static event ShownHandler OnShown;
		
		public delegate	void CloseHandler();
		public static event CloseHandler OnClose;
		
		public delegate void StandComplete();
		public event StandComplete OnStandComplete;
		
		public delegate void MoveToComplete();
		public event MoveToComplete OnMoveToComplete;
				
		public delegate void MoveFromComplete();
		public event MoveFromComplete OnMoveFromComplete;
		#endregion




		//-------------------------------

		public void ShowItemMoveToPanel(MoveToComplete dlg)
		{
			if(PanelVisualItem && InventoryVisualItem && ItemEffectToPanelPrefab)
			{
				Camera camItem = GestureManager.FindObjectRenderCamera(InventoryVisualItem.gameObject);
				Camera camPanel = GestureManager.FindObjectRenderCamera(PanelVisualItem.gameObject);
				if(camItem && camPanel)
				{
					// The item's world position goes to the screen through its own camera and back
					// to world space through the panel's camera, so the effect starts where the
					// item appears, with z flattened to 0.
					Vector3 pos = camPanel.ScreenToWorldPoint(camItem.WorldToScreenPoint(InventoryVisualItem.transform.position));
					pos.z = 0;
					
					gzEffect effect = Instantiate(ItemEffectToPanelPrefab, pos, new Quaternion()) as gzEffect;
					if (effect != null)
					{
						// Scale is saved and restored around each SetParent, because keeping the
						// world position rescales the local scale to fit the new parent.
						Vector3 eScale = effect.transform.localScale;
						effect.transform.SetParent(PanelVisualItem.transform.parent, true);
						effect.gameObject.layer = PanelVisualItem.gameObject.layer;
						effect.transform.localScale = eScale;
						
						Vector3 iScale = PanelVisualItem.transform.localScale;
						PanelVisualItem.transform.SetParent(effect.transform, true);
						PanelVisualItem.transform.position = pos;
						PanelVisualItem.transform.localScale = iScale;
						
						effect.WaitForAnimation(() =>
						                        {
							if(PanelVisualItem && ItemPlace)
							{
								// Passing worldPositionStays as true leaves the clone where the
								// animation ended.
								PanelVisualItem.transform.SetParent(ItemPlace, true);
							}
							
							// Emission is turned off so that live particles finish, and the effect
							// object is destroyed ten seconds later.
							ParticleSystem[] ps = effect.GetComponentsInChildren<ParticleSystem>();
							foreach(ParticleSystem temp in ps)
							{
								temp.enableEmission = false;
							}
							
							StartCoroutine(DelayedDestroyEffect(effect));
							
							if (dlg != null)
								dlg();
							else if (OnMoveToComplete != null)
								OnMoveToComplete();
						});
					}
				}
			}
		}
				
		public void ShowItemMoveFromPanel(MoveFromComplete dlg)
		{
			if(PanelVisualItem && InventoryVisualItem && ItemEffectFromPanelPrefab)
			{
				Camera camItem = GestureManager.FindObjectRenderCamera(InventoryVisualItem.gameObject);
				Camera camPanel = GestureManager.FindObjectRenderCamera(PanelVisualItem.gameObject);
				if(camItem && camPanel)
				{
					// This is the reverse projection: the clone's screen position is mapped into
					// the inventory camera's world space, and the effect is parented beside the
					// inventory item.
					Vector3 pos = camItem.ScreenToWorldPoint(camPanel.WorldToScreenPoint(PanelVisualItem.transform.position));
					pos.z = 0;
					
					gzEffect effect = Instantiate(ItemEffectFromPanelPrefab, pos, new Quaternion()) as gzEffect;
					if (effect != null)
					{
						Vector3 eScale = effect.transform.localScale;
						effect.transform.SetParent(InventoryVisualItem.transform.parent, true);
						effect.gameObject.layer = InventoryVisualItem.gameObject.layer;
						effect.transform.localScale = eScale;
						
						Vector3 iScale = PanelVisualItem.transform.localScale;
						PanelVisualItem.transform.SetParent(effect.transform, true);
						PanelVisualItem.transform.position = pos;
						PanelVisualItem.transform.localScale = iScale;
						
						effect.WaitForAnimation(() =>
						                        {
							if(PanelVisualItem && ItemPlace)
							{
								// Unlike the to-panel flight, the clone snaps back to ItemPlace's
								// origin here.
								PanelVisualItem.transform.SetParent(ItemPlace, false);
								PanelVisualItem.transform.localPosition = new Vector3(0, 0, 0);
							}
							
							ParticleSystem[] ps = effect.GetComponentsInChildren<ParticleSystem>();
							foreach(ParticleSystem temp in ps)
							{
								temp.enableEmission = false;
							}
							
							// The destroy coroutine runs on the shared coroutine manager rather
							// than on this panel, so it does not depend on the panel staying
							// alive.
							SingletonMB<CoroutineManager>.Instance.StartCoroutine(DelayedDestroyEffect(effect));
							
							if (dlg != null)
								dlg();
							else if (OnMoveFromComplete != null)
								OnMoveFromComplete();
						});
					}
				}
			}
		}
		
		private IEnumerator DelayedDestroyEffect(gzEffect effect)
		{
			yield return new WaitForSeconds(10);
			if(effect)
				Destroy(effect.gameObject);
		}
	}
}
