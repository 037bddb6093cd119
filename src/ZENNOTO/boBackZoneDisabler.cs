// The other half of boBackZoneDisabler: where the hint shows a back zone that this class has moved off screen.
using UnityEngine;

namespace ZENNOTO
{
    public partial class boBackZoneDisabler
    {
        /// <summary>
        /// For a back zone moved off screen, shifts refVec (a point of the zone) back by the move, to
        /// where the zone stood when captured, and returns true; for any other object, false.
        /// </summary>
        bool sd(GameObject obj, ref Vector3 refVec)
        {
            if (obj == null || mBackZones == null)
            {
                return false;
            }

            foreach (BackZone bz in mBackZones)
            {
                if (bz.click && bz.click.gameObject == obj && bz.click.transform.position != bz.startPos)
                {
                    refVec += bz.startPos - bz.click.transform.position;
                    return true;
                }
            }

            return false;
        }
    }
}
