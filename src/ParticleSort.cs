using UnityEngine;

/// <summary>
/// Sets the sorting layer and order of a particle renderer so it draws in the chosen order among
/// sprites.
/// </summary>
public class ParticleSort : MonoBehaviour {

	public string SortingLayer;
	public int SortingOrder;
	
	// Use this for initialization
	void Start () 
	{
		ParticleSystem system = GetComponent<ParticleSystem>();
		// Objects with no particle system are left alone.
		if (system)
		{
			system.GetComponent<Renderer>().sortingLayerName = SortingLayer;
			system.GetComponent<Renderer>().sortingOrder = SortingOrder;
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}
}
