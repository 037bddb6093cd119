/*
 * Drives one card of a pairs minigame: a face renderer, plus a back cover, a locked overlay and a
 * completed marker, each built from a prefab. Each transition also has its own effect prefab. A
 * click opens the card and stops further clicks. Opening, closing, unlocking and completing either
 * finish at once or move the card under a newly spawned effect. In that case the card waits for
 * the effect's animation, goes back to its cached parent, destroys the effect and then finishes
 * the step. Per-card events report opening and closing, while the static OnItemReady and
 * OnItemComplete carry every card's notice to any subscriber.
 */
using UnityEngine;
using PRIRATIX;

namespace Minigames
{
    [RequireComponent(typeof(ClickableObject))]
    public class mgPair : MonoBehaviour
    {
        public gzEffect effectStartPrefab;
        public gzEffect effectOpenPrefab;
        public gzEffect effectClosePrefab;
        public gzEffect effectHidePrefab;

        public Transform ItemBackPrefab;
        public Transform ItemLockedPrefab;
        public Transform ItemCompletePrefab;

        ////////////////////////////////////////
        public gzEffect current_animation;
        protected gzEffect self_effect;
        protected ClickableObject self_clickable_object;

        protected Transform back_object;
        protected Transform locked_object;
        protected Transform complete_object;
        /// <summary>
        /// Parent recorded in Start. Each spawned effect is attached here, and the card returns
        /// here after riding an effect.
        /// </summary>
        protected Transform cache_parent;

        public GameObject place;
        /// <summary>
        /// Match key read by IsSameItem: two cards pair when their type numbers are equal.
        /// </summary>
        protected int type;
        ////////////////////////////

        protected static int triggerSellect = Animator.StringToHash("onSelect");
        protected static int triggerStart = Animator.StringToHash("onStart");
        protected static int triggerUnSellect = Animator.StringToHash("onUnSelect");
        protected static int triggerHide = Animator.StringToHash("onHide");

        public delegate void ItemOpen(mgPair obj);
        public delegate void ItemClose(mgPair obj);
        public event ItemOpen OnItemOpen;
        public event ItemOpen OnItemClose;

        /// <summary>
        /// Null until first read; the scene name is then looked up once and cached.
        /// </summary>
        private string _SceneName = null;
        protected string SceneName
        {
            get
            {
                if(_SceneName == null)
                {
                    _SceneName = SceneManager.GetSceneName(transform);
                }

                return _SceneName;
            }
        }

        /// <summary>
        /// Clicks are bound only while the card is enabled, so a completed card that deactivates
        /// itself stops receiving them.
        /// </summary>
        private void OnEnable()
        {
            self_clickable_object = GetComponent<ClickableObject>();
            self_clickable_object.OnClick += OnClick;
        }
        private void OnDisable()
        {
            self_clickable_object = GetComponent<ClickableObject>();
            self_clickable_object.OnClick -= OnClick;
        }

        protected void Awake()
        {
            // Each visual is created once, inactive and unparented, and Start attaches it. A
            // missing prefab leaves that visual null, and every later use checks for it.
            if (!back_object && ItemBackPrefab)
            {
                var item = (GameObject)Instantiate(ItemBackPrefab.gameObject);
                back_object = item.transform;
                back_object.gameObject.SetActive(false);
            }
            if (!locked_object && ItemLockedPrefab)
            {
                var item = (GameObject)Instantiate(ItemLockedPrefab.gameObject);
                locked_object = item.transform;
                locked_object.gameObject.SetActive(false);
            }
            if (!complete_object && ItemCompletePrefab)
            {
                var item = (GameObject)Instantiate(ItemCompletePrefab.gameObject);
                complete_object = item.transform;
                complete_object.gameObject.SetActive(false);
            }
        }
       
        protected void Start()
        {
            if (locked_object)
            {
                locked_object.parent = transform;
                locked_object.position = transform.position;
            }
            if (back_object)
            {
                back_object.parent = transform;
                back_object.position = transform.position;
            }
            if (complete_object)
            {
                complete_object.parent = transform;
                complete_object.position = transform.position;
            }
            self_effect = GetComponent<gzEffect>();
            self_clickable_object = GetComponent<ClickableObject>();

            // Start runs after the frame in which the card was instantiated, so this captures any
            // parent assigned right after Instantiate, such as the one PrepareObject sets.
            cache_parent = transform.parent;
        }

