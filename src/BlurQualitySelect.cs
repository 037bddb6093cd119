/*
 * Picks a blur camera prefab by the current quality level and instantiates it one frame after
 * start. If any listed shader is unsupported, it falls back to the first prefab. A prefab
 * containing a FadeSimple is kept alive across scene loads, and its fade is turned off when this
 * object is destroyed or when its scene starts unloading. Any other prefab is parented under this
 * object.
 */
using System.Collections;
using PRIRATIX;
using UnityEngine;
using System.Collections.Generic;

public class BlurQualitySelect : MonoBehaviour
{
    /// <summary>
    /// Depth assigned to the instantiated camera, if the prefab root has a Camera.
    /// </summary>
    public float CameraDepht;

    /// <summary>
    /// Fade found in the instantiated prefab; it stays null when the prefab has none.
    /// </summary>
    private FadeSimple mSimpleFade;
    [Tooltip ("Список префабов камеры для блюра на каждый уровень качества (в том же порядке, что и уровни качества).")]
    public List<Transform> BlurCameraPrefabs = new List<Transform>();
    public Shader[] blurShaders;

    void Awake()
    {
        // Paired with the unsubscribe in OnDestroy so the static event never calls into a
        // destroyed object.
        SceneManager.OnSceneStartUnload += OnSceneStartUnload;
    }

    void OnDestroy()
    {
        SceneManager.OnSceneStartUnload -= OnSceneStartUnload;

        if (mSimpleFade != null)
        {
            mSimpleFade.SetFade(false);
        }
    }

    IEnumerator Start()
    {
        // Waits one frame before reading the quality level and building the camera.
        yield return null;

        int quality = QualitySettings.GetQualityLevel();
        // The quality level indexes BlurCameraPrefabs directly, so it must lie in 0..Count-1;
        // otherwise an error is logged and no camera is made.
        if (quality < 0)
        {
            Debug.LogError("BlurQualitySelect:: QualityLevel < 0!");
        }
        else if (quality >= BlurCameraPrefabs.Count)
        {
            Debug.LogError("BlurQualitySelect:: quality >= BlurCameraPrefabs.Count!");
        }
        else
        {
            if (blurShaders != null)
            {
                foreach (var shader in blurShaders)
                {
                    if (shader != null && !shader.isSupported)
                    {
                        // A single unsupported shader is enough to force index 0, whatever quality
                        // was chosen.
                        quality = 0;
                    }
                }
            }
        
            var blurCamera = GameObject.Instantiate(BlurCameraPrefabs[quality]);
            if (blurCamera)
            {
                var isFade = blurCamera.GetComponentInChildren<FadeSimple>();
                if (isFade == null)
                {
                    // With no fade, the camera is parented here, with its world position kept, and
                    // goes away with this object.
                    blurCamera.SetParent(this.transform, true);
                }
                else
                {
                    // A fade-bearing camera is left unparented and survives scene loads; only its
                    // fade is switched off later.
                    GameObject.DontDestroyOnLoad(blurCamera);

                    mSimpleFade = isFade;
                    isFade.SetGUIDraw(false);
                }
            
                Camera cam = blurCamera.GetComponent<Camera>();
                if (cam)
                {
                    cam.depth = CameraDepht;
                }
            }
        }
    }

    void OnSceneStartUnload(RootObject root)
    {
        // Reacts only when the unloading scene is the one this object belongs to.
        if (SceneManager.GetSceneRoot(transform) == root)
        {
            if (mSimpleFade != null)
            {
                mSimpleFade.SetFade(false);
            }
        }
    }
}
