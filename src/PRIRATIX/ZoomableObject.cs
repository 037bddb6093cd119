using UnityEngine;

namespace PRIRATIX {
    /// <summary>
    /// Класс, обеспечивающий масштабирование объекта через pinch
    /// </summary>
    public class ZoomableObject : GestureObjectBase {
        /// <summary>
        /// Скорость изменения масштаба при pinch
        /// </summary>
        public float ZoomSpeed = 0.01f;
        /// <summary>
        /// Минимальный масштаб объекта
        /// </summary>
        public Vector3 MinZoom = new Vector3(1f, 1f, 1f);
        /// <summary>
        /// Максимальный масштаб объкта
        /// </summary>
        public Vector3 MaxZoom = new Vector3(3f, 3f, 3f);

        /// <summary>
        /// Делегат для оповещения об изменении масштаба объекта
        /// </summary>
        /// <param name="obj">масштабируемый объект</param>
        /// <param name="zoomPosition">позиция, по отношению к которой выполняется масштабирование объекта</param>
        public delegate void ZoomHandler(ZoomableObject obj, Vector2 zoomPosition);

        /// <summary>
        /// Общее оповещение об изменении масштаба объекта
        /// </summary>
        public static event ZoomHandler OnZoomBroadcast;

        /// <summary>
        /// The same signature as ZoomHandler, used for the per-instance event.
        /// </summary>
        public delegate void ZoomHandler2(ZoomableObject obj, Vector2 zoomPosition);

        /// <summary>
        /// Локальное оповещение об изменении масштаба объекта
        /// </summary>
        public event ZoomHandler2 OnZoom;

        /// <summary>
        /// Функция, которая задает масштаб объекта
        /// </summary>
        /// <param name="newZoom">масштаб объекта</param>
        /// <param name="zoomPosition">позиция, по отношению к которой выполняется масштабирование объекта</param>
        public void SetZoom(Vector3 newZoom, Vector2 zoomPosition) {
            // Every new scale goes through the per-axis clamp, so ZoomIn and ZoomOut cannot leave
            // the MinZoom to MaxZoom range.
            newZoom = CheckScaleBounds(newZoom);
            transform.localScale = newZoom;

            if (OnZoomBroadcast != null) {
                OnZoomBroadcast(this, zoomPosition);
            }

            if (OnZoom != null) {
                OnZoom(this, zoomPosition);
            }
        }

        /// <summary>
        /// Виртуальная функция, которая подготавливает объект к масштабированию
        /// </summary>
        /// <param name="startPosition">первоначалная позиция</param>
        /// <param name="position">текущая позиция</param>
        /// <returns>готов ли объект к масштабированию</returns>
        public virtual bool ZoomStart(Vector2 startPosition, Vector2 position) {
            // The base version always accepts the zoom; subclasses can override it to refuse.
            return true;
        }

        /// <summary>
        /// Функция, которая масштабирует объект
        /// </summary>
        /// <param name="deltaPinch">изменение масштаба объекта во время pinch</param>
        /// <param name="startPosition">первоначалная позиция объекта</param>
        /// <param name="position">текущая позиция объекта</param>
        public void ZoomIn(float deltaPinch, Vector2 startPosition, Vector2 position) {
            // The change is the same on all three axes. With ZoomSpeed 0.01 and a deltaPinch of
            // 20, the scale drops by 0.2, for example from 1.5 to 1.3.
            float deltaZoom = ZoomSpeed * deltaPinch;

            Vector3 scale = transform.localScale;
            Vector3 newZoom = new Vector3(scale.x - deltaZoom, scale.y - deltaZoom, scale.z - deltaZoom);
            SetZoom(newZoom, startPosition);
        }

        /// <summary>
        /// Функция, которая масштабирует объект в противоположную сторону
        /// </summary>
        /// <param name="deltaPinch">изменение масштаба объекта во время pinch</param>
        /// <param name="startPosition">первоначалная позиция объекта</param>
        /// <param name="position">текущая позиция объекта</param>
        public void ZoomOut(float deltaPinch, Vector2 startPosition, Vector2 position) {
            float deltaZoom = ZoomSpeed * deltaPinch;

            Vector3 scale = transform.localScale;
            Vector3 newZoom = new Vector3(scale.x + deltaZoom, scale.y + deltaZoom, scale.z + deltaZoom);
            SetZoom(newZoom, startPosition);
        }

        /// <summary>
        /// Виртуальная функция, которая больше не обрабатывает масштабирование объекта
        /// </summary>
        /// <param name="startPosition">первоначалная позиция объекта</param>
        /// <param name="position">текущая позиция объекта</param>
        public virtual void ZoomEnd(Vector2 startPosition, Vector2 position) {

        }

        /// <summary>
        /// Проверка выхода масштаба объекта за границы
        /// </summary>
        /// <param name="scale">масштаб объекта</param>
        /// <returns>проверенный масштаб объекта</returns>
        private Vector3 CheckScaleBounds(Vector3 scale) {
            // The lower bounds are applied first and then the upper ones, so if a Min is greater
            // than its Max the result on that axis is the Max.
            if (scale.x < MinZoom.x) {
                scale.x = MinZoom.x;
            }

            if (scale.y < MinZoom.y) {
                scale.y = MinZoom.y;
            }

            if (scale.z < MinZoom.z) {
                scale.z = MinZoom.z;
            }

            if (scale.x > MaxZoom.x) {
                scale.x = MaxZoom.x;
            }

            if (scale.y > MaxZoom.y) {
                scale.y = MaxZoom.y;
            }

            if (scale.z > MaxZoom.z) {
                scale.z = MaxZoom.z;
            }

            return scale;
        }
    }
}
