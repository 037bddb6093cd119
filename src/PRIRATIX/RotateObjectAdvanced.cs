/*
 * Adds a click mode that moves the object through a list of preset local Euler angles instead of
 * fixed steps. Awake places the object at the start angle. Each click through the overridden
 * RotateByClick then moves CurrentCustomAngleIndex back and forth along the list and tweens to
 * that angle. The IsRotation flag inherited from RotateObject is the same one the base click and
 * align code set, so clicks during their tweens are ignored here too.
 */
using UnityEngine;
using System.Collections.Generic;

using DG.Tweening;

namespace PRIRATIX {
    /// <summary>
    /// Класс c дополнительными методами вращения, обеспечивающий вращение объекта
    /// </summary>
    public class RotateObjectAdvanced : RotateObject {

        /// <summary>
        /// Вращение на определеные углы
        /// (задается набор углов, между ними поворачивается итем).
        /// </summary>
        [Tooltip("Вращение на определеные углы (задается набор углов, между ними поворачивается итем).")]
        public bool RotationByCustomAngles;

        /// <summary>
        /// Набор углов, между которыми поворачивается итем
        /// </summary>
        [Tooltip("Набор углов, между которыми поворачивается итем.")]
        public List<Vector3> CustomAngles = new List<Vector3>();

        /// <summary>
        /// Индекс начального угла поворота в списке
        /// </summary>
        [Tooltip("Индекс начального угла поворота в списке.")]
        public int StartCustomAngleIndex;

        /// <summary>
        /// Index in CustomAngles of the angle last applied or tweened to; stays 0 if Awake did not
        /// set it.
        /// </summary>
        protected int CurrentCustomAngleIndex;

        /// <summary>
        /// True walks toward the last entry and false toward the first; it flips at either end.
        /// </summary>
        protected bool IsGrowingIndex = true;


        protected void Awake() {
            base.Awake();
            if (RotationByCustomAngles) {
                // An empty list only logs an error; the object keeps its scene rotation.
                if (CustomAngles == null || CustomAngles.Count <= 0) {
                    Debug.LogError("RotateObjectAdvanced: CustomAngles not customized!");
                } else {
                    int i = StartCustomAngleIndex;
                    if (i < 0 || i >= CustomAngles.Count) {
                        Debug.LogError("RotateObjectAdvanced: invalid StartCustomAngleIndex!");
                        // An out-of-range start index falls back to the first entry, e.g.
                        // StartCustomAngleIndex 5 with 3 angles starts at index 0.
                        i = 0;
                    }
                    transform.localRotation = Quaternion.Euler(CustomAngles[i]);
                    CurrentCustomAngleIndex = i;
                }
            }
        }

        /// <summary>
        /// Функция, которая выполняет вращения объекта через клик
        /// </summary>
        /// <returns>выполнено ли вращение</returns>
        public override bool RotateByClick() {
            bool bResult = false;
            // In this mode the result is true even when nothing moves because a tween is running
            // or the list is too short.
            if (RotationByCustomAngles) {
                RotateByCustomAngles();
                bResult = true;
            } else {
                bResult = base.RotateByClick();
            }
            return bResult;
        }

        private void RotateByCustomAngles() {
            if (IsRotation == false) {
                // At least two angles are needed because the turnaround steps jump to Count - 2
                // and to 1.
                if (CustomAngles == null || CustomAngles.Count < 2) {
                    Debug.LogError("RotateObjectAdvanced: CustomAngles not customized!");
                } else {
                    // Ping-pong walk: with three angles and index 0, clicks target 1, 2, 1, 0, 1,
                    // 2, so no angle repeats at the ends.
                    if (IsGrowingIndex) {
                        if (CurrentCustomAngleIndex < CustomAngles.Count - 1) {
                            CurrentCustomAngleIndex++;
                        } else {
                            IsGrowingIndex = false;
                            CurrentCustomAngleIndex = CustomAngles.Count - 2;
                        }
                    } else {
                        if (CurrentCustomAngleIndex > 0) {
                            CurrentCustomAngleIndex--;
                        } else {
                            IsGrowingIndex = true;
                            CurrentCustomAngleIndex = 1;
                        }
                    }

                    IsRotation = true;

                    // Duration is the largest step/speed ratio over axes with positive speed, e.g.
                    // step z 15 at speed z 90 gives about 0.17 s, however far apart the target
                    // angles lie.
                    float mult = Mathf.Max(new float[]
                    {
                        RotationSpeed.x > 0f ? Mathf.Abs(RotationStep.x / RotationSpeed.x) : 0f,
                        RotationSpeed.y > 0f ? Mathf.Abs(RotationStep.y / RotationSpeed.y) : 0f,
                        RotationSpeed.z > 0f ? Mathf.Abs(RotationStep.z / RotationSpeed.z) : 0f
                    });
                    // Unlike RotateByDirection, no RotateEvent is raised and CurrentRotation is
                    // left unchanged; only begin and end are announced.
                    RotateBeginEvent();
                    // The custom angles are reached in local space through DOLocalRotate, the same
                    // space in which Awake applied them as localRotation.
                    transform.DOLocalRotate(CustomAngles[CurrentCustomAngleIndex], mult, RotateMode.Fast).OnComplete(delegate {
                        IsRotation = false;
                        RotateEndEvent();
                    });
                }
            }
        }
    }
}