        public delegate void ItemReady(mgPair obj);
        public static event ItemReady OnItemReady;

        public delegate void ItemComplete(mgPair obj);
        public static event ItemComplete OnItemComplete;

        /// <summary>
        /// Opening disables the ClickableObject so the open card cannot be clicked again. Clicks
        /// come back only when the card closes or unlocks.
        /// </summary>
        public virtual bool OnClick(ClickableObject obj)
        {
            ShowItem(true);
            ListenClick(false);
            return true;
        }

        public virtual void SetType(int value)
        {
            type = value;
        }

        /// <summary>
        /// The overlay and the face renderer are kept opposite: true shows the overlay and hides
        /// the face, and false does the reverse.
        /// </summary>
        public virtual void SetLocked(bool value)
        {
            if (locked_object)
                locked_object.gameObject.SetActive(value);

            GetComponent<Renderer>().enabled = value ? false : true;
        }

        /// <summary>
        /// The face and the back cover are kept opposite: visible shows the face and hides the
        /// back.
        /// </summary>
        public void SetItemVisible(bool bVisible)
        {
            GetComponent<Renderer>().enabled = bVisible;
            if (back_object)
                back_object.gameObject.SetActive(!bVisible);
        }

        /// <summary>
        /// Returns a coroutine only when an open effect plays, otherwise null. OnItemOpen fires
        /// after the animation, or at once without one, and that is when the controller queues the
        /// card for matching.
        /// </summary>
        public virtual Coroutine ShowItem(bool with_animation)
        {
            SetItemVisible(true);

            if (with_animation)
            {
                //********
                if (self_effect)
                    self_effect.SetTrigger(triggerSellect);
                //********

                if (effectOpenPrefab)
                {
                    current_animation = (Instantiate(effectOpenPrefab, transform.position, Quaternion.identity) as gzEffect);
                    current_animation.gameObject.SetActive(true);
                    PlaceItemToAnimator();

                    // Runs when the animation ends. The card is returned to its parent before the
                    // effect is destroyed, because destroying the effect first would also destroy
                    // the card parented under it.
                    return current_animation.WaitForAnimation(delegate()
                    {
                        ReturnItemFromAnimator();
                        ClearCurrentAnimation();
                        OnOpen();
                    });
                }
                else
                {
                    ReturnItemFromAnimator();
                    OnOpen();
                }
            }
            else
            {
                OnOpen();
            }

            return null;
        }

        public virtual Coroutine CloseItem(bool with_animation)
        {
            // OnItemClose fires before any animation. The animated path ends by calling
            // CloseItem(false), which hides the face, so clicks return only after the close
            // animation has finished.
            OnClose();

            if (with_animation)
            {
                //********
                if (self_effect)
                    self_effect.SetTrigger(triggerUnSellect);
                //********

                if (effectClosePrefab)
                {
                    current_animation = (Instantiate(effectClosePrefab, transform.position, Quaternion.identity) as gzEffect);
                    current_animation.gameObject.SetActive(true);
                    PlaceItemToAnimator();

                    return current_animation.WaitForAnimation(delegate()
                    {
                        ReturnItemFromAnimator();
                        ClearCurrentAnimation();

                        ListenClick(true);
                        CloseItem(false);
                    });
                }
                else
                {
                    ReturnItemFromAnimator();

                    ListenClick(true);
                    CloseItem(false);
                }
            }
            else
            {
                SetItemVisible(false);
            }

            return null;
        }

