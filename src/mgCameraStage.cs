/*
 * One stage of the camera game: it shows or hides its zones and their found animations and hands
 * the zones to the controller as the clickable set.
 */
using UnityEngine;
using System.Collections.Generic;

public class mgCameraStage : MonoBehaviour
{
	public mgCameraController controller;
	public List<GameObject> animations;
	public List<GameObject> clickableZones;

	void Start()
	{

	}

	public void Activate()
	{
		gameObject.SetActive(true);
		for (int i = 0; i < animations.Count; i++)
		{
			animations[i].SetActive(false);
		}

		for (int i = 0; i < clickableZones.Count; i++)
		{
			bool zoneFinded = controller.IsZoneFinded(clickableZones[i]);
			clickableZones[i].SetActive(!zoneFinded);
			// Zones already found are hidden and their animation is shown at its last frame rather
			// than replayed.
			if (zoneFinded)
				SetZoneAnimationVisible(clickableZones[i], true, false);
		}


		controller.ChangeClickableZones(clickableZones);
	}

	public void DeActivate()
	{
		gameObject.SetActive(false);
		for (int i = 0; i < animations.Count; i++)
		{
			animations[i].SetActive(false);
		}

		for (int i = 0; i < clickableZones.Count; i++)
		{
			clickableZones[i].SetActive(false);
		}
	}


	public void SelectZone(GameObject zone)
	{
		SetZoneAnimationVisible(zone, true, true);
	}

	private void SetZoneAnimationVisible(GameObject zone, bool visible, bool playAnimation)
	{
		int index = 0;
		// Zones are read in pairs: only even positions are compared by name and the pair number
		// picks the animation, so a zone named like clickableZones[4] maps to animations[2].
		for (int i = 0; i < clickableZones.Count; i += 2)
		{
			if (clickableZones[i].name == zone.name)
			{
				animations[index].SetActive(true);
				if (!playAnimation)
				{
					var animationComponent = animations[index].GetComponentInChildren<tk2dSpriteAnimator>();
					if (animationComponent)
					{
						var clip = animationComponent.DefaultClip;
						if (clip != null)
							animationComponent.PlayFromFrame(clip.frames.Length-1);
					}
				}
				break;
			}
			index++;
		}
	}
}
