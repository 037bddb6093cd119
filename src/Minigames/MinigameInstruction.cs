/*
 * Holds the localization term ID of a minigame's instruction text, read by
 * MinigameInstructionLabel.
 */
using UnityEngine;

namespace Minigames
{
	public class MinigameInstruction : MonoBehaviour 
	{
		[SerializeField]
		[Tooltip("ID текста - инструкции.")]
		private string _textID = string.Empty;
		
		public string TextID
		{
			get
			{
				return _textID;
			}
		}

		void Start () 
		{
		}
	}
}
