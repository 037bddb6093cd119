using UnityEngine;

/// <summary>
/// Класс описывает удаление объекта из игры.
/// </summary>
public class DisableIfNoDebug : MonoBehaviour 
{
	/// <summary>
	/// Удаляет объект при старте.
	/// </summary>
	void Awake () 
	{
		// Removes the object unconditionally on Awake.
		Destroy( gameObject );
	}
}
