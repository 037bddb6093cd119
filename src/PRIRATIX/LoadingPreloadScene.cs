/*
 * Loading step that starts an asynchronous load of the panel named by panel_name, once, on the
 * first Ready call. With progress="1", each progress callback copies the value into
 * LoadingManager.progress for progress displays. With wait_load="1", the step is done only when
 * progress reaches 1, and then it resumes the queue. Otherwise it is done at once.
 */
using UnityEngine;
using System.Xml;

namespace PRIRATIX
{
    public class LoadingPreloadScene : LoadingAction
    {
        private string panel_name;
        private bool bWait = false;
        private bool bProgress = false;
        private bool isDone = false;
        private bool isChecked = false;

        public override bool Ready()
        {
            if(!isChecked)
            {
                PRIRATIX.SceneManager.Instance.LoadPanelAsync(panel_name, (float progress, AsyncOperation op) =>
                {
                    if(bProgress)
                    {
                        SingletonMB<LoadingManager>.Instance.progress = progress;
                    }
                    if(bWait)
                    {
                        // Execute has usually returned false by now, so the NextStepReady call
                        // here is what resumes the paused queue.
                        if(progress >= 1.0f)
                        {
                            isDone = true;
                            SingletonMB<LoadingManager>.Instance.NextStepReady();
                        }
                    }
                });
                isChecked = true;
                // Without wait_load the step finishes right after starting the load, so later
                // steps run while the scene is still loading.
                if (!bWait)
                {
                    isDone = true;
                    SingletonMB<LoadingManager>.Instance.NextStepReady();
                }
            }

            return true;
        }

        public override bool Execute()
        {
            return isDone;
        }

        public override void Parse(XmlNode node)
        {
            if (node != null)
            {
                XmlElement element = node as XmlElement;

                if (element != null)
                {
                    if (element.HasAttribute("panel_name"))
                    {
                        this.panel_name = element.GetAttribute("panel_name");
                    }

                    if(element.HasAttribute("wait_load"))
                    {
                        // Only the exact text "1" turns the flag on, so "true" or "yes" leave it
                        // off.
                        this.bWait = element.GetAttribute("wait_load") == "1" ? true : false;
                    }

                    if (element.HasAttribute("progress"))
                    {
                        this.bProgress = element.GetAttribute("progress") == "1" ? true : false;
                    }
                }
            }        
        }
    }   
  
}
