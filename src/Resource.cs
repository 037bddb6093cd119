/*
 * Constant resource names; references is the path GetReferences loads.
 */
using UnityEngine;

public class Resource
{
	public const string references = "References";
	public const string managersDirectory = "AdventureCreator/Managers";
	public const string persistentEngine = "PersistentEngine";
}
