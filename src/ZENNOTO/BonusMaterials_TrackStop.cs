using UnityEngine;
using PRIRATIX;

namespace ZENNOTO
{
    /// <summary>
    /// Стоп на компоненте трека бонуса.
    /// </summary>
    public class BonusMaterials_TrackStop : ButtonBase
    {
        /// <summary>
        /// Трек
        /// </summary>
        public BonusMaterials_Track Track;

        /// <summary>
        /// При нажатии
        /// </summary>
        protected override void OnClick()
        {
            if (Track)
            {
                // Stop silences all music, not only this track, and switches this track's buttons
                // back.
                Track.Stop();
            }
        }
    }
}
