/*
 * Listens for WindManager wind changes while enabled, and eases a wind velocity toward each new
 * target each frame. Every frame it pushes the current value to each receiver in Objects.
 */
using UnityEngine;
using System.Collections.Generic;


public class WindVelocity : MonoBehaviour {
    public List<WindVelocityReciever> Objects = new List<WindVelocityReciever>();

    private float mCurVel;
    private float mVelTo;
    private float mVelFrom;
    private bool mNeedChange;

    void OnEnable () {
        PRIRATIX.WindManager.OnWindChange += ChangeWindVelocity;
    }

    private void OnDisable() {
        PRIRATIX.WindManager.OnWindChange -= ChangeWindVelocity;
    }

    /// <summary>
    /// Starts a new blend from the current velocity, so a change that arrives mid-transition
    /// carries on from where the last one stopped.
    /// </summary>
    public void ChangeWindVelocity(bool isChange, float vel) {
        mNeedChange = true;
        mVelTo = vel;
        mVelFrom = mCurVel;
    }

	void LateUpdate () {
        if (!mNeedChange)
            return;
        
        // The blend factor is 1 minus the fraction of change time reported by GetCurrentTime. For
        // example, current 1 and change 4 give 0.75. Mathf.Lerp clamps the factor to 0..1.
        float lerp = (1 - PRIRATIX.WindManager.Instance.GetCurrentTime() / PRIRATIX.WindManager.Instance.GetChangeTime());
        mCurVel = Mathf.Lerp(mVelFrom, mVelTo, lerp);
        foreach (var obj in Objects) {
            obj.ChangeVelocity(mCurVel);
        }
    }
}
