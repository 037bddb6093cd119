/*
 * On Awake, points this object's I2 Localize component at the term of the scene's
 * MinigameInstruction. If no such instruction exists, the object hides itself.
 */
using UnityEngine;
using I2.Loc;

namespace Minigames
{
	public class MinigameInstructionLabel : MonoBehaviour 
	{
		void Awake()
		{
			MinigameInstruction instruction = FindObjectOfType<MinigameInstruction>();
			if (instruction == null)
			{
				gameObject.SetActive(false);
				return;
			}

			Localize localize = gameObject.GetComponent<I2.Loc.Localize>();
			localize.SetTerm(instruction.TextID, null);
			localize.OnLocalize(true);
		}
	}
}
