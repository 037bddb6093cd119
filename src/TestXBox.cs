using UnityEngine;

/// <summary>
/// Logs each left mouse button press.
/// </summary>
public class TestXBox : MonoBehaviour {

	// Use this for initialization
	void Start () 
    {
	    
	}
	
	// Update is called once per frame
	void Update () 
    {
        if (Input.GetMouseButtonDown(0))
        {
            Debug.Log("Mouse button down");
        }
	}
}
