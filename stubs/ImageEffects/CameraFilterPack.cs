// Stand-in for Camera Filter Pack's brightness and colour filters (Unity plug-in, not in the repo):
// camera components that keep the values the game sets, instance and static; render nothing.
using UnityEngine;

public class CameraFilterPack_Colors_Brightness : MonoBehaviour
{
    public static float ChangeBrightness = 1f;

    static CameraFilterPack_Colors_Brightness()
    {
        Engine.ResetStatics += () => ChangeBrightness = 1f;
    }

    public float _Brightness = 1f;
}

public class CameraFilterPack_Colors_Adjust_ColorRGB : MonoBehaviour
{
    public static float ChangeValue4 = 1f;

    static CameraFilterPack_Colors_Adjust_ColorRGB()
    {
        Engine.ResetStatics += () => ChangeValue4 = 1f;
    }

    public float Brightness = 1f;
}
