using UnityEngine;

/// <summary>
/// An empty component; only the texture field can be set in the inspector.
/// </summary>
public class TestShader : MonoBehaviour 
{
	public UITexture texture;
	// Use this for initialization
	void Start () 
	{
	}
	
	// Update is called once per frame
	void Update () 
	{
	}
}
