using UnityEngine;
using PRIRATIX;

/// <summary>
/// Forwards the click to the profile's delete prompt.
/// </summary>
public class boPromtDeleteClick : ButtonBase
{
	override protected void OnClick()
	{
		Profile.OnPromtDeleteProfile();
	}
}
