using UnityEngine;
using System.Collections;
using UnityStandardAssets.ImageEffects;

namespace PRIRATIX
{
	/// <summary>
	/// Эффект блюра (размытия ) для камеры. Активирует и деактивиравет плавно. Шейдеры 
	/// располагаются в UnityStandardAssets.ImageEffects
	/// </summary>
	[RequireComponent( typeof( BlurOptimized ) )]
	public class BlurEffect : MonoBehaviour
	{
		/// <summary>
		/// Блюр фильтр для камеры
		/// </summary>
		private BlurOptimized blurFilter;

		/// <summary>
		/// Final blur size of the fade-in; it grows at 4 per second, so the default 2 is reached in
		/// about 0.5 s.
		/// </summary>
		[Tooltip("Размер блюра для эффекта.")]
		public float BlurSize = 2f;

		private void OnEnable()
		{
			blurFilter = GetComponent<BlurOptimized>();
			// Does nothing if the blur filter is already enabled when this component turns on.
			EnableBlur( true );
		}

		private void OnDisable()
		{
			blurFilter = GetComponent<BlurOptimized>();
			// Sets the final size at once in case a fade was interrupted by disabling.
			blurFilter.blurSize = BlurSize;
		}

		private void Start()
		{
		}

		/// <summary>
		/// Запускает или отключает блюр.
		/// </summary>
		/// <param name="enable">If set to <c>true</c> enable.</param>
		public void EnableBlur(bool enable)
		{
			if ( blurFilter && blurFilter.enabled != enable )
			{
				if ( enable )
				{
					StartCoroutine( BlurFadein( blurFilter ) );
				}
				else
				{
					StartCoroutine( BlurFadeout( blurFilter ) );
				}
			}
		}

		/// <summary>
		/// Плавное появление блюра
		/// </summary>
		private IEnumerator BlurFadein(BlurOptimized blurFilter)
		{
			blurFilter.blurSize = 0f;
			blurFilter.enabled = true;

			while ( true )
			{
				if ( blurFilter == null )
				{
					break;
				}

				// Real time keeps the blur growing during a pause.
				float dt = RealTime.deltaTime;

				blurFilter.blurSize += 4f * dt;

				// Clamps to BlurSize so the last frame does not overshoot.
				if ( blurFilter.blurSize >= BlurSize )
				{
					blurFilter.blurSize = BlurSize;
					break;
				}

				yield return null;
			}
		}

		/// <summary>
		/// Плавное исчезновение.
		/// </summary>
		/// <param name="blurFilter">Blur filter.</param>
		private IEnumerator BlurFadeout(BlurOptimized blurFilter)
		{
			yield return null;

			while ( true )
			{
				if ( blurFilter == null )
				{
					break;
				}

				// Scaled time: with timeScale 0 the blur never shrinks and stays enabled.
				float dt = Time.deltaTime;

				blurFilter.blurSize -= 4f * dt;

				if ( blurFilter.blurSize <= 0f )
				{
					blurFilter.blurSize = 0f;
					break;
				}

				yield return null;
			}

			blurFilter.enabled = false;
		}
	}
}
