/*
 * Singleton that runs loading steps in order. LoadFromXML builds one LoadingAction per child of
 * the XML root and queues them. Update then runs the head of the queue each frame while the ready
 * flag is set. A step whose Execute returns false pauses the queue until some callback calls
 * NextStepReady. The manager also holds the shared logo name list and a progress value read by
 * progress displays.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Reflection;
using System.Xml;

namespace PRIRATIX
{
    public class LoadingManager : SingletonMB<LoadingManager>
    {
        public delegate void LogoShowFinishedHandler (bool value);
        public static event LogoShowFinishedHandler OnLogoShowFinishedHandler;
        /// <summary>
        /// Stays null until the first AddToLogos call, so GetLogoList returns null when no logos
        /// were added.
        /// </summary>
        List<string> logos = null;
        List<LoadingAction> actions = new List<LoadingAction>();
        public float progress = 0.0f;
        private bool isNextStepReady = false;
        // Use this for initialization
        void Start ()
        {
        }

        void Update ()
        {
            if(isNextStepReady)
            {
                // If the queue is empty or the head is not ready, the flag is cleared. A step that
                // is not ready stays at the head until NextStepReady is called again.
                if(actions.Count > 0 && actions[0].Ready())
                {
                    // The step is removed whatever Execute returns. False only stops the next step
                    // from running until a callback calls NextStepReady.
                    isNextStepReady = actions[0].Execute();
                    actions.RemoveAt(0);
                }
                else
                {
                    isNextStepReady = false;
                }
            }
        }

        public void StartLoading()
        {
            // Load files
            LoadFromXML("loading_android");
        }

        public void LoadFromXML(string path)
        {
            // The path is a Resources path without extension, such as "loading_android".
            TextAsset asset = Resources.Load(path) as TextAsset;

            XmlDocument doc = new XmlDocument();
            // Setting XmlResolver to null stops external resources, such as a DTD, from being
            // fetched while parsing.
            doc.XmlResolver = null;
            doc.LoadXml(asset.text);
            if(doc.FirstChild != null)
            {
                // Each child node of the root is turned into an PRIRATIX type of the same name;
                // names without a matching LoadingAction type are skipped.
                foreach(XmlNode node in doc.FirstChild.ChildNodes)
                {
                    LoadingAction action = System.Reflection.Assembly.GetExecutingAssembly().CreateInstance("PRIRATIX."+node.Name) as LoadingAction;
                    if (action != null)
                    {
                        action.Parse(node);
                        AddLoader(action);
                    }
                }

                // Starts the queue, and the first step runs on the next Update.
                NextStepReady();
            }
        }

        public void NextStepReady()
        {
            isNextStepReady = true;
        }

		public void AddLoader(LoadingAction action)
		{
			actions.Add(action);
		}

        public void LogoFinished()
        {
            // Raises the logo-finished event only if something subscribed, such as
            // LoadingActionShowLogo while its logos are showing.
            if(OnLogoShowFinishedHandler != null)
            {
                OnLogoShowFinishedHandler(true);
            }
        }

        public void AddToLogos(string file)
        {
            if(logos == null)
            {
                logos = new List<string>();
            }

            logos.Add(file);
        }

        public List<string> GetLogoList()
        {
            return logos;
        }
    }
}
