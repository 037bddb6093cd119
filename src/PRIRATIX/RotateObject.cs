using UnityEngine;

using DG.Tweening;

namespace PRIRATIX {
    /// <summary>
    /// Класс, обеспечивающий вращение объекта
    /// Скорость вращения задается линейной (угол поворота/с)
    /// Вращение объекта возможно тремя способами
    /// 1. Через клик товара с определенным шагом вращения
    /// 2. По драгу с произвольным или выровненным углом вращения
    /// 3. По заданным углам (RotationByCustomAngles)
    /// </summary>
    public class RotateObject : GestureObjectBase {

        #region Поля для вращения при клике
        /// <summary>
        /// Шаг вращения в градусах.
        /// Используется при вращении через клик и при выравнивании после драга.
        /// </summary>
        [Tooltip("Шаг вращения в градусах. Используется при вращении через клик и при выравнивании после драга.")]
        public Vector3 RotationStep = new Vector3(0f, 0f, 15f);

        /// <summary>
        /// Вращение посредством клика
        /// </summary>
        [Tooltip("Вращение посредством клика")]
        public bool RotationByClick = true;

        /// <summary>
        /// Sign of the click step, either 1 or -1; RotateByDirection flips it when a step is cut by
        /// the bounds, so clicks sweep back and forth between the limits.
        /// </summary>
        private int RotationDirection = 1;

        /// <summary>
        /// Скорость вращения (градусов в сек.)
        /// </summary>
        [Tooltip("Скорость вращения (градусов в сек.)")]
        public Vector3 RotationSpeed = new Vector3(0f, 0f, 90f);
        #endregion

        #region Поля для вращения драгом

        /// <summary>
        /// Вращение посредством драга
        /// </summary>
        [Tooltip("Вращение посредством драга")]
        public bool RotationByDrag = true;

        /// <summary>
        /// Выравнивание после драга в соотв. с шагом вращения.
        /// </summary>
        [Tooltip("Выравнивание после драга в соотв. с шагом вращения.")]
        public bool Align = true;


        [Tooltip("Чуствительность при вращении драгом. Позволяет увеличить или уменьшить угол поворота при драге на одно и то же расстояние.")]
        public float DragSensitivity = 1f;        

        /// <summary>
        /// Unit screen direction from the object's screen position to the last drag point; each
        /// drag step measures its angle against it.
        /// </summary>
        private Vector2 start = new Vector2(0f, 0f);
        /// <summary>
        /// start rotated by -90 degrees, for example (1,0) gives (0,-1); the sign of its dot
        /// product with the new direction gives the turn direction.
        /// </summary>
        private Vector2 normal = new Vector2(0f, 0f);
        /// <summary>
        /// Reset on each drag start but not read anywhere in this class.
        /// </summary>
        private float[] Speeds = new float[10];
        #endregion

        #region Поля для вращения через задание углов

        /// <summary>
        /// Инверсия вращения при использовании драга.
        /// </summary>
        [Tooltip("Инверсия вращения при использовании драга.")]
        public bool DragInversion = false;
                        
        /// <summary>
        /// Stored from RotateByDragStart and exposed through IsClickClick; not used by the rotation
        /// math here.
        /// </summary>
        private bool _clickClick = false;
        #endregion

        #region Поля, описывающие границы вращения

        /// <summary>
        /// Ограничение угла вращения
        /// </summary>
        [Tooltip("Ограничение угла вращения")]
        public bool IsRotationBounds = false;

        /// <summary>
        /// Ограничение вращения относительно начального положения (со знаком -), в градусах
        /// </summary>
        [Tooltip("Ограничение вращения относительно начального положения (со знаком -), в градусах")]
        public Vector3 MinRotation = new Vector3(0f, 0f, 0f);

        /// <summary>
        /// Ограничение вращения относительно начального положения (со знаком +), в градусах
        /// </summary>
        [Tooltip("Ограничение вращения относительно начального положения (со знаком +), в градусах")]
        public Vector3 MaxRotation = new Vector3(0f, 0f, 0f);
        #endregion
        
        /// <summary>
        /// Set while a tween runs; RotateByDirection and custom-angle rotation are ignored until
        /// the tween's OnComplete clears it.
        /// </summary>
        protected bool IsRotation = false;        

