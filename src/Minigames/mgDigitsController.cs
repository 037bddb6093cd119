/*
 * Runs a balance puzzle: each switch in ForDigSwitches adds its Value to the left or right total
 * by its state, both totals are shown as tens and units digits and as a needle angle, and the game
 * is won when they are equal. Start and each switch event run the same recalculate, redraw and
 * next-frame win check sequence.
 */
using UnityEngine;
using System.Collections.Generic;
using PRIRATIX;

namespace Minigames
{
	public class mgDigitsController : SwitchController
	{
		public int m_voltage_left = 0;
		public int m_voltage_right = 0;

		public GameObject ArrowRotate;

		bool IsInitialized;

		public Switch Digit_R_1;
		public Switch Digit_R_2;

		public Switch Digit_G_1;
		public Switch Digit_G_2;

		public List<Switch> ForDigSwitches;


		/// <summary>
		/// Both state events of every switch feed the same handler, so either kind of change
		/// triggers a full recalculation.
		/// </summary>
		void OnEnable()
		{
			foreach (var item in Switches)
			{
				item.OnSwitchStateChanged += sw_OnSwitchStateChanged;
				item.OnSwitchRightState += sw_OnSwitchStateChanged;
			}

			base.OnEnable();
		}

		void OnDisable()
		{
			foreach (var item in Switches)
			{
				item.OnSwitchStateChanged -= sw_OnSwitchStateChanged;
				item.OnSwitchRightState -= sw_OnSwitchStateChanged;
			}

			base.OnDisable();
		}

		new protected void Start()
		{
			base.Start();

			RecalculateVoltage();
			DigitsVisual();
			ArrowVisual();

			IsInitialized = true;

			StartCoroutine(DeleyedCheckForWin());
		}

		void sw_OnSwitchStateChanged(Switch _switch)
		{
			RecalculateVoltage();
			DigitsVisual();
			ArrowVisual();

			StartCoroutine(DeleyedCheckForWin());
		}

	
		/// <summary>
		/// State 0 adds a value to the right total, any other state to the left; values 5, 3, 2 in
		/// states 0, 1, 1 give right 5 and left 5.
		/// </summary>
		void RecalculateVoltage()
		{
			m_voltage_left = 0;
			m_voltage_right = 0;

			foreach (var _switch in ForDigSwitches)
			{
				int val = _switch.Value;
				if (_switch.CurrentState == 0)
				{
					m_voltage_right += val;
				}
				else
				{
					m_voltage_left += val;
				}
			}
		}

		System.Collections.IEnumerator DeleyedCheckForWin()
		{
			yield return null;
			CheckWinState();
		}

		void DigitsVisual()
		{
			int Digit_L_1_ = m_voltage_left / 10; 	//  l1, l0: напряжение левого плеча, volts
			int Digit_L_2_ = m_voltage_left % 10;
			int Digit_R_1_ = m_voltage_right / 10;	//  r1, r0: напряжение правого плеча, volts
			int Digit_R_2_ = m_voltage_right % 10;

			Digit_R_1.SetState(Digit_L_1_, true);
			Digit_R_2.SetState(Digit_L_2_, true);

			Digit_G_1.SetState(Digit_R_1_, true);
			Digit_G_2.SetState(Digit_R_2_, true);
		}

		void ArrowVisual()
		{
			int SumValue = m_voltage_left + m_voltage_right;
			int RotationValue = m_voltage_left - m_voltage_right;
			// Integer angle scaled so an all-left total is 90 degrees and all-right is -90; left
			// 30, right 10 gives 90*20/40 = 45.
			int ArrowValue = (90 * RotationValue)/SumValue;

			ArrowRotate.transform.rotation = Quaternion.Euler(0, 0, ArrowValue);
		}


		override protected void CheckWinState()
		{
			if (!IsActive())
				return;
			SetWinState((IsInitialized) && (m_voltage_left == m_voltage_right));
		}
	}
}
