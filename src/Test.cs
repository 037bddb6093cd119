using UnityEngine;

public class Test : MonoBehaviour {

	// Use this for initialization
	void Start () {
        // This only logs whether the filter component is on this object, and both outcomes go to
        // the error log.
        var comp = GetComponent <CameraFilterPack_Colors_Adjust_ColorRGB>();
        if (comp)
        {
            Debug.LogError("CameraFilterPack_Colors_Adjust_ColorRGB founded");
        }
        else
        {
            Debug.LogError("CameraFilterPack_Colors_Adjust_ColorRGB not founded");
        }
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
