/*
 * Shows either the login label or the logout label depending on whether Social.localUser is
 * authenticated, re-checking from Update every five seconds. Start destroys this component, and
 * OnClick has an empty body.
 */
using PRIRATIX;
using UnityEngine;

public class AmazonButtonLogin : MonoBehaviour
{
    public UILabel mLabelLogin;
    public UILabel mLabelLogout;

    public GameObject iconToDisable;
    /// <summary>
    /// Seconds left until the next status check; it starts at zero, so the first Update checks at
    /// once.
    /// </summary>
    private float timeToUpdate;

    void Start()
    {
        Destroy(this);
    }

    void OnDestroy()
    {

    }

    void Update()
    {
        // Counts down by frame time, then resets to five seconds and refreshes, so the labels can
        // lag a login change by up to about five seconds.
        if (timeToUpdate <= 0.0f)
        {
            timeToUpdate = 5.0f;
            UpdateStatus();
        }
        else
        {
            timeToUpdate -= Time.deltaTime;
        }
    }

    public void UpdateStatus()
    {
        // Does nothing unless both labels are assigned, so the pair always flips together.
        if (mLabelLogin != null && mLabelLogout != null)
        {
            if (!Social.localUser.authenticated)
            {
                mLabelLogin.gameObject.SetActive(true);
                mLabelLogout.gameObject.SetActive(false);
            }
            else
            {
                mLabelLogin.gameObject.SetActive(false);
                mLabelLogout.gameObject.SetActive(true);
            }
        }
    }

    public void OnClick()
    {
    }
}
