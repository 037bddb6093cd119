/*
 * Loading step that opens the panel named by panel_name and holds the queue until SceneManager
 * reports that panel as loaded. Execute returns false to pause the queue. OnSceneLoad then resumes
 * it with NextStepReady.
 */
using UnityEngine;
using System.Xml;

namespace PRIRATIX
{
    public class LoadingStartPanel : LoadingAction
    {
        private string panel_name;


        public override bool Ready()
        {
            return true;
        }

        void OnSceneLoad(RootObject scene)
        {
            // Loads of other scenes are ignored and leave the handler attached, so the queue waits
            // only for this panel's name.
            if(scene && scene.name == panel_name)
            {
                SceneManager.OnSceneLoad -= OnSceneLoad;
                SingletonMB<LoadingManager>.Instance.NextStepReady();
            }
        }

        public override bool Execute()
        {
            // The handler is attached before LoadPanel is called, so a load event raised during
            // that call is still seen.
            SceneManager.OnSceneLoad += OnSceneLoad;
            PRIRATIX.SceneManager.Instance.LoadPanel (panel_name);
            return false;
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