        /// <summary>
        /// Accumulated Z turn relative to the start pose, used only for the bounds check; it is not
        /// derived from the transform, so rotations applied elsewhere are not counted.
        /// </summary>
        private Vector3 _currentRotation = new Vector3(0f, 0f, 0f);

        /// <summary>
        /// Делегат для общего оповещения о начале поворота
        /// </summary>
        /// <param name="obj"></param>
        public delegate void RotateBeginHandler(RotateObject obj);

        /// <summary>
        /// Делегат для локального оповещения о начале поворота
        /// </summary>
        /// <param name="obj"></param>
        public delegate void RotateBeginHandler2(RotateObject obj);

        /// <summary>
        /// Делегат для общего оповещения об окончании поворота
        /// </summary>
        /// <param name="obj"></param>
        public delegate void RotateEndHandler(RotateObject obj);

        /// <summary>
        /// Делегат для локального оповещения об окончании поворота
        /// </summary>
        /// <param name="obj"></param>
        public delegate void RotateEndHandler2(RotateObject obj);

        /// <summary>
        /// Делегат для общего оповещения о повороте
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="rotateAnglesInGrad">Угол вращения (в градусах) относительно предыдущего положения</param>
        public delegate void RotateHandler(RotateObject obj, Vector3 rotateAnglesInGrad);

        /// <summary>
        /// Делегат для локального оповещения о повороте
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="rotateAnglesInGrad">Угол вращения (в градусах) относительно предыдущего положения</param>
        public delegate void RotateHandler2(RotateObject obj, Vector3 rotateAnglesInGrad);

        /// <summary>
        /// Общее оповещение о начале вращения
        /// </summary>
        public static event RotateBeginHandler OnRotateBeginBroadcast;
        /// <summary>
        /// Локальное оповещение о начале вращения
        /// </summary>
        public event RotateBeginHandler2 OnRotateBegin;

        /// <summary>
        /// Общее оповещение о вращении
        /// </summary>
        public static event RotateHandler OnRotateBroadcast;
        /// <summary>
        /// Локальное оповещение о вращении
        /// </summary>
        public event RotateHandler2 OnRotate;

        /// <summary>
        /// Общее оповещение об окончании вращения
        /// </summary>
        public static event RotateEndHandler OnRotateEndBroadcast;
        /// <summary>
        /// Локальное оповещение об окончании вращения
        /// </summary>
        public event RotateEndHandler2 OnRotateEnd;

        /// <summary>
        /// Функция, которая выполняет вращения объекта через клик
        /// </summary>
        /// <returns>выполнено ли вращение</returns>
        public virtual bool RotateByClick() {
            bool bResult = false;
            if (RotationByClick) {
                RotateByDirection(RotationDirection);
                bResult = true;
            }
            return bResult;
        }

        public bool IsClickClick {
            get {
                return _clickClick;
            }
            set {
                _clickClick = value;
            }
        }

        /// <summary>
        /// Функция, которая начинает обработку вращения объекта через драг
        /// </summary>
        /// <returns>можно ли начать вращение через драг объекта</returns>
        public bool RotateByDragStart(Vector3 pos, bool bClickClick) {
            bool bResult = false;
            if (RotationByDrag) {
                // A camera supplied by hitTester takes precedence over Camera.main; with no camera
                // at all the drag does not start and false is returned.
                Camera camera = Camera.main;
                if (hitTester != null && hitTester.camera != null) {
                    camera = hitTester.camera;
                }
                if (camera != null) {
                    Vector3 sp = camera.WorldToScreenPoint(transform.position);
                    start = pos - sp;
                    start.Normalize();
                    // Per-frame angles are measured from this reference, so it must be set before
                    // the first RotateByDrag call.
                    normal.Set(start.y, -start.x);

                    for (int i = 0; i < 10; i++) {
                        Speeds[i] = 0;
                    }
                    RotateBeginEvent();
                    bResult = true;
                    _clickClick = bClickClick;
                }
            }
            return bResult;
        }