        /// <summary>
        /// Without a start effect, only OnItemReady fires and the card keeps whatever lock and
        /// click state it had.
        /// </summary>
        protected virtual Coroutine StartUnlockAnimation()
        {
            //********
            if (self_effect)
                self_effect.SetTrigger(triggerStart);
            //********

            if (effectStartPrefab)
            {
                current_animation = (Instantiate(effectStartPrefab, transform.position, Quaternion.identity) as gzEffect);
                // The lock overlay is shown while the card rides the start effect.
                current_animation.transform.parent = cache_parent;
                if (locked_object)
                    locked_object.gameObject.SetActive(true);
                PlaceItemToAnimator();
                current_animation.gameObject.SetActive(true);

                return current_animation.WaitForAnimation(
                        delegate()
                        {
                            ReturnItemFromAnimator();
                            ClearCurrentAnimation();

                            // After unlocking, the card ends face down and clickable, and only
                            // then do listeners learn that it is ready.
                            SetLocked(false);
                            CloseItem(false);
                            ListenClick(true);

                            if (OnItemReady != null)
                                OnItemReady(this);
                        });
            }
            else
            {
                if (OnItemReady != null)
                    OnItemReady(this);
            }

            return null;
        }

        public virtual Coroutine ComleteItem()
        {
            //********
            if (self_effect)
                self_effect.SetTrigger(triggerHide);
            // SetCompleted has no base behaviour; subclasses can use it to record completion.
            SetCompleted(true);
            //********

            if (effectHidePrefab)
            {
                current_animation = (Instantiate(effectHidePrefab, transform.position, Quaternion.identity) as gzEffect);
                current_animation.transform.parent = cache_parent;
                if (back_object)
                    back_object.gameObject.SetActive(false);
                current_animation.gameObject.SetActive(true);
                PlaceItemToAnimator();

                return current_animation.WaitForAnimation(delegate()
                {
                    ReturnItemFromAnimator();
                    ClearCurrentAnimation();

                    if (back_object)
                        back_object.gameObject.SetActive(false);

                    if (complete_object)
                    {
                        // The completed marker is a child of this card, so it is moved to the
                        // card's parent first; otherwise it would be hidden when the card
                        // deactivates.
                        complete_object.parent = transform.parent;
                        complete_object.gameObject.SetActive(true);
                    }
                    // The controller's CheckWinState treats an inactive card as done. This line
                    // runs before OnCompleted so that the check triggered by OnCompleted already
                    // sees this card as finished.
                    gameObject.SetActive(false);

                    OnCompleted();
                });
            }
            else
            {
                if (complete_object)
                {
                    complete_object.parent = transform.parent;
                    complete_object.gameObject.SetActive(true);
                }
                gameObject.SetActive(false);

                OnCompleted();
            }

            return null;
        }

        public virtual bool IsSameItem(mgPair item)
        {
            return (type == item.type);
        }

        public virtual void ListenClick(bool value)
        {
            if (self_clickable_object)
                self_clickable_object.enabled = value;
        }

        public virtual void ReturnItemFromAnimator()
        {
            transform.parent = cache_parent;
            // The scale is reset to one, dropping any scale taken from the effect, so cards must
            // use unit local scale under their parent.
            transform.localScale = Vector3.one;
        }

        public virtual void PlaceItemToAnimator()
        {
            if (current_animation)
            {
                current_animation.transform.parent = cache_parent;
                // The card goes under the effect's place transform when one is set, otherwise
                // under the effect root, so that it follows the animation.
                transform.parent = ((current_animation.place != null) ? current_animation.place : current_animation.transform);
            }
        }

        public virtual void ClearCurrentAnimation()
        {
            if (current_animation)
            {
                Destroy(current_animation.gameObject);
                current_animation = null;
            }
        }

        protected virtual void OnCompleted()
        {
            if (OnItemComplete != null)
                OnItemComplete(this);
        }

        protected virtual void OnOpen()
        {
            if (OnItemOpen != null)
                OnItemOpen(this);
        }

        protected virtual void OnClose()
        {
            if (OnItemClose != null)
                OnItemClose(this);
        }

        /// <summary>
        /// The base card keeps no completion flag, and GetCompleted reports false unless
        /// overridden.
        /// </summary>
        protected virtual void SetCompleted(bool bCompleted)
        {
        }

        protected virtual bool GetCompleted()
        {
            return false;
        }
    }
}
