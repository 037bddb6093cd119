/*
 * Button that asks its assigned track to save its file on click; clicks do nothing when no track
 * is set.
 */
using UnityEngine;

namespace ZENNOTO
{
    public class BonusMaterials_TrackSave : PRIRATIX.ButtonBase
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
                Track.Save();
            }
        }
    }
}
