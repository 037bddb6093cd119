using UnityEngine;
using PRIRATIX;

namespace Minigames
{
	/// <summary>
	/// Scratch minigame: dragging the tool lowers the alpha of a copy of the cover texture, and the
	/// game is won when the cleared share reaches ProgressToWin percent.
	/// </summary>
	public abstract class mgHatchingController : MinigameController
	{
		/// <summary>
		/// Игровой объект, на котором нарисована текстура покрытия
		/// </summary>
		public GameObject CoverObject;
		/// <summary>
		/// Файл текстуры покрытия
		/// </summary>
		public Texture2D CoverTexture;
		/// <summary>
		/// Объект, с помощью которого перемещается инструмент и удаляется покрытие
		/// </summary>
		public GameObject HatchingToolDragableObject;
		/// <summary>
		/// Объект, за который перемещается инструмент и удаляется покрытие
		/// </summary>
		public Transform HatchingToolTransform;
		/// <summary>
		/// Файл текстуры инструмента удаления покрытия
		/// </summary>
		public Texture2D HatchingToolTexture;
		/// <summary>
		/// Скрывающий слой инструмента обхождения покрытия
		/// </summary>
		public float HatchingToolAlpha = 1f;
		/// <summary>
		/// На сколько % должно быть скрыто покрытие для успешного прохождения
		/// </summary>
		public int ProgressToWin = 60;
		/// <summary>
		/// Ссылка на текст интерфейса для дисплея числового прогресса
		/// </summary>
		public UILabel ProgressText;
		/// <summary>
		/// Ссылка на оболочку покрывающей поверхности
		/// </summary>
		PolygonCollider2D CoverCollider;
		/// <summary>
		/// Курсор был над покрытием в предыдущем кадре
		/// </summary>
		protected bool mIsEnter;
		/// <summary>
		/// Текстура покрытия
		/// </summary>
		protected Texture2D mUsingTexture;
		/// <summary>
		/// Количество скрытых пикселей покрытия
		/// </summary>
		int mShowedPixelsNum;
		/// <summary>
		/// Была ли миниигра активирована
		/// </summary>
		protected bool mIsActive;
		/// <summary>
		/// Значения скрывающего слоя инструмента
		/// </summary>
		float[] mHatchingAlpha;
		/// <summary>
		/// Ширина инструмента удаления покрытия
		/// </summary>
		int mHatchingWidth;
		/// <summary>
		/// Высота инструмента удаления покрытия
		/// </summary>
		int mHatchingHeight;
		/// <summary>
		/// Последнее значение прогресса %
		/// </summary>
		int mLastProgress;
		/// <summary>
		/// Параметр пересчета числа скрытых пикселей в %
		/// </summary>
		float mProgressToWinParam;
		/// <summary>
		/// Последняя координата X инструмента удаления покрытия
		/// </summary>
		protected int mLastX;
		/// <summary>
		/// Последняя координата Y инструмента удаления покрытия
		/// </summary>
		protected int mLastY;
		/// <summary>
		/// Активировать миниигру
		/// </summary>
		public override void SetMinigameActive(bool bActive)
		{
			// Only a change of state does any work; a repeated call would subscribe
			// DragMoveHandler again. Deactivating only unsubscribes it.
			if (mIsActive == bActive) return;

			base.SetMinigameActive(bActive);
			if (!bActive)
			{
				HatchingToolDragableObject.GetComponent<DragableObject>().OnDragMove -= DragMoveHandler;
				mIsActive = false;
				return;
			}

			if (ProgressToWin > 100)
				ProgressToWin = 100;
			else if (ProgressToWin < 0)
				ProgressToWin = 0;
			mLastProgress = 0;
			if (ProgressText != null) ProgressText.text = mLastProgress.ToString() + "%";

			mHatchingWidth = HatchingToolTexture.width;
			mHatchingHeight = HatchingToolTexture.height;
			// The alpha array has the same size as the tool texture and its pixel order, with rows
			// from the bottom.
			mHatchingAlpha = new float[mHatchingWidth * mHatchingHeight];// Это инструмент! У него может быть любой размер, не только равный текстуре покрытия!

			// The HatchingToolAlpha scale is applied only strictly between 0 and 1; otherwise the
			// texture alpha is used as it is.
			if (HatchingToolAlpha > 0 && HatchingToolAlpha < 1) {
				int i = 0;
				foreach (var col in HatchingToolTexture.GetPixels()) {
					mHatchingAlpha[i] = col.a * HatchingToolAlpha;
					++i;
				}
			} else {
				int i = 0;
				foreach (var col in HatchingToolTexture.GetPixels()) {
					mHatchingAlpha[i] = col.a;
					++i;
				}
			}
			SetupUsingTexture();
			// Turns the cleared pixel count straight into a percentage of ProgressToWin. Example:
			// 100x100 texture, ProgressToWin 50: param = 10000/(50*10000) = 0.02, so 5000 cleared
			// pixels give 100. ProgressToWin 0 divides by zero.
			mProgressToWinParam = 10000f / ((float)ProgressToWin * (mUsingTexture.width * mUsingTexture.height));
			mIsEnter = false;
			CoverCollider = CoverObject.GetComponent<PolygonCollider2D>();
			DragableObject drag = HatchingToolDragableObject.GetComponent<DragableObject>();
			drag.OnDragMove += DragMoveHandler;
			mIsActive = true;
		}
		/// <summary>
		/// Проверка победного состояния
		/// </summary>
		protected override void CheckWinState()
		{
			if (!IsActive()) return;
			SetWinState(mLastProgress >= 100);
		}
		/// <summary>
		/// Создание итоговой текстуры миниигры
		/// </summary>
		void SetupUsingTexture()
		{
			//создаем меш для полнокадрового нанесения текстуры
			Mesh cover_mesh = CoverObject.GetComponent<MeshFilter>().sharedMesh;
			Vector2[] uvs = new Vector2[4];
			uvs[0] = new Vector2(0, 0);
			uvs[1] = new Vector2(1, 0);
			uvs[2] = new Vector2(0, 1);
			uvs[3] = new Vector2(1, 1);

			cover_mesh.uv = uvs;
			cover_mesh.RecalculateBounds();


			Renderer renderer = CoverObject.GetComponent<Renderer>();
			if (renderer == null) {
				mUsingTexture = new Texture2D(1, 1);
				return;
			}

			// A writable copy is used so the source asset is never changed.
			mUsingTexture = new Texture2D(CoverTexture.width, CoverTexture.height, TextureFormat.ARGB32, false);

			mUsingTexture.SetPixels(CoverTexture.GetPixels());
			mUsingTexture.Apply();

			renderer.material.mainTexture = mUsingTexture;
		}
		/// <summary>
		/// Получение события перемещения инструмента
		/// </summary>
		void DragMoveHandler(DragableObject obj)
		{
			Vector2 hatchingPos = new Vector2(HatchingToolTransform.position.x, HatchingToolTransform.position.y);
			if (!CoverCollider.OverlapPoint(hatchingPos)) {
				mIsEnter = false;
				return;
			}

			tk2dSprite sprite = CoverObject.GetComponent<tk2dSprite>(); 
			var bounds = sprite.GetBounds();
			//перевод глобальных координат относительно координат объекта в текущие координаты
			hatchingPos.x -= CoverObject.transform.position.x;
			hatchingPos.y -= CoverObject.transform.position.y;
			hatchingPos.x /= (bounds.size.x / mUsingTexture.width);
			hatchingPos.y /= (bounds.size.y / mUsingTexture.height);

			DoHatchingWork((int)hatchingPos.x, (int)hatchingPos.y, mIsEnter);
			CheckProgress();
			mIsEnter = true;
		}
		/// <summary>
		/// Будет переопределена в наследниках
		/// </summary>
		protected abstract void DoHatchingWork(int x, int y, bool _isNotEnter);
		/// <summary>
		/// Проверка числа % от числа скрытых пикселей
		/// </summary>
		void CheckProgress()
		{
			// Truncated toward zero, so the label and win check move only in whole steps.
			int progres = (int)(mProgressToWinParam * mShowedPixelsNum);
			if (progres != mLastProgress) {
				mLastProgress = progres;
				CheckWinState();
				if (ProgressText != null) ProgressText.text = mLastProgress.ToString() + "%";
			}
		}
		/// <summary>
		/// Скрыть текущую точку инструментом
		/// </summary>
		protected void DoHatching(int x, int y, float _hatchingForce = 1f)
		{
			int alpid;
			Color col;
			int texx;
			int texy;
			// здесь y*mHatchingWidth - это позиция строки, занятой в массиве mHatchingAlpha
			for (int YofHatchingTex = 0; YofHatchingTex < mHatchingHeight; ++YofHatchingTex) {
				texy = YofHatchingTex + y;
				alpid = YofHatchingTex * mHatchingWidth;
				for (int XofHatchingTex = 0; XofHatchingTex < mHatchingWidth; ++XofHatchingTex) {
					if (mHatchingAlpha[(alpid + XofHatchingTex)] <= 0) continue; 
					texx = XofHatchingTex + x;

					col = mUsingTexture.GetPixel(texx, texy);
					if (col.a <= 0) continue;

					col.a -= mHatchingAlpha[(alpid + XofHatchingTex)]*_hatchingForce;
					if (col.a <= 0) {
						col.a = 0;
						mShowedPixelsNum++;
					}
					mUsingTexture.SetPixel(texx, texy, col);
				}
			}
		}
	}
}