        /// <summary>
        /// Функция, которая выполняет вращения объекта через драг
        /// </summary>
        public void RotateByDrag(Vector3 pos) {
            // Euler angles returned by Unity are in the range 0 to 360, so this check does not
            // stop the drag.
            if (transform.localRotation.eulerAngles.z < 0) {
                return;
            }
            Camera camera = Camera.main;
            if (hitTester != null && hitTester.camera != null) {
                camera = hitTester.camera;
            }
            if (camera != null) {
                Vector3 screenPos = camera.WorldToScreenPoint(transform.position);

                Vector2 delta = pos - screenPos;
                delta.Normalize();

                // Rounding can push the dot product of two unit vectors slightly past ±1, and Acos
                // would then return NaN, so the value is clamped.
                float cosAngle = Vector2.Dot(start, delta);
                if (cosAngle >= 1.0f) {
                    cosAngle = 1.0f;
                } else if (cosAngle < -1.0f) {
                    cosAngle = -1.0f;
                }

                float dot = Vector2.Dot(normal, delta);
                // Acos gives only the magnitude, between 0 and pi; the sign comes from the normal.
                // For example, going from (1,0) to (0,1) gives pi/2 with dot -1, so the shift
                // stays +90 degrees.
                float angularShift = Mathf.Acos(cosAngle);
                if (dot > 0) {
                    angularShift *= -1;
                }
                if (DragInversion) {
                    angularShift *= -1;
                }

                angularShift *= DragSensitivity;

                // Only Z is turned, and the amount is converted from radians to degrees: 0.1 rad ×
                // 180/pi ≈ 5.73 degrees.
                RotateByAngle(new Vector3(0.0f, 0.0f, angularShift * 180.0f / Mathf.PI));

                // The reference advances every frame, so each call turns by the incremental angle
                // only and the total does not grow with distance from the drag start.
                start = delta;
                normal.Set(start.y, -start.x);
            }
        }

        /// <summary>
        /// Функция, которая заканчивает обработку вращения объекта через драг
        /// </summary>
        public void RotateByDragEnd() {
            if (!Align) {
                RotateEndEvent();
            } else {
                DoAlign();
            }
        }

        /// <summary>
        /// Текущее вращение объекта
        /// </summary>
        public Vector3 CurrentRotation {
            get {
                return _currentRotation;
            }
            set {
                _currentRotation = value;
            }
        }

        /// <summary>
        /// Вращение с определенным шагом
        /// </summary>
        /// <param name="rotateDirection">направление вращения</param>
        public void RotateByDirection(int rotateDirection) {
            if (IsRotation == false) {
                IsRotation = true;

                // With the default step (0,0,15) and a direction of -1, the increment is
                // (0,0,-15).
                Vector3 incr = RotationStep * rotateDirection;
                Vector3 checkedIncr = CheckBounds(incr);
                // The step was clipped by a bound, so the next click turns the other way.
                if (checkedIncr != incr) {
                    RotationDirection *= -1;
                }

                _currentRotation.z += checkedIncr.z;

                // The tween duration is the slowest axis's step divided by its speed; the default
                // 15 deg at 90 deg/s gives about 0.167 s. Axes with a speed of zero or less are
                // ignored, and if all are, the duration is 0.
                float mult = Mathf.Max(new float[]
                {
                    RotationSpeed.x > 0f ? Mathf.Abs(RotationStep.x / RotationSpeed.x) : 0f,
                    RotationSpeed.y > 0f ? Mathf.Abs(RotationStep.y / RotationSpeed.y) : 0f,
                    RotationSpeed.z > 0f ? Mathf.Abs(RotationStep.z / RotationSpeed.z) : 0f
                });
                RotateBeginEvent();
                // Rotates in world space to world Euler angles plus the increment; RotateByAngle
                // and DoAlign instead work in local space.
                transform.DORotate(transform.rotation.eulerAngles + checkedIncr, mult, RotateMode.Fast).OnComplete(delegate {
                    IsRotation = false;
                    RotateEndEvent();
                });
                // Raised right after the tween starts, not when it ends, and carries the clipped
                // increment.
                RotateEvent(checkedIncr);
            }
        }

        /// <summary>
        /// Вращение относительно локального координатного пространства
        /// </summary>
        /// <param name="dAngleInGrad">угол в градусах</param>
        public void RotateByAngle(Vector3 dAngleInGrad) {
            // The notification reports the requested angle from before clamping, while the
            // transform and _currentRotation get the clamped one.
            Vector3 dAngle = dAngleInGrad;
            dAngleInGrad = CheckBounds(dAngleInGrad);
            _currentRotation.z += dAngleInGrad.z;
            Vector3 vtmpAngle = transform.localRotation.eulerAngles + dAngleInGrad;

            transform.localRotation = Quaternion.Euler(vtmpAngle);

            RotateEvent(dAngle);
        }

