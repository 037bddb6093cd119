/*
 * Loading step that unloads the scene named by the panel_name attribute. The unload is requested
 * once, on the first Ready call, and the step is marked done at the same time. Execute returns
 * true, so the queue moves on next frame without waiting for the unload.
 */
using UnityEngine;
using System.Xml;

namespace PRIRATIX
{
    public class LoadingClosePanel : LoadingAction
    {
        private string panel_name;
        private bool isDone = false;
        private bool isChecked = false;

        public override bool Ready()
        {
            if(!isChecked)
            {
                PRIRATIX.SceneManager.Instance.UnloadScene(panel_name, false);
                isChecked = true;
                isDone = true;
            }
            // Ready always returns true, so the manager never stalls on this step.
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
                    if (element.HasAttribute ("panel_name"))
                    {
                        this.panel_name = element.GetAttribute ("panel_name");
                    }
                }
            }        
        }
    }   
  
}
