/*
 * Constant GameObject tag strings: the player, the persistent and game engines, and three camera
 * tags.
 */
using UnityEngine;

public class Tags
{
	public const string player = "Player";
	public const string persistentEngine = "PersistentEngine";
	public const string gameEngine = "GameEngine";
	public const string mainCamera = "MainCamera";
	public const string firstPersonCamera = "FirstPersonCamera";
	public const string backgroundCamera = "BackgroundCamera";
}
