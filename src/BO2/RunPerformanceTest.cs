/*
 * Loads the performance-test scene as a panel when the component starts and unloads it when the
 * component is destroyed, so the scene's lifetime follows this object's.
 */
using UnityEngine;
using PRIRATIX;

namespace BO2
{
    public class RunPerformanceTest : MonoBehaviour
    {
        [Tooltip("Имя сцены для определения производительности системы.")]
        public string PerformanceTestSceneName = "PerformanceTest";

        // Use this for initialization
        private void Start()
        {
            SceneManager.Instance.LoadPanel(PerformanceTestSceneName);
        }

        private void OnDestroy()
        {
            SceneManager.Instance.UnloadScene(PerformanceTestSceneName, true);
        }
    }
}
