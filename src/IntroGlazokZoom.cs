/*
 * Advances the running tutorial one stage on start and ends it on destroy.
 */
using UnityEngine;
using PRIRATIX;

public class IntroGlazokZoom : MonoBehaviour
{
    void Start()
    {
        TutorialsManager.GetInstance().TutorialNextStage();
    }
    void OnDestroy()
    {
        TutorialsManager.GetInstance().TutorialEnd();
    }

}
