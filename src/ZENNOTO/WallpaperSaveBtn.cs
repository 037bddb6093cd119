using System;
using System.Collections.Generic;
using UnityEngine;
using PRIRATIX;
using I2.Loc;
using System.IO;
using UnityEngine.SocialPlatforms;

namespace ZENNOTO
{
    /// <summary>
    /// Кнопка - сохранить обои.
    /// Сохраняет картинку-обои в пользовательскую папку изображений
    /// </summary>
    public class WallpaperSaveBtn : ButtonBase
    {
        public string FullscreenImageSceneName = string.Empty; //название сцены

        /// <summary>
        /// OnClick sets this before WallpaperSave reads it.
        /// </summary>
        string ImageName = string.Empty;

        /// <summary>
        /// Открывает путь
        /// </summary>
        /// <param name="path"></param>
        public static void OpenInMac(string path)
        {
            bool openInsidesOfFolder = false;

            // try mac
            string macPath = path.Replace("\\", "/"); // mac finder doesn't like backward slashes

            if (System.IO.Directory.Exists(macPath)) // if path requested is a folder, automatically open insides of that folder
            {
                openInsidesOfFolder = true;
            }

            // Quoting keeps a path with spaces as a single argument.
            if (!macPath.StartsWith("\""))
            {
                macPath = "\"" + macPath;
            }

            if (!macPath.EndsWith("\""))
            {
                macPath = macPath + "\"";
            }
            // The -R flag reveals a file in Finder. A folder is opened directly.
            string arguments = (openInsidesOfFolder ? "" : "-R ") + macPath;

            try
            {
                // Only a Win32Exception is swallowed here. Other exceptions still reach the
                // caller.
                System.Diagnostics.Process.Start("open", arguments);
            }
            catch (System.ComponentModel.Win32Exception e)
            {
                // tried to open mac finder in windows
                // just silently skip error
                // we currently have no platform define for the current OS we are in, so we resort to this
                e.HelpLink = ""; // do anything with this variable to silence warning about not using it
            }
        }

        /// <summary>
        /// Открывает папку проводника Windows.
        /// </summary>
        /// <param name="path"></param>
        public static void OpenInWin(string path)
        {
            bool openInsidesOfFolder = false;

            // try windows
            string winPath = path.Replace("/", "\\"); // windows explorer doesn't like forward slashes

            if (System.IO.Directory.Exists(winPath)) // if path requested is a folder, automatically open insides of that folder
            {
                openInsidesOfFolder = true;
            }

            try
            {
                // The /root, flag opens a folder as the view, and /select, highlights a file
                // inside its folder.
                System.Diagnostics.Process.Start("explorer.exe", (openInsidesOfFolder ? "/root," : "/select,") + winPath);
            }
            catch (System.ComponentModel.Win32Exception e)
            {
                // tried to open win explorer in mac
                // just silently skip error
                // we currently have no platform define for the current OS we are in, so we resort to this
                e.HelpLink = ""; // do anything with this variable to silence warning about not using it
            }
        }
        
        /// <summary>
        /// Открытие проводника папки.
        /// </summary>
        /// <param name="path"></param>
        public static void Open(string path)
        {
            // Only the Windows explorer is used here. OpenInMac is never called from this class.
            OpenInWin(path);
        }

        private void WallpaperSave()
        {
            string directory = System.Environment.GetFolderPath(Environment.SpecialFolder.MyPictures);

            string imageDir = Path.GetDirectoryName(Application.dataPath) + "/Wallpapers/";

            // Both paths use backslashes for the explorer call. The target folder gets a trailing
            // separator so file names can be appended directly.
            imageDir = imageDir.Replace("/", "\\");
            directory = directory.Replace("/", "\\");
            directory += "\\";

            string fileSrcName = string.Empty;
            //define image format
            if (System.IO.File.Exists(imageDir + ImageName + ".jpg"))
            {
                fileSrcName = ImageName + ".jpg";
            }
            else if (System.IO.File.Exists(imageDir + ImageName + ".png"))
            {
                fileSrcName = ImageName + ".png";
            }

            if (string.IsNullOrEmpty(fileSrcName))
            {
                Debug.LogError("file null");
                return;
            }

            // An existing copy is never overwritten. The Pictures folder is opened in both cases.
            if (System.IO.File.Exists((directory + fileSrcName)))
            {
                Open(directory);
                return;
            }
            else
            {
                System.IO.File.Copy(imageDir + fileSrcName, (directory + fileSrcName));
            }

            Open(directory);
        }

        /// <summary>
        /// При нажатии
        /// </summary>
        protected override void OnClick()
        {
            ImageName = FullscreenImageSceneName;
            string prefix = "Wallpapers_";
            string lang = LocalizationManager.CurrentLanguage;

            if (!FullscreenImageSceneName.Contains(prefix))
            {
                Debug.LogError("Wallpapers_ prefix not exist");
                return;
            }

            // For example, Wallpapers_Forest becomes Forest, and then Forest.jpg or Forest.png is
            // looked for in the Wallpapers folder.
            ImageName = ImageName.Remove(0, prefix.Length);
            WallpaperSave();
        }
    }
}
