/*
 * Builds its own video display in Awake. It instantiates the movie canvas prefab, sizes and
 * centres its DisplayUGUI to the BoxCollider2D's size and offset, and turns off auto open and
 * start. It then runs base Start early and binds the display to itself.
 */
using UnityEngine;
using RenderHeads.Media.AVProVideo;

public class MoviePlayer : MediaPlayer
{
	private DisplayUGUI texture;
	private GameObject prefab;

	public DisplayUGUI GetTexture()
	{
		return texture;
	}

	public BoxCollider2D rectTransform;

	void Awake()
	{
        prefab = (GameObject)GameObject.Instantiate(Resources.Load<GameObject>("Interface/Canvas_movie_texture"));
		texture = prefab.GetComponentInChildren<DisplayUGUI>();

		if(texture && rectTransform)
		{
			var rect=texture.gameObject.GetComponent<RectTransform>();
			if(rect)
			{
				rect.anchorMin=new Vector2(0.5f,0.5f);
				rect.anchorMax=new Vector2(0.5f,0.5f);
				rect.sizeDelta=rectTransform.size;
				rect.localPosition=new Vector3(rectTransform.offset.x,rectTransform.offset.y,0.0f);
			}
		}

		m_AutoStart = false;
		m_AutoOpen = false;

		base.Start();
		texture._mediaPlayer = this;
	}	
	
	/// <summary>
	/// Hides the base Start so it does not run a second time after Awake.
	/// </summary>
	new void Start()
	{
	}

	/// <summary>
	/// Removes the instantiated canvas and this component, but not the GameObject.
	/// </summary>
	public void Destroy()
	{
		if(prefab)
			Destroy(prefab);
		
		Destroy(this);
	}
}
