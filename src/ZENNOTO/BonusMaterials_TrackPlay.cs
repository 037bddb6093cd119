/*
 * Button that starts its assigned track on click; clicks do nothing when no track is set.
 */
using UnityEngine;
using PRIRATIX;

namespace ZENNOTO
{
    public class BonusMaterials_TrackPlay : ButtonBase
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
                Track.Play();
            }
        }
    }
}
