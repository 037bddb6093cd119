/*
 * Shows a slideshow of logos, fading each one in, holding it, then fading it out, and reports to
 * LoadingManager when it is done. Logo names come from LoadingManager and are loaded one at a time
 * with WWW from the branding folder in the Android package assets. mCurPhase drives the fade in
 * Update. mNextPhase records whether the next texture is loading, ready, or whether none are left.
 * LogoFinished is called at the end, or at once if there is no image or no logos.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

namespace PRIRATIX
{
    public class LogoViewer : MonoBehaviour
    {
        public RawImage LogoImage;
        public float LogoTimeInSeconds = 3f;
        public float AnimationTimeInSeconds = 1f;
        private string LogoFolderName = "branding";

        private List<string> mLogoPaths;
        private EnumPhase mCurPhase;
        private EnumPhase mNextPhase;
        private int mLogoCounter;
        private Texture mNextTexture;
        private float mPhaseTime;
        private float mAnimationParam;

        void Start()
        {

            if (LogoImage != null)
            {
                Color color = LogoImage.color;
                color.a = 0f;
                LogoImage.color = color;
            }
            else
            {
                SingletonMB<LoadingManager>.Instance.LogoFinished();
                return;
            }

            // Converts elapsed time into alpha per second. For example, AnimationTimeInSeconds = 1
            // gives 1, so a fade takes one second.
            mAnimationParam = 1f / AnimationTimeInSeconds;

            List<string> logos = SingletonMB<LoadingManager>.Instance.GetLogoList();
            if (logos != null && logos.Count > 0)            
            {
                StartSlideShow(logos);                
            }
            else
            {
                SingletonMB<LoadingManager>.Instance.LogoFinished();
            }


        }

        void Update()
        {
            if (mCurPhase == EnumPhase.IDLE)
            {
                return;
            }

            switch (mCurPhase)
            {
                case EnumPhase.HIDE:
                    switch (mNextPhase)
                    {
                        // A logo is shown only when its texture has arrived. While mNextPhase is
                        // LOAD, the HIDE phase waits with the image invisible.
                        case EnumPhase.READY:
                            LogoImage.texture = mNextTexture;
                            mPhaseTime = 0f;
                            mCurPhase = EnumPhase.SHOW_ANIMATION;
                            // Starts loading the following logo while this one is shown, so it is
                            // usually ready by the time this one fades out.
                            LoadNextLogo();
                            break;

                        // END is reached after the last logo fades out, or when every remaining
                        // logo failed to load.
                        case EnumPhase.END:
                            mCurPhase = EnumPhase.IDLE;
                            SingletonMB<LoadingManager>.Instance.LogoFinished();
                            break;
                    }
                    break;

                case EnumPhase.SHOW_ANIMATION:
                    mPhaseTime += Time.deltaTime;
                    // This simplifies to mPhaseTime / AnimationTimeInSeconds. For example, with 1
                    // s and 0.25 s elapsed, alpha is 0.25. Once it passes 1 it is clamped and the
                    // hold phase begins.
                    float alpha1 = 1f - (AnimationTimeInSeconds - mPhaseTime) * mAnimationParam;
                    if (alpha1 > 1f)
                    {
                        mPhaseTime = 0f;
                        mCurPhase = EnumPhase.SHOW;
                        alpha1 = 1f;
                    }

                    {
                        Color c = LogoImage.color;
                        c.a = alpha1;
                        LogoImage.color = c;
                    }

                    break;

                case EnumPhase.HIDE_ANIMATION:
                    mPhaseTime += Time.deltaTime;
                    // Equals 1 - mPhaseTime / AnimationTimeInSeconds. With 1 s and 0.75 s elapsed,
                    // alpha is 0.25. Below 0 it is clamped and HIDE waits for the next logo.
                    float alpha2 = (AnimationTimeInSeconds - mPhaseTime) * mAnimationParam;
                    if (alpha2 < 0f)
                    {
                        mPhaseTime = 0f;
                        mCurPhase = EnumPhase.HIDE;
                        alpha2 = 0f;
                    }
                    {
                        Color c = LogoImage.color;
                        c.a = alpha2;
                        LogoImage.color = c;
                    }

                    break;

                case EnumPhase.SHOW:
                    mPhaseTime += Time.deltaTime;

                    // Holding the primary mouse button skips the rest of the hold time and starts
                    // the fade-out.
                    if (Input.GetMouseButton(0))
                    {
                        mPhaseTime = 0f;
                        mCurPhase = EnumPhase.HIDE_ANIMATION;
                    }
                    else if (mPhaseTime >= LogoTimeInSeconds)
                    {
                        mPhaseTime = 0f;
                        mCurPhase = EnumPhase.HIDE_ANIMATION;
                    }
                    break;
            }
        }

        public void StartSlideShow(List<string> _logoPaths)
        {
            mLogoPaths = _logoPaths;

            if (mLogoPaths == null || mLogoPaths.Count == 0)
            {
                mCurPhase = EnumPhase.IDLE;
            }
            else
            {
                mCurPhase = EnumPhase.HIDE;
                // Starting at -1 makes the first LoadNextLogo call load index 0.
                mLogoCounter = -1;
                LoadNextLogo();
            }
        }

        void LoadNextLogo()
        {
            mLogoCounter++;
            if (mLogoCounter < mLogoPaths.Count)
            {
                mNextPhase = EnumPhase.LOAD;
                StartCoroutine(LoadLogo());
            }
            else
            {
                mNextPhase = EnumPhase.END;
            }
        }

        IEnumerator LoadLogo()
        {
            WWW www = new WWW(GetLogoFilePath(mLogoPaths[mLogoCounter]));
            while (!www.isDone)
            {
                yield return null;
            }
            // A failed load skips that name and tries the next one. mNextPhase therefore stays
            // LOAD, or becomes END after the last name.
            if (www.error != null)
            {                
                mNextTexture = null;
                LoadNextLogo();
            }
            else
            {
                mNextTexture = www.texture;
                mNextPhase = EnumPhase.READY;            
            }

            www.Dispose();
        }

        string GetLogoFilePath(string name)
        {
            // Builds a jar:file URL into the assets folder inside the Android package, for example
            // ".../branding/logo.png" for the name "logo.png".
            string path = "jar:file://" + Application.dataPath + "!/assets/" + LogoFolderName + "/" + name;
            return path;
        }

        public bool IsCompleted()
        {
            return (mCurPhase == EnumPhase.END);
        }

        private enum EnumPhase
        {
            IDLE,
            LOAD,
            READY,
            SHOW_ANIMATION,
            SHOW,
            HIDE_ANIMATION,
            HIDE,
            END
        }
    }
}
