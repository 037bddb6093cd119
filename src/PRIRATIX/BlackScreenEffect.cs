/*
 * Dims the camera by driving the _Brightness of the required CameraFilterPack_Colors_Brightness
 * filter, starting a fade-in whenever this component is enabled. Each change to the filter's
 * _Brightness is also copied into the static ChangeBrightness so the two stay equal.
 * EnableBlackScreen starts a coroutine only when the filter's enabled state differs from the
 * request. The fade-in lowers brightness from 1 to Brightness; the fade-out raises it back to 1
 * and then disables the filter.
 */
using UnityEngine;
using System.Collections;

namespace PRIRATIX
{
	/// <summary>
	/// Эффект затемнения экрана для камеры. Активирует и деактивирует плавно.
	/// </summary>
	[RequireComponent( typeof( CameraFilterPack_Colors_Brightness ) )]
	public class BlackScreenEffect : MonoBehaviour
	{
		/// <summary>
		/// Фильтр яркости для камеры
		/// </summary>
		private CameraFilterPack_Colors_Brightness brightnessFilter;

		[Tooltip("Значение яркости для эффекта.")]
		public float Brightness = 0.7f;

		private void OnEnable()
		{
			brightnessFilter = GetComponent<CameraFilterPack_Colors_Brightness>();
			EnableBlackScreen( true );
		}

		private void OnDisable()
		{
			brightnessFilter = GetComponent<CameraFilterPack_Colors_Brightness>();

			// Sets the filter straight to the target Brightness rather than back to 1.
			brightnessFilter._Brightness = Brightness;
			CameraFilterPack_Colors_Brightness.ChangeBrightness = brightnessFilter._Brightness;
		}

		private void Start()
		{
		}

		/// <summary>
		/// Запускает или отключает затемнение.
		/// </summary>
		/// <param name="enable">If set to <c>true</c> enable.</param>
		private void EnableBlackScreen(bool enable)
		{
			// OnDisable never turns the filter off, so after the first fade a later OnEnable finds
			// it already enabled and no fade runs.
			if ( brightnessFilter && brightnessFilter.enabled != enable )
			{
				if ( enable )
				{
					StartCoroutine( BlackScreenFadein( brightnessFilter ) );
				}
				else
				{
					StartCoroutine( BlackScreenFadeout( brightnessFilter ) );
				}
			}
		}

		/// <summary>
		/// Плавное затемнение экрана
		/// </summary>
		private IEnumerator BlackScreenFadein(CameraFilterPack_Colors_Brightness brightnessFilter)
		{
			brightnessFilter.enabled = true;
			brightnessFilter._Brightness = 1f;
			CameraFilterPack_Colors_Brightness.ChangeBrightness = brightnessFilter._Brightness;
			brightnessFilter.enabled = true;

			while ( true )
			{
				if ( brightnessFilter == null )
				{
					break;
				}

				float dt = RealTime.deltaTime;

				// Falls by 1 per second of RealTime; with Brightness 0.7 the fade from 1 takes
				// about 0.3 seconds, and the last step is clamped to the target.
				brightnessFilter._Brightness -= 1f * dt;
				CameraFilterPack_Colors_Brightness.ChangeBrightness = brightnessFilter._Brightness;

				if ( brightnessFilter._Brightness <= Brightness )
				{
					brightnessFilter._Brightness = Brightness;
					CameraFilterPack_Colors_Brightness.ChangeBrightness = brightnessFilter._Brightness;
					break;
				}

				yield return null;
			}
		}

		private IEnumerator BlackScreenFadeout(CameraFilterPack_Colors_Brightness brightnessFilter)
		{
			// Waits one frame before the first step.
			yield return null;

			while ( true )
			{
				if ( brightnessFilter == null )
				{
					break;
				}

				// Unlike the fade-in, this uses scaled Time.deltaTime; from 0.7 it takes about 0.3
				// seconds of game time to reach 1.
				float dt = Time.deltaTime;

				brightnessFilter._Brightness += 1f * dt;
				CameraFilterPack_Colors_Brightness.ChangeBrightness = brightnessFilter._Brightness;

				if ( brightnessFilter._Brightness >= 1f )
				{
					brightnessFilter._Brightness = 1f;
					CameraFilterPack_Colors_Brightness.ChangeBrightness = brightnessFilter._Brightness;
					break;
				}

				yield return null;
			}

			brightnessFilter.enabled = false;
		}
	}
}
