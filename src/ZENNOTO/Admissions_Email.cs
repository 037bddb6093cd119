/*
 * Updates a mailbox screen from two static events: each mailbox refresh rebuilds the localized
 * greeting and unread-count terms, and opening particular letters marks diary facts. The handlers
 * are attached in Start and detached in OnDestroy, since static events would otherwise keep
 * calling a destroyed component.
 */
using UnityEngine;
using Minigames.Email;
using Adv;

namespace ZENNOTO
{
	public class Admissions_Email : MonoBehaviour
	{
		public advActionMB ExitAction;
		public PRIRATIX.Collection Facts;
		public I2.Loc.Localize Welcome;
		public I2.Loc.Localize NumUnreadedLetters;

		// Use this for initialization
		void Start()
		{
			MailboxVisual.OnRefresh += OnMailboxRefresh;
			Letter.OnOpen += OnLetterOpen;
		}

		void OnDestroy()
		{
			MailboxVisual.OnRefresh -= OnMailboxRefresh;
			Letter.OnOpen -= OnLetterOpen;
		}

		void OnMailboxRefresh(Mailbox mailbox, MailboxVisual mailboxVisual)
		{

			if (Welcome)
			{
				Welcome.SetTerm("EMail/ID_Email_Welcome_" + mailbox.Name + "_" + mailbox.Surname);
				Welcome.OnLocalize(true);
			}
			if (NumUnreadedLetters)
			{
				// The unread count is part of the term key, so 3 unread letters look up
				// EMail/ID_Email_Caption_3.
				NumUnreadedLetters.SetTerm("EMail/ID_Email_Caption_" + mailboxVisual.UnreadCount);
				NumUnreadedLetters.OnLocalize(true);
			}
		}

		void OnLetterOpen(Letter letter)
		{
			if (Facts)
			{
				if (letter.RefName == "Email6_Fact9")
					Facts.SetItemCollected("Diary_Admissions_1_9", true, false);
				else if (letter.RefName == "Email7_Fact10")
					Facts.SetItemCollected("Diary_Admissions_1_10", true, false);
				else if (letter.RefName == "Email8_Fact11")
					Facts.SetItemCollected("Diary_Admissions_1_11", true, false);
			}
		}

		public void CancelClick()
		{
			if (ExitAction)
				ExitAction.Execute();
		}
	}
}
