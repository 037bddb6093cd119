/*
 * Mini-game that is won once TargetLetter has been opened; every letter-open event re-evaluates
 * the win state. Skipping opens the target letter itself, which raises the same event and so
 * completes the game.
 */
using UnityEngine;
using Minigames.Email;

namespace ZENNOTO
{
	using Minigames;
	public class Admissions_EmailMG : MinigameController
	{
		public Letter TargetLetter;

		bool LetterIsRead;

		// Use this for initialization
		new protected void Start()
		{
			base.Start();
			Letter.OnOpen += OnLetterOpen;
		}

		new protected void OnDestroy()
		{
			base.OnDestroy();
			Letter.OnOpen -= OnLetterOpen;
		}

		void OnLetterOpen(Letter letter)
		{
			if (TargetLetter == letter)
				LetterIsRead = true;

			CheckWinState();
		}

		override protected void CheckWinState()
		{
			this.SetWinState(LetterIsRead);
		}

		override protected YieldInstruction OnSkip()
		{
			if (TargetLetter)
				TargetLetter.Open();
			return null;
		}
	}
}
