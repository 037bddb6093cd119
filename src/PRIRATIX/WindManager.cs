/*
 * Draws a random wind speed within plus or minus mMaxVelLimit every 5 to mMaxTimeLimit seconds,
 * counts the period down in Update, and announces each draw through the static OnWindChange event.
 */
using UnityEngine;

namespace PRIRATIX {
	public class WindManager : SingletonMB<WindManager> {

		private float mRandTimer = 0f;
		private float mChangeTimer = 0f;
		private float mVel = 1f;
		private bool mVelChanged = true;

		private float mMaxVelLimit = 100f;
		private float mMaxTimeLimit = 20f;

		public float GetMaxVelLimit() {
			return mMaxVelLimit;
		}

		public float GetCurrentTime() {
			return mRandTimer;
		}

		public float GetChangeTime() {
			return mChangeTimer;
		}

		private void GenNewVel() {
			if (mRandTimer <= 0f) {
				ChangeWindVelocity();
			}
		}

		void Start () {
			GenNewVel ();
		}

		public void ChangeWindVelocity() {
			mRandTimer = Random.Range(5f, mMaxTimeLimit);
			float rp = Random.Range(0f, mMaxVelLimit);
			// The int overload excludes 2, so side is 0 or 1 and the speed is negative half the
			// time.
			int side = Random.Range(0, 2);
			if (side == 0) rp *= -1;
			// bChange is false only when the new draw exactly equals the previous speed; the event
			// fires either way.
			if (rp != mVel) {
				mVel = rp;
				mVelChanged = true;
			} else {
				mVelChanged = false;
			}
			// mChangeTimer keeps the full period length while mRandTimer counts down, so callers
			// can compare them to track progress.
			mChangeTimer = mRandTimer;
			if (OnWindChange != null) {
				OnWindChange(mVelChanged, rp);
			}
		}

		void Update () {
			if (mRandTimer > 0f) mRandTimer -= Time.deltaTime;
			GenNewVel ();
		}
		public delegate void WindChangeHandler(bool bChange, float vel);
		
		public static event WindChangeHandler OnWindChange;  

	}
}
