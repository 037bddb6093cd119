using DG.Tweening;
using PRIRATIX;
using System.Collections.Generic;
using UnityEngine;

namespace ZENNOTO
{
    /// <summary>
    /// Animates a newly found fact into the diary. The fact flies from the last click to the
    /// centre, the diary fades in, the fact moves to its place, then the text is handwritten. Each
    /// step starts from the previous effect's WaitForAnimation callback.
    /// </summary>
    [RequireComponent(typeof(CollectionVisual))]
    public class boCollectFactEffect : MonoBehaviour
    {
        /// <summary>
        /// Characters per second. For example, 60 characters take 60 / 30 = 2 seconds.
        /// </summary>
        private const int writingSpeed = 30; //speed for pencil animation
        private CollectionItem item;
        private Collection collection;
        private GameObject itemObject;
        private Transform itemParent;
        private GameObject diary;

        public gzEffect MoveToCenterEffectPrefab;
        public gzEffect DiaryFadeinEffectPrefab;
        public gzEffect MoveToFinishEffectPrefab;

        //pencil animation
        private UILabel pencilLabel;
        private bool pencilTween = false;
        private string pencilText = string.Empty;
        public gzEffect PencilEffectPrefab;      //pencil effect prefab


        void Awake()
        {
            CollectionVisual collectionVisual = GetComponent<CollectionVisual>();
            // Stays subscribed until StartEffect runs, so the effect plays at most once per
            // component.
            collectionVisual.OnItemsShown += OnItemsShown;
        }


        //making pencil animation (text is written by symbols). You can use effect for pencil.
        private void Pencil(gzEffect _effect = null)
        {
            if (_effect)
                _effect.DestroyAll();
            if (pencilLabel && pencilText.Length > 0)
            {
                gzEffect pencilEffect = null;
                if (PencilEffectPrefab)
                    pencilEffect = gzEffect.InstantiateEffect(PencilEffectPrefab, transform, false, true);
                float duration = pencilText.Length;
                pencilTween = true;
                // Tweens the label from empty to the stored text, so it appears character by
                // character. pencilTween stays true until OnComplete.
                DOTween.To(() => pencilLabel.text, x => pencilLabel.text = x, pencilText, duration / writingSpeed).OnComplete(() =>
                    {
                        if (pencilEffect)
                            Destroy(pencilEffect.gameObject);
                        pencilTween = false;
                    });
            }
        }

        //stop pencil animation
        public void StopPencil()
        {
            // DOTween.CompleteAll finishes every running tween, not only the pencil one, and the
            // text appears at once.
            if (pencilTween)
                DOTween.CompleteAll();
            pencilTween = false;
        }

        public void OnItemsShown(List<CollectionItem> shownItems)
        {
            Initialize();
            // Starts only when a new notifiable item and its "Background" object were found.
            if (item && collection && itemObject && itemParent)
                StartEffect();
        }

        void Initialize()
        {
            CollectionVisual collectionVisual = GetComponent<CollectionVisual>();
            collection = collectionVisual.collection;

            CollectionItem newItem = collection.GetNewItemInCollection();
            // Animates only items with notifications enabled, in a collection that also has
            // notifications enabled.
            if (newItem != null && newItem.NotificationEnabled && collection.IsNotificationEnabled)
            {
                item = newItem;
                CollectionItemPlace place = GetComponentInChildren<CollectionItemPlace>();
                if (place)
                {
                    // Expects the item as the first child of the CollectionItemPlace. Its child
                    // named "Background" is the object that moves; if there are several, the last
                    // one wins.
                    if (place.transform.childCount > 0)
                    {
                        Transform itemTr = place.transform.GetChild(0);
                        foreach (Transform t in itemTr)
                        {
                            if (t.gameObject.name == "Background")
                            {
                                itemObject = t.gameObject;
                                itemParent = t.parent;
                            }
                        }
                    }
                }
            }

            diary = transform.gameObject;

            GameObject pencil = GameObject.FindGameObjectWithTag("PencilText");
            // With no object tagged "PencilText", the text is not rewritten.
            if (pencil)
                pencilLabel = pencil.GetComponent<UILabel>();
        }

        //starting main code
        void StartEffect()
        {
            //hide pencil, because We need to store text before starting animation
            if (pencilLabel)
            {
                // The text must be saved and emptied before the fact moves, because Pencil writes
                // it back from pencilText.
                pencilText = pencilLabel.text;
                pencilLabel.text = string.Empty;
            }

            //set animations
            SetinitialPosition();
            MoveToCenter();

            CollectionVisual collectionVisual = GetComponent<CollectionVisual>();
            // Unsubscribes so later OnItemsShown calls don't replay the effect.
            collectionVisual.OnItemsShown -= OnItemsShown;
        }

        //this method set initial position for fact
        void SetinitialPosition()
        {
            if (itemObject)
            {
                Camera cam = GestureManager.FindObjectCamera(itemObject);
                // The fact starts where the player clicked. z is set to 0 to keep it on the 2D
                // plane.
                Vector3 initpos = cam.ScreenToWorldPoint(SingletonMB<GestureManager>.Instance.LastClickPosition);
                initpos.z = 0;
                itemObject.transform.position = initpos;
            }
        }


        //this is the first effect callback it move fact from initial position to the center of the camera
        void MoveToCenter()
        {
            // If any of these is missing, none of the later steps runs.
            if (itemObject && diary && MoveToCenterEffectPrefab)
            {
                itemObject.transform.SetParent(diary.transform.parent, true);   //We need to change parent for fact item, because transform belongs to diary transform. If we left it as is - it will move with diary
                diary.SetActive(false);       //Diary should be disappeared before fact tween (during fact tween)
                gzEffect moveEffect = MoveToCenterEffectPrefab.ApplyForObject(itemObject);  //start fact animation
                moveEffect.WaitForAnimation(() => DiaryFadein(moveEffect));     //after effect is finished - effect diary fade in
            }
        }

        //this is the effect that fadein diary
        void DiaryFadein(gzEffect effect = null)
        {
            if (effect)
                effect.DestroyAll();    //this effect is not needed any more

            if (diary)
            {
                diary.SetActive(true);  //enable diary, because We disable this during FactTween

                //now let's run fadein effect
                if (DiaryFadeinEffectPrefab)
                {
                    gzEffect fadeinEffect = DiaryFadeinEffectPrefab.ApplyForObject(diary);
                    // The remaining steps run only from this effect's completion callback.
                    fadeinEffect.WaitForAnimation(() => MoveToFinish(fadeinEffect)); // and the last move that fact to his position in collection
                }
            }
        }

        //last effect that move fact to his position in diary
        void MoveToFinish(gzEffect effect = null)
        {
            //remove previouse effect
            if (effect)
                effect.DestroyAll();
            if (itemObject)
            {
                // worldPositionStays keeps the fact where it is on screen while it goes back under
                // its own parent.
                itemObject.transform.SetParent(itemParent, true);      //set parent as before (while tween we change parent to start and after completing tween we should make it as before)
                if (MoveToFinishEffectPrefab)                          //play final animation
                {
                    gzEffect moveEffect = MoveToFinishEffectPrefab.ApplyForObject(itemObject);
                    moveEffect.WaitForAnimation(() => Pencil(moveEffect));  //after that we could start pencil effect
                }
            }
        }

        //Update - it's used for skipping animation. If user click mouse and pencil animation is running - stop it
        void Update()
        {
            // Holding the left button, not only a fresh click, skips the writing.
            if (pencilTween && Input.GetMouseButton(0))
                StopPencil();
        }
    }
}
