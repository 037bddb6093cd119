/*
 * Button that announces its own click through the static OnModeClick event, so listeners can read
 * its collection field.
 */
using UnityEngine;

namespace PRIRATIX
{
	public class CollectionMode : ButtonBase
	{
		public delegate void ModeSelectHandler( CollectionMode mode );
		public static event ModeSelectHandler OnModeClick;
		
		public Collection collection;
		
		protected override void OnClick()
		{
			if( OnModeClick != null )
			{
				OnModeClick( this );
			}
		}
	}
}