        /// <summary>
        /// Выравнивание положения объекта в соответствии с шагом вращения
        /// </summary>
        public void DoAlign() {
            Vector3 targetRotation = transform.localRotation.eulerAngles;
            if (RotationStep.x != 0f) {
                // Rounds to the nearest multiple of the step; with a step of 15, an angle of 37
                // gives 2.97, which truncates to 2, so the target is 30. Casting to int truncates
                // toward zero, which is correct here because Euler angles are not negative.
                targetRotation.x = ((int)(targetRotation.x / RotationStep.x + 0.5f)) * RotationStep.x;
            }
            if (RotationStep.y != 0f) {
                targetRotation.y = ((int)(targetRotation.y / RotationStep.y + 0.5f)) * RotationStep.y;
            }
            if (RotationStep.z != 0f) {
                targetRotation.z = ((int)(targetRotation.z / RotationStep.z + 0.5f)) * RotationStep.z;
            }
            // The bounds check reads _currentRotation, so it takes the snap too.
            _currentRotation.z += targetRotation.z - transform.localRotation.eulerAngles.z;

            // The duration is one full step's time, whatever the distance still left to snap.
            float mult = Mathf.Max(new float[]
                {
                    RotationSpeed.x > 0f ? Mathf.Abs(RotationStep.x / RotationSpeed.x) : 0f,
                    RotationSpeed.y > 0f ? Mathf.Abs(RotationStep.y / RotationSpeed.y) : 0f,
                    RotationSpeed.z > 0f ? Mathf.Abs(RotationStep.z / RotationSpeed.z) : 0f
                });
            // IsRotation is set so that click rotations are ignored until the snap tween ends; the
            // end event fires only from OnComplete.
            IsRotation = true;
            transform.DOLocalRotate(targetRotation, mult, RotateMode.Fast).OnComplete(delegate {
                IsRotation = false;
                RotateEndEvent();
            });
        }

        /// <summary>
        /// Проверка возможности вращения в соответствии с ограничениями
        /// </summary>
        /// <param name="dAngleInGrad">угол в градусах</param>
        /// <returns></returns>
        private Vector3 CheckBounds(Vector3 dAngleInGrad) {

            // Only Z is bounded. If _currentRotation is already past a limit, the clip would
            // reverse the motion, so it is cut to 0 instead. For example, with Max 30, a current
            // of 25 and +15 requested, 5 is returned.
            if (IsRotationBounds) {
                if (dAngleInGrad.z > 0f) {
                    if (_currentRotation.z + dAngleInGrad.z > MaxRotation.z) {
                        dAngleInGrad.z = MaxRotation.z - _currentRotation.z;
                    }
                    if (dAngleInGrad.z < 0f) {
                        dAngleInGrad.z = 0f;
                    }
                } else if (dAngleInGrad.z < 0f) {
                    if (_currentRotation.z + dAngleInGrad.z < MinRotation.z) {
                        dAngleInGrad.z = MinRotation.z - _currentRotation.z;
                    }
                    if (dAngleInGrad.z > 0f) {
                        dAngleInGrad.z = 0f;
                    }
                }
            }
            return dAngleInGrad;
        }

        /// <summary>
        /// Оповещение о начале поворота объекта
        /// </summary>
        public virtual void RotateBeginEvent() {
            // The static broadcast is raised first and then the per-instance event; the same order
            // is used for every notification.
            if (OnRotateBeginBroadcast != null) {
                OnRotateBeginBroadcast(this);
            }

            if (OnRotateBegin != null) {
                OnRotateBegin(this);
            }
        }

        /// <summary>
        /// Оповещение о повороте
        /// </summary>
        /// <param name="rotateAnglesInGrad">Угол вращения (в градусах) относительно предыдущего положения</param>
        public virtual void RotateEvent(Vector3 rotateAnglesInGrad) {
            if (OnRotateBroadcast != null) {
                OnRotateBroadcast(this, rotateAnglesInGrad);
            }

            if (OnRotate != null) {
                OnRotate(this, rotateAnglesInGrad);
            }
        }

        /// <summary>
        /// Оповещение об окончании поворота объекта
        /// </summary>
        public virtual void RotateEndEvent() {
            if (OnRotateEndBroadcast != null) {
                OnRotateEndBroadcast(this);
            }

            if (OnRotateEnd != null) {
                OnRotateEnd(this);
            }
        }
    }

}
