/*
 * Hatches a texture over time rather than at once. Each call waits for a minimum interval and then
 * hatches at a point that wanders around the pointer position. Hatch strength grows with the time
 * since the last hatch and is capped at 1. The wandering offset moves in straight segments. Each
 * new segment ends at a random point inside a square of half-size FlametongueShakeRadius around
 * the pointer, and is travelled at a random speed.
 */
using System;
using UnityEngine;

namespace Minigames
{
	public class mgHatchingTimedController : mgHatchingController
	{
		public float SpeedForTimedHatching = 0.5f;
		public int HatchingCheckTime = 10;
		public float FlametongueShakeRadius = 32;
		public float FlametongueShakeMinSpeed = 16;
		public float FlametongueShakeMaxSpeed = 32;
		
		DateTime mLastHatchingTime;
		float mSpeedForTimedHatchingParam;
		float mHatchingCheckTime;
		
		Vector2 mFlametongueOrigin;
		Vector2 mFlametongueDir;
		Vector2 mFlametonguePrevDir;
		DateTime mCurFlametongueStartTime;
		DateTime mCurFlametongueEndTime;
		float mCurFlametongueTimeParam;
		
		public mgHatchingTimedController()
		{
		}

		public override void SetMinigameActive(bool bActive)
		{
			// Returning early on an unchanged state keeps the timers from being reset.
			if(mIsActive == bActive)
				return;
			
			// With SpeedForTimedHatching 0.5 this gives 2, so 0.5 s since the last hatch reaches
			// full strength 1.
			mSpeedForTimedHatchingParam = 1/SpeedForTimedHatching;
			// HatchingCheckTime works as a divisor here: 0.5 / 10 gives a minimum of 0.05 s
			// between hatches.
			mHatchingCheckTime = SpeedForTimedHatching/HatchingCheckTime;
			mLastHatchingTime = DateTime.UtcNow;
			
			base.SetMinigameActive(bActive);
		}
		
		protected override void DoHatchingWork(int x, int y, bool _isNotEnter)
		{
			DateTime curTime = DateTime.UtcNow;
			float hatchingTime = (float)(curTime - mLastHatchingTime).TotalSeconds;
			if(hatchingTime < mHatchingCheckTime)
				return;
			
			mFlametongueOrigin.Set(x, y);
			
			// On entering, the accumulated offset is reset to zero and a new segment starts from
			// the pointer.
			if(!_isNotEnter)
			{
				mFlametongueDir.Set(UnityEngine.Random.Range(-FlametongueShakeRadius, FlametongueShakeRadius), UnityEngine.Random.Range(-FlametongueShakeRadius, FlametongueShakeRadius));
				mFlametonguePrevDir.Set(0,0);
				
				float dirLen = mFlametongueDir.magnitude;
				float speedForParam = UnityEngine.Random.Range(FlametongueShakeMinSpeed, FlametongueShakeMaxSpeed);
				mCurFlametongueStartTime = curTime;
				// The segment lasts dirLen/speed seconds, for example length 20 at speed 20 lasts
				// 1 s. Elapsed time multiplied by this parameter runs from 0 to 1 over the
				// segment.
				mCurFlametongueTimeParam = speedForParam/dirLen;
				mCurFlametongueEndTime = mCurFlametongueStartTime.AddSeconds(1/mCurFlametongueTimeParam);
			}
			else
			if(curTime > mCurFlametongueEndTime)
			{
				// Folds the finished segment into the accumulated offset. Subtracting that offset
				// from the new random vector makes the next segment end inside the square around
				// the pointer.
				mFlametonguePrevDir.Set(mFlametongueDir.x + mFlametonguePrevDir.x, mFlametongueDir.y + mFlametonguePrevDir.y);
				mFlametongueDir.Set(UnityEngine.Random.Range(-FlametongueShakeRadius, FlametongueShakeRadius), UnityEngine.Random.Range(-FlametongueShakeRadius, FlametongueShakeRadius));
				mFlametongueDir -= mFlametonguePrevDir;

				float dirLen = mFlametongueDir.magnitude;
				float speedForParam = UnityEngine.Random.Range(FlametongueShakeMinSpeed, FlametongueShakeMaxSpeed);
				mCurFlametongueStartTime = curTime;
				mCurFlametongueTimeParam = speedForParam/dirLen;
				mCurFlametongueEndTime = mCurFlametongueStartTime.AddSeconds(1/mCurFlametongueTimeParam);
			}
			
			float elapsedTime = (float) (curTime - mCurFlametongueStartTime).TotalSeconds;
			elapsedTime *= mCurFlametongueTimeParam;
			mFlametongueOrigin += mFlametonguePrevDir +  mFlametongueDir * elapsedTime;
			
			// For example 0.1 s elapsed × 2 gives strength 0.2. Long pauses are capped at 1.
			hatchingTime *= mSpeedForTimedHatchingParam;
			if(hatchingTime > 1.0f)
				hatchingTime = 1.0f;
			
			DoHatching((int)mFlametongueOrigin.x, (int)mFlametongueOrigin.y, hatchingTime);
			
			mUsingTexture.Apply();
			
			// Updated only when a hatch happens, so calls skipped by the interval check add to the
			// next hatch's strength.
			mLastHatchingTime = curTime;
			mLastX = x;
			mLastY = y;
		}
	}
}
