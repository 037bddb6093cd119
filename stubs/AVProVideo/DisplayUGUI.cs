// Stand-in for AVPro Video's DisplayUGUI (Unity plug-in, not in the repo): keeps the player and
// scale mode the game sets; draws nothing.
using UnityEngine;

namespace RenderHeads.Media.AVProVideo
{
    public class DisplayUGUI : MonoBehaviour
    {
        public MediaPlayer _mediaPlayer;
        public ScaleMode _scaleMode = ScaleMode.ScaleToFit;
    }
}
