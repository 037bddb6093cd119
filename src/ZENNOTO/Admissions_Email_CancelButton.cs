/*
 * Forwards a button click to the assigned mailbox controller's cancel handling.
 */
using UnityEngine;
using PRIRATIX;

namespace ZENNOTO
{
	public class Admissions_Email_CancelButton : ButtonBase
	{
		public Admissions_Email EmailController;


		protected override void OnClick()
		{
			if (EmailController)
				EmailController.CancelClick();
		}
	}
}
