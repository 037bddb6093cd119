/*
 * Loading step that builds the list of logos and shows the logo panel, holding the queue until the
 * logo run ends. Parse collects names in this order: the file_name attribute, then each logo
 * child's name attribute, then every png file and then every jpg file in an optional folder. Ready
 * opens "logoScene" once and listens for LoadingManager's logo-finished event. Execute reports
 * whether that event has already arrived.
 */
using UnityEngine;
using System.Xml;

namespace PRIRATIX
{
    public class LoadingActionShowLogo : LoadingAction
    {

        bool isDone = false;

        bool isShowed = false;
        public override void Clean()
        {
            
        }

       private void OnLogoShowFinishedHandler(bool value)
        {
            isDone = true;
            SingletonMB<LoadingManager>.Instance.NextStepReady();
        }

        /// <summary>
        /// The isShowed guard means the handler is attached and the panel requested only once, even
        /// if the manager calls Ready again.
        /// </summary>
        public override bool Ready()
        {
            if(!isShowed)
            {
                LoadingManager.OnLogoShowFinishedHandler += OnLogoShowFinishedHandler;      
                SingletonMB<PRIRATIX.SceneManager>.Instance.LoadPanel("logoScene");
                isShowed = true;
            }


            return true;
        }

        /// <summary>
        /// On its first call the logos are normally still showing, so this returns false. The
        /// manager then drops the step and waits until OnLogoShowFinishedHandler calls
        /// NextStepReady.
        /// </summary>
        public override bool Execute()
        {
            if(isDone)
            {
                LoadingManager.OnLogoShowFinishedHandler -= OnLogoShowFinishedHandler;
            }

            return isDone;
        }

        /// <summary>
        /// Keeps the text after the last forward slash, or after the last backslash if there is no
        /// forward slash. For example "a/b/c.png" gives "c.png", "C:\x\y.jpg" gives "y.jpg", and a
        /// name with no slash is returned whole.
        /// </summary>
        string ExtractFileName(string path)
        {
            string output = path;

            int last_slash = path.LastIndexOf("/");
            if (last_slash < 0)
                last_slash = path.LastIndexOf("\\");

            if (last_slash >= 0 && last_slash < path.Length)
                output = path.Substring(last_slash + 1);

            return output;
        }

        public override void Parse(XmlNode node)
        {
            string folder_name = null;
            if (node != null)
            {
                XmlElement element = node as XmlElement;

                if (element != null)
                {
                    if (element.HasAttribute("file_name"))
                    {
                        // Names are appended to the manager's shared list, so the order of
                        // attributes, children and folder files here is the order in which they
                        // are shown.
                        SingletonMB<LoadingManager>.Instance.AddToLogos(element.GetAttribute("file_name"));
                    }

                    if (element.HasAttribute("folder"))
                    {
                        folder_name = element.GetAttribute("folder");
                    }

                    // Only element children are considered; comment or text children are skipped.
                    foreach (XmlNode logo_node in element.ChildNodes)
                    {
                        XmlElement logo_element = logo_node as XmlElement;
                        if (logo_element != null && logo_element.Name == "logo")
                        {
                            if (logo_element.HasAttribute("name"))
                            {
                                SingletonMB<LoadingManager>.Instance.AddToLogos(logo_element.GetAttribute("name"));
                            }
                        }
                    }
                }
            }        

            if(folder_name != null && folder_name.Length > 0)
            {
                // The folder is resolved next to Application.dataPath, in its parent directory,
                // not inside it.
                string path = System.IO.Path.GetDirectoryName(Application.dataPath) + "/" + folder_name;
                if(System.IO.Directory.Exists(path))
                {
                    // CHECK FILES
                    string[] wildcards = { "*.png", "*.jpg" };
                    // All png files are added before any jpg file, and only file names are stored,
                    // not full paths.
                    for(int k=0; k<wildcards.Length; k++)
                    {
                        string[] filePaths = System.IO.Directory.GetFiles(path, wildcards[k]);
                        if (filePaths != null)
                        {
                            for (int i = 0; i < filePaths.Length; i++)
                            {
                                SingletonMB<LoadingManager>.Instance.AddToLogos(ExtractFileName(filePaths[i]));
                            }
                        }
                    }
                }
            }
        }
    }   
  
}
