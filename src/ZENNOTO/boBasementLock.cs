/*
 * A password lock that mirrors each entered digit onto a display made of per-position digit sets
 * and plays a click sound, before passing the input on to the base password logic.
 */
using UnityEngine;
using System.Collections.Generic;
using Minigames;

namespace ZENNOTO
{
	public class boBasementLock : mgPassword
	{
		[Tooltip("Цифры на дисплее. Нужно добавить элемент для каждого разряда в коде.")]
		public List<boDisplayDigit> DisplayDigits = new List<boDisplayDigit>();
		[Tooltip("Звук нажатия на кнопки.")]
		public PRIRATIX.SoundComponent ButtonClickSound;

		public override void OnDigitEnter(int digit, int val)
		{
			if (digit >= 0 && digit < DisplayDigits.Count)
				DisplayDigits[digit].UpdateDigit(val);
			// A value of -1 still updates the display but plays no click.
			if (ButtonClickSound && val != -1)
				ButtonClickSound.PlayMe();
			base.OnDigitEnter(digit, val);
		}
	}

	//============================================
	public class boDigit : MonoBehaviour
	{
		[Tooltip("Цифра на дисплее.")]
		public int digit;

		void Start()
		{
		}
	}

	//============================================
	public class boDisplayDigit : MonoBehaviour
	{
		[Tooltip("Все возможные цифры ")]
		public List<boDigit> digits = new List<boDigit>();

		void Start()
		{
		}

		/// <summary>
		/// Only the child whose digit equals the value stays visible; a value matching none hides
		/// all of them.
		/// </summary>
		public void UpdateDigit(int digit)
		{
			foreach (var d in digits)
				d.gameObject.SetActive(d.digit == digit);
		}
	}
}
