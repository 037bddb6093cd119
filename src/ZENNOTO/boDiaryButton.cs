/*
 * Shows the diary button as opened or closed and keeps that state in a saved global profile
 * variable. At Start and on every menu load the saved value is read, a missing value meaning
 * closed, and applied without sound. When any listed collection reports a new item the button
 * opens, resetting its animation and playing the sound; a null item closes it. Open and Close
 * change nothing, not even the saved value, unless both images are assigned.
 */
using PRIRATIX;
using System.Collections.Generic;
using UnityEngine;

namespace ZENNOTO
{
    public class boDiaryButton : MonoBehaviour
    {
        [Tooltip("Изображение дневника в развернутом состоянии.")]
        public GameObject DiaryOpened;
        [Tooltip("Изображение дневника в свернутом состоянии.")]
        public GameObject DiaryClosed;
        [Tooltip("Анимация разворачивания дневника.")]
        public UISpriteAnimation OpenAnimation;
        /// <summary>
        /// Fetched in Start and, if still missing, again on menu load, because OnEnable subscribes
        /// to menu loads before Start runs.
        /// </summary>
        AudioSource OpenSound;
        [Tooltip("Коллекции для дневника (все возможные).")]
        public List<Collection> DiaryCollections = new List<Collection>();

        /// <summary>
        /// Subscriptions live only while enabled, so a disabled button ignores collection and menu
        /// events.
        /// </summary>
        void OnEnable()
        {
            foreach (Collection c in DiaryCollections)
                c.OnNewItemInCollection += OnNewItemInCollection;

            MenuComparer.OnMenuLoaded += OnMenuLoad;
        }

        void OnDisable()
        {
            foreach (Collection c in DiaryCollections)
                c.OnNewItemInCollection -= OnNewItemInCollection;

            MenuComparer.OnMenuLoaded -= OnMenuLoad;
        }

        void OnMenuLoad()
        {
            //запрашиваем зависимости
            if (OpenSound == null)
                OpenSound = GetComponent<AudioSource>();

            //меняем состояние
            SetOpened(Profile.IsGlobalVarExist("DiaryButtonOpened") && Profile.LoadGlobalVar<bool>("DiaryButtonOpened"), false);
        }


        // Use this for initialization
        void Start()
        {
            //закидываем зависимости
            OpenSound = GetComponent<AudioSource>();

            //устанавливаем состояние
            SetOpened(Profile.IsGlobalVarExist("DiaryButtonOpened") && Profile.LoadGlobalVar<bool>("DiaryButtonOpened"), false);
        }

        void OnNewItemInCollection(CollectionItem item)
        {
            SetOpened(item != null, true);
        }

        public void SetOpened(bool bOpened, bool bEffect)
        {
            if (bOpened)
                Open(bEffect);
            else
                Close();
        }

        void Open(bool bEffect)
        {
            if (DiaryOpened && DiaryClosed)
            {
                DiaryClosed.SetActive(false);   //turn off closed
                DiaryOpened.SetActive(true);    //turn on opened
                if (OpenAnimation)
                    OpenAnimation.ResetToBeginning();   //turn on animation
                if (OpenSound && bEffect)
                    OpenSound.Play();                   //и вотище звук

                Profile.SaveGlobalVar<bool>("DiaryButtonOpened", true);
            }
        }

        void Close()
        {
            if (DiaryOpened && DiaryClosed)
            {
                DiaryOpened.SetActive(false);
                DiaryClosed.SetActive(true);

                Profile.SaveGlobalVar<bool>("DiaryButtonOpened", false);
            }
        }
    }
}
