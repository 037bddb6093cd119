using UnityEngine;

namespace RenderHeads.Media.AVProVideo
{
	/// <summary>
	/// How the left and right eye images are packed into a stereo video frame.
	/// </summary>
	public enum StereoPacking
	{
		/// <summary>
		/// None means the frame holds one image, not split per eye.
		/// </summary>
		None,
		TopBottom,
		LeftRight
	}
}
