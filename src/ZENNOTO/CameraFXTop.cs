/*
 * Instantiates the "CameraFXTop" prefab from Resources at Start and parents the copy under this
 * singleton's object, logging an error if loading fails.
 */
using UnityEngine;

namespace ZENNOTO
{
	public class CameraFXTop : PRIRATIX.SingletonMB<CameraFXTop> 
	{
		private void Start()
		{
			// Загружаем префаб.
			GameObject cameraEffects = Resources.Load<GameObject>( "CameraFXTop" );
			if ( cameraEffects != null )
			{
				cameraEffects = GameObject.Instantiate( cameraEffects );
			}
			if ( cameraEffects != null )
			{
				cameraEffects.transform.parent = gameObject.transform;
			}
			else
			{
				Debug.LogError( "Could't load resource: CameraFXTop" );
			}
		}
	}
}
