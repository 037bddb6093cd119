// Stand-in for 2D Toolkit's tk2dCamera (Unity plug-in, not in the repo): keeps the native resolution and
// the viewport rect the game sets; the screen mapping is the engine Camera's on the same object.
using UnityEngine;

[System.Serializable]
public class tk2dCameraSettings
{
    public Rect rect = new Rect(0f, 0f, 1f, 1f);
}

public class tk2dCamera : MonoBehaviour
{
    public int nativeResolutionWidth = 1280;
    public int nativeResolutionHeight = 720;

    [SerializeField] tk2dCameraSettings cameraSettings = new tk2dCameraSettings();

    public tk2dCameraSettings CameraSettings { get { return cameraSettings; } }
}
