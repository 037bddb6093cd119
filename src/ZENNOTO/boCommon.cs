/*
 * Static helpers that move a GameObject and its whole hierarchy between the default layer and the
 * zoom layer, setting the Unity layer by number and, on each MeshRenderer found, the sorting layer
 * by name.
 */
using UnityEngine;

namespace ZENNOTO
{
    public class boCommon
    {
        const int defaultLayerID = 0;
        const int zoomLayerID = 17;
        const string defaultLayerName = "Default";
        const string zoomLayerName = "DragItemLayer";

        /// <summary>
        /// Recurses through every descendant; objects without a MeshRenderer still get their layer
        /// changed.
        /// </summary>
        public static void MoveObjectFromMainLocationToZoom(GameObject obj)
        {
            obj.layer = zoomLayerID;
            MeshRenderer mr = obj.GetComponent<MeshRenderer>();
            if (mr != null)
                mr.sortingLayerName = zoomLayerName;
            foreach (Transform t in obj.transform)
                MoveObjectFromMainLocationToZoom(t.gameObject);
        }

        public static void MoveObjectFromZoomToMainLocation(GameObject obj)
        {
            obj.layer = defaultLayerID;
            MeshRenderer mr = obj.GetComponent<MeshRenderer>();
            if (mr != null)
                mr.sortingLayerName = defaultLayerName;
            foreach (Transform t in obj.transform)
                MoveObjectFromZoomToMainLocation(t.gameObject);
        }
    }
}
