/*
 * Controls one bonus music track. Play stops every track and then plays this one's MusicComponent,
 * Stop halts all music, and each call toggles the play and stop buttons. Save copies the track's
 * mp3 from a Music folder beside the game data into the user's music folder, then opens that
 * folder.
 */
using System;
using PRIRATIX;
using System.IO;
using UnityEngine;

namespace ZENNOTO
{
    [RequireComponent(typeof(MusicComponent))]
    /// <summary>
    /// Компонент трека Бонус материалов.
    /// </summary>
    public class BonusMaterials_Track : MonoBehaviour
    {
        public GameObject PlayButton;
        public GameObject StopButton;

        private MusicComponent Music;

        /// <summary>
        /// Local flag only; it drives which button is visible.
        /// </summary>
        private bool IsPlaying = false;

        // Use this for initialization
        void Start()
        {
            this.Music = GetComponent<MusicComponent>();
            UpdateState();
        }

        private void UpdateState()
        {
            if (StopButton != null)
            {
                StopButton.SetActive(this.IsPlaying);
            }
            if (PlayButton != null)
            {
                PlayButton.SetActive(!this.IsPlaying);
            }
        }

        public void Play()
        {
            // Stops every track, this one included, so only one track is ever marked as playing.
            var stocks = FindObjectsOfType<BonusMaterials_Track>();
            foreach (var st in stocks)
            {
                st.Stop();
            }

            IsPlaying = true;
            this.Music.PlayMe();
            this.UpdateState();
        }

        public void Stop()
        {
            IsPlaying = false;
            // Stops all music through SoundManager, not just this track.
            SoundManager.Instance.StopAllMusics();
            this.UpdateState();
        }
        
        public void Save()
        {
            // Start assigns Music; before that, Save returns without doing anything.
            if (this.Music == null) return;

            string fileName = this.Music.music.name;

            string directory = System.Environment.GetFolderPath(Environment.SpecialFolder.MyMusic);

            // For example, a dataPath of C:/Game/Game_Data gives C:\Game, plus /Music/, which
            // becomes C:\Game\Music\ after the slash replace below.
            string imageDir = Path.GetDirectoryName(Application.dataPath) + "/Music/";

            imageDir = imageDir.Replace("/", "\\");
            directory = directory.Replace("/", "\\");
            directory += "\\";

            string fileSrcName = string.Empty;
            //define file format
            if (System.IO.File.Exists(imageDir + fileName + ".mp3"))
            {
                // Only the .mp3 extension is looked for; any other format ends in the error log
                // below.
                fileSrcName = fileName + ".mp3";
            }

            if (string.IsNullOrEmpty(fileSrcName))
            {
                Debug.LogError("file null");
                return;
            }

            // An existing copy is never overwritten; the folder is just opened.
            if (System.IO.File.Exists((directory + fileSrcName)))
            {
                WallpaperSaveBtn.Open(directory);
                return;
            }
            else
            {
                System.IO.File.Copy(imageDir + fileSrcName, (directory + fileSrcName));
            }

            WallpaperSaveBtn.Open(directory);
        }
    }
}
