// Stand-in for Simple Waypoint System's bezierMove (Unity plug-in, not in the repo): StartMove makes
// the movement tween (a DOTween tween of the path position 0..1 over one second; there is no path
// data here, so the transform does not move), which the game can pause and scrub.
using System.Collections;
using DG.Tweening;
using UnityEngine;

namespace SWS
{
    public class bezierMove : MonoBehaviour
    {
        public Tweener tween;

        // Stand-in only: the position on the path, 0 at the start and 1 at the end.
        public float StandInProgress { get; private set; }

        public void StartMove()
        {
            if (tween != null)
                tween.Kill();
            StandInProgress = 0f;
            tween = DOTween.To(() => StandInProgress, x => StandInProgress = x, 1f, 1f).SetEase(Ease.Linear);
            // Kept alive at its end so the game can scrub it back (DOTween stand-in internals).
            tween.autoKill = false;
        }

        // Pauses the movement; with seconds > 0 it resumes after that much game time.
        public void Pause(float seconds = 0f)
        {
            StopAllCoroutines();
            if (tween != null)
                tween.playing = false; // DOTween stand-in internals: pause without rewinding
            if (seconds > 0f)
                StartCoroutine(ResumeAfter(seconds));
        }

        private IEnumerator ResumeAfter(float seconds)
        {
            yield return new WaitForSeconds(seconds);
            if (tween != null)
                tween.Play();
        }
    }
}
