/*
 * Loading step that starts an asynchronous load of the panel named by panel_name and never waits
 * for it. Execute starts the load and returns true, so the queue continues on the next frame.
 */
using UnityEngine;
using System.Xml;

namespace PRIRATIX
{
    public class LoadingPreloadScene2 : LoadingAction
    {
        private string panel_name;
        public override bool Ready()
        {
            return true;
        }

        public override bool Execute()
        {
            // The progress callback is empty, so neither LoadingManager.progress nor the queue is
            // affected by this load.
            PRIRATIX.SceneManager.Instance.LoadPanelAsync(panel_name, (float progress, AsyncOperation op) =>
            {
                return;
            });

            return true;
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
                }
            }        
        }
    }   
  
}
