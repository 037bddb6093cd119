/*
 * Holds the paths that meet at a point and at most one GraphSlider resting on it. SetSlider logs
 * an error when a different slider is set without RemoveSlider first, but it still replaces the
 * old one.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Minigames
{
    public class SliderPoint : MonoBehaviour
    {
        public List<SliderPath> Paths;

        [HideInInspector]
        public GraphSlider Slider;

        internal void RemoveSlider()
        {
            Slider = null;
        }

        internal void SetSlider(GraphSlider graphSlider)
        {
            if (Slider != null && Slider != graphSlider)
            {
                Debug.LogError("Trying to set new slider, when old one is not removed.", this);
            }
            this.Slider = graphSlider;
        }
    }
}
