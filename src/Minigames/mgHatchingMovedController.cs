using UnityEngine;

namespace Minigames
{
	public class mgHatchingMovedController : mgHatchingController
	{
		/// <summary>
		/// Максимальное смещение инструмента для допустимого дорисования участка
		/// </summary>
		public float MaxHatchingToolStep = 5f;
		/// <summary>
		/// Обработка объекта внутри поверхности покрытия
		/// </summary>
		protected override void DoHatchingWork(int x, int y, bool _isNotEnter)
		{
			// Between frames spent over the cover, long jumps are split into steps no longer than
			// MaxHatchingToolStep so the scratch leaves no gaps. Example: a jump of 12 with step 5
			// gives 3 stamps 4 apart, starting at the last position.
			if (_isNotEnter) {
				Vector2 lastPos = new Vector2(mLastX, mLastY);
				Vector2 move = new Vector2(x - mLastX, y - mLastY);
				Vector2 lerp;
				// если шаг перемещения слишком велик - подготавливаем временные точки             
				float hypot = move.magnitude;
				if (hypot > MaxHatchingToolStep) {
					int doubles = (int)Mathf.Ceil(hypot / MaxHatchingToolStep); 
					move /= doubles;
					for (int dubid = 0; dubid < doubles; ++dubid) {
						lerp = lastPos + move*dubid;
						DoHatching((int)lerp.x, (int)lerp.y); 
					}
				} else {
					DoHatching(x, y); 
				}
			} else {
				DoHatching(x, y); 
			}


			mLastX = x;
			mLastY = y;
			// One Apply per event uploads all SetPixel changes made along the path.
			mUsingTexture.Apply();
		}
	}
}
