/*
 * While this component is enabled, the listed buttons are turned off with their state reset and
 * the listed objects are deactivated; disabling it turns them all back on in reverse list order.
 */
using UnityEngine;
using System.Collections.Generic;
using PRIRATIX;

namespace ZENNOTO
{
	public class boEmailMG_DisableObjects : MonoBehaviour
	{
		public List<ButtonBase> ButtonsToDisable = new List<ButtonBase>();
		public List<GameObject> ObjectsToDisable = new List<GameObject>();

		private void OnEnable()
		{
			if ( ButtonsToDisable != null )
			{
				foreach ( var item in ButtonsToDisable )
				{
					// Null entries are skipped, so empty slots in either list are allowed.
					if ( item != null )
					{
						// Each button is also put back to its normal state as it is turned off.
						item.SetButtonEnabled( false, ResetState: true );
					}
				}
			}

			if ( ObjectsToDisable != null )
			{
				foreach ( var item in ObjectsToDisable )
				{
					if ( item != null )
					{
						item.SetActive( false );
					}
				}
			}
		}

		private void OnDisable()
		{
			if ( ButtonsToDisable != null )
			{
				// Every listed item is turned on here, whether or not it was active before
				// OnEnable ran.
				for ( int i = ButtonsToDisable.Count - 1; i >= 0; i-- )
				{
					if ( ButtonsToDisable[i] != null )
					{
						ButtonsToDisable[i].SetButtonEnabled( true, ResetState: true );
					}
				}
			}

			if ( ObjectsToDisable != null )
			{
				for ( int i = ObjectsToDisable.Count - 1; i >= 0; i-- )
				{
					if ( ObjectsToDisable[i] != null )
					{
						ObjectsToDisable[i].SetActive( true );
					}
				}
			}
		}
	}
}
