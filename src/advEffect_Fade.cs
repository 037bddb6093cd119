/*
 * Defines a base for visual effects that raise an end event, and a fade that drives a tk2dSprite's
 * color. StartEffect runs when called directly, or from OnEnable if StartOnEnable is set. It
 * activates the object and starts a coroutine that moves from StartColor to EndColor over FadeTime
 * seconds, with an optional wait of Delay seconds. Once the blend reaches 1, EffectEnd raises
 * OnEffectEnd.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public abstract class advEffectBase : MonoBehaviour
{
    public delegate void EffectEndHandler();
    public event EffectEndHandler OnEffectEnd;

    public bool StartOnEnable;

    private void OnEnable()
    {
        if (StartOnEnable) {
            this.StartEffect();
        }
    }

    abstract public void StartEffect();

    /// <summary>
    /// The null check skips raising the event when nothing has subscribed.
    /// </summary>
    protected void EffectEnd() {
        if (null != OnEffectEnd)
        {
            OnEffectEnd();
        }
    }
}

public class advEffect_Fade : advEffectBase
{
    [HideInInspector]
    public float FadeTime = 0.5F;

    public bool AffectOnlyAlpha = true;
    public Color StartColor = new Color(0.0f, 0.0f, 0.0f, 0.0f);
    public Color EndColor = new Color(1.0f, 1.0f, 1.0f, 1.0f);
    public float Delay;
    public bool IncludeChildObjects;

    private tk2dSprite spr;

    public void SwitchColors() {
        Color c = this.StartColor;
        this.StartColor = this.EndColor;
        this.EndColor = c;
    }

    override public void StartEffect()
    {
        this.gameObject.SetActive(true);
        this.spr = this.GetComponent<tk2dSprite>();
        StartCoroutine(this.Fade());
    }

    IEnumerator Fade()
    {
        float delay = this.Delay;
        float time = 0f;
        while (true) {
            // ПОКАЗ
            bool bEnd = false;
			// Clamps time to 1 and marks this pass as the last one, so the final frame applies the
			// end values exactly before the loop exits.
			if (time > 1.0f) {
				time = 1.0f;
                bEnd = true;
			}

            if (this.spr)
            {
                Color col;
                if (AffectOnlyAlpha)
                {
                    // Keeps the sprite's current RGB, so only alpha is blended.
                    col = this.spr.color;
                }
                else {
                    col.r = Mathf.Lerp(StartColor.r, EndColor.r, time);
                    col.g = Mathf.Lerp(StartColor.g, EndColor.g, time);
                    col.b = Mathf.Lerp(StartColor.b, EndColor.b, time);
                }
                col.a = Mathf.Lerp(StartColor.a, EndColor.a, time);
                this.spr.color = col;
                if (this.IncludeChildObjects)
                {
                    foreach (Transform child in this.transform)
                    {
                        tk2dSprite childSpr = child.GetComponent<tk2dSprite>();
                        if (childSpr != null)
                        {
                            childSpr.color = col;
                        }
                    }
                }
            }
			// The wait happens once, after the StartColor frame has been applied, and setting
			// delay negative stops it from running again.
			if (delay > 0.0F)
			{
				yield return new WaitForSeconds(this.Delay);
				delay = -1.0F;
			}

            // With FadeTime 0.5 at 60 fps, time grows by about 0.033 each frame and reaches 1
            // after about 30 frames.
            time += Time.deltaTime / FadeTime;
			if (!bEnd) {
				yield return null;
			}
			else {
				break;
			}
		}
        EffectEnd();
	}
}
