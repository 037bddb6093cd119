/*
 * Binds an advAction asset to a scene object and decides how it runs: at startup, automatically
 * once executable, by click, by dropping the required item, or only from code. Every path ends in
 * Execute, which waits through the manager while execution is locked. It then rechecks CanExecute,
 * plays an AudioSource and calls Action.OnExecuted. The manager's finish event, raised after each
 * action, refreshes whether the clickable is enabled and retries auto-execution. The component
 * also sets hover cursors or gamepad icons, shows item hints, and can walk the dependency graph to
 * test or force prerequisites.
 */
using System;
using System.Collections;
using PRIRATIX;
using UnityEngine;

namespace Adv
{
    public class advActionMB : MonoBehaviour
    {
        [SerializeField]
        public bool DefaultCursor = true;
        [SerializeField]
        private advAction _action;
        [SerializeField]
        public bool ExecuteAtStartup = false;
        /// <summary>
        /// Like ExecuteAtStartup, AutoExecute and ManualExecute keep OnEnable from wiring the click
        /// handler. ManualExecute also skips the drop zone, so the action runs only when code calls
        /// Execute.
        /// </summary>
        public bool AutoExecute = false;
        public bool ManualExecute = false;
        public string UseItemHint = string.Empty;
        /// <summary>
        /// A positive count is passed to ShowTutorialPanel with the hint; zero or less uses the
        /// plain overload.
        /// </summary>
        public int hintCount = 0;

        public bool bReceiveItemWithPanel = false;

        /// <summary>
        /// Да - действия будут скрыты в режиме одиночного запуска уровня,
        /// кликнуть/активировать не получится. 
        /// Нет - при запуске сцен в режиме одиночного запуска уровня 
        /// действия будут работать как обычно.
        /// </summary>
        public bool bDisableInSingleLevelMode = false;
        /// <summary>
        /// In single-level mode, Start marks the action executed without checking CanExecute or
        /// playing sound.
        /// </summary>
        public bool PreExecuteInSingleLevelMode = false;
        [SerializeField]
        protected bool _bNeedSound = true;
        /// <summary>
        /// Можно блокировать звук, исходящий вместе с анимацией этого действия
        /// </summary>
        public bool NeedSound
        {
            get { return _bNeedSound; }
            set
            {
                if (_bNeedSound != value)
                {
                    _bNeedSound = value;
                }
            }
        }

        /// <summary>
        /// Reads the asset's name when an action is set, else the game object's name. Setting
        /// renames both so they stay equal, which effect components rely on when they match actions
        /// by name.
        /// </summary>
        public string Name
        {
            get { return Action != null ? Action.Name : name; }
            set
            {
                name = value;
                if (Action != null)
                {
                    Action.Name = value;
                }
            }
        }

        /// <summary>
        /// Assigning a different action renames the game object to that action's Name.
        /// </summary>
        public advAction Action
        {
            get { return _action; }
            set
            {
                if (_action != value)
                {
                    _action = value;
                    name = _action.Name;
                }
            }
        }

        private ClickableObject clickable;
        private DropZone drop;
        /// <summary>
        /// Set for one frame around an auto-execution, so finish events raised meanwhile neither
        /// refresh the clickable nor start a second auto-execution.
        /// </summary>
        private bool bAutoEceted = false;

        IEnumerator Start()
        {
            // Runs the finish handler once at startup. Handlers were wired in OnEnable, which runs
            // before Start, so this sets the clickable's state and starts auto-execution if it is
            // already possible.
            OnActionExecuteFinish(null);

            if (ExecuteAtStartup)
            {
                if (Action == null)
                {
                    Debug.LogError(name + ": advActionMB.Action = null", this);
                }
                else
                {
                    if(Action.CanExecute())
                    {
                        // Waiting for the end of the frame lets other objects finish their own
                        // Start first. Execute rechecks CanExecute afterwards.
                        yield return new WaitForEndOfFrame();
                        Execute();
                    }
                }
            }

            if (PreExecuteInSingleLevelMode && SingletonMB<GameManager>.Instance.IsSingleLevelMode && Action)
            {
                Action.OnExecuted();
            }
            yield break;
        }
        GamepadZoneIcon _gamepadIcon = null;

        /// <summary>
        /// Accepts the drop only when the action needs an item, can run, and the dragged object's
        /// name equals UseItem.Name; otherwise it returns false. The inventory item from the
        /// dragged visual, if any, is stored in UsedItem before Execute.
        /// </summary>
        private bool OnDrop(DragableObject obj, DropZone zone)
        {
            if (_gamepadIcon != null)
            {
                _gamepadIcon.OnButtonDropClick();
            }

            if (Action == null)
            {
                Debug.LogError(name + ": advActionMB.Action = null", this);
                return false;
            }

            if (Action.UseItem == null)
            {
                return false;
            }

            if (!Action.CanExecute())
            {
                return false;
            }

            if (obj.name != Action.UseItem.Name)
            {
                return false;
            }

            advInventoryItem invitem = null;
            var itemvis = obj.GetComponent<advInventoryItemVisual>();
            if (itemvis)
            {
                invitem = itemvis.InventoryItem;
            }

            Action.UsedItem = invitem;
            Execute();
            if (invitem != null)
            {
                // With a gamepad enabled, DragContinue is not set. Otherwise dragging continues if
                // the manager says the item can still be used in this scene.
                if (!SingletonMB<GamepadManager>.Instance.IsGamepadEnabled && advActionsManager.GetInstance().IsItemCanUsedInCurrentScene(invitem))
                {
                    obj.DragContinue = true;
                }
            }
            return true;
        }

        /// <summary>
        /// Handlers are wired here and removed in OnDisable, so a disabled object ignores clicks,
        /// drops and finish events.
        /// </summary>
        void OnEnable()
        {
            advActionsManager.OnActionExecuteFinish += OnActionExecuteFinish;
            bool bUseItem = Action.UseItem != null;
          
            bool bClickable = !ExecuteAtStartup && !AutoExecute && !ManualExecute;

            if (bClickable)
            {
                clickable = GetComponent<ClickableObject>();
                if (clickable == null)
                {
                    Debug.LogError(name + ": Object must contain ClickableObject component", this);
                }
                else
                {
                    clickable.OnClick += OnClick;
                    clickable.OnZoneOver += OnZoneOver;
                }
            }

            // An item action gets a drop zone even when it is also clickable. Clicking it then
            // only shows the hint (see OnClick).
            if (bUseItem && !ManualExecute)
            {
                drop = GetComponent<DropZone>();
                if (drop == null)
                {
                    Debug.LogError(name + ": Object must contain DropZone component", this);
                }
                else
                {
                    drop.OnDrop += OnDrop;
                }
            }
        }

        void OnDisable()
        {
            advActionsManager.OnActionExecuteFinish -= OnActionExecuteFinish;
            if (clickable != null)
            {
                clickable.OnClick -= OnClick;
                clickable.OnZoneOver -= OnZoneOver;
            }
            if (drop != null)
            {
                drop.OnDrop -= OnDrop;
            }
        }

        void OnActionExecuteFinish(advAction action)
        {
            if (bAutoEceted)
            {
                return;
            }
            if (clickable != null)
            {
                // The click target is enabled only while the action can execute, and this is
                // re-evaluated after every finished action.
                clickable.enabled = CanExecute();
            }

            CheckAutoExecuteAction();
        }

        void CheckAutoExecuteAction()
        {
            if (AutoExecute && CanExecute())
            {
                StartCoroutine(AutoExecuteLate());
            }
        }

        IEnumerator AutoExecuteLate()
        {
            yield return new WaitForEndOfFrame();
            if (Action != null)
            {
                bAutoEceted = true;

                // Started before Execute, so the flag resets on the next frame even when execution
                // is deferred by the unlock wait.
                StartCoroutine(AutoExecuteCompleted());

                if (Action.UseItem != null)
                {
                    Debug.LogError("Action with AutoExecute == true mustn't use item", this);
                    Execute();
                }
                else
                {
                    Execute();
                }
            }
        }

        IEnumerator AutoExecuteCompleted()
        {
            yield return null;
            bAutoEceted = false;
        }

        /// <summary>
        /// A click on an item action never executes it. The click shows the use hint and counts as
        /// handled only if a hint exists. For other actions, the click is handled only when the
        /// action can run.
        /// </summary>
        private bool OnClick(ClickableObject obj)
        {
            if (Action == null)
            {
                Debug.LogError(name + ": advActionMB.Action = null", this);
                return false;
            }
            if (_gamepadIcon != null)
            {
                _gamepadIcon.OnButtonClick();
            }

            if (Action.UseItem != null)
            {
                return OnNeedItem();
            }
            if (!Action.CanExecute())
            {
                return false;
            }

            Execute();
            return true;
        }

        public GamepadZoneIcon GamepadIcon
        {
            get { return _gamepadIcon; }
        }

        /// <summary>
        /// Cursor priority: use item, then receive item, then scene move (Zoom or Forward), else
        /// the default action cursor. With a gamepad enabled and a cursor that has a gamepad icon,
        /// an icon object is created on this transform instead, once per hover; leaving the zone
        /// destroys it. Returns true whenever DefaultCursor is set.
        /// </summary>
        private bool OnZoneOver(GestureObjectBase obj, bool bOver)
        {
            bool bProcessed = false;
            if (DefaultCursor)
            {
                if (!bOver)
                {
                    if (_gamepadIcon)
                    {
                        UnityEngine.Object.DestroyObject(_gamepadIcon.gameObject);
                    }
                    PlayerCursor.ResetCursor();
                }
                else if (Action != null)
                {
                    PRIRATIX.Cursor cursor = null;
                    if (Action.UseItem != null)
                    {
                        cursor = CursorsManager.GetCursor("ItemAction");
                    }
                    else if (Action.RecieveItem != null)
                    {
                        cursor = CursorsManager.GetCursor("Take");
                    }
                    else if (Action.bMove)
                    {
                        cursor = CursorsManager.GetCursor(Action.bMoveZoom ? "Zoom" : "Forward");
                    }
                    else
                    {
                        cursor = CursorsManager.GetCursor("DefaultAction");
                    }

                    if (cursor)
                    {
                        if (!SingletonMB<GamepadManager>.Instance.IsGamepadEnabled || !cursor.GamepadIcon)
                        {
                            SingletonMB<PlayerCursor>.Instance.SetCursor(cursor);
                        }
                        else if (_gamepadIcon == null)
                        {
                            _gamepadIcon = GamepadZoneIcon.Create(cursor.GamepadIcon, this.transform, new Vector3(0, 0, 0));
                        }
                    }
                }
                bProcessed = true;
            }
            return bProcessed;
        }

        private bool OnNeedItem()
        {
            bool bProcessed = false;
            // An empty hint shows nothing and returns false.
            if (UseItemHint != string.Empty)
            {
                if (hintCount > 0)
                {
                    SingletonMB<GameManager>.Instance.ShowTutorialPanel(UseItemHint, hintCount, true);
                }
                else
                {
                    SingletonMB<GameManager>.Instance.ShowTutorialPanel(UseItemHint);
                }
                bProcessed = true;
            }
            return bProcessed;
        }
        /// <summary>
        /// Перетаскивание неверного предмета
        /// </summary>
        /// <param name="obj"></param>
        public void OnWrongItemUse(DragableObject obj)
        {
            // Uses the global adventure parameters. It shows the wrong-item hint if one is set,
            // passing its count when positive, and spawns the configured effect on this object.
            if (gzApplication.AdventureParams != null)
            {
                if (gzApplication.AdventureParams.WrongItemHintID != string.Empty)
                {
                    if (gzApplication.AdventureParams.WrongHintCount > 0)
                    {
                        SingletonMB<GameManager>.Instance.ShowTutorialPanel(gzApplication.AdventureParams.WrongItemHintID, gzApplication.AdventureParams.WrongHintCount, true);
                    }
                    else
                    {
                        SingletonMB<GameManager>.Instance.ShowTutorialPanel(gzApplication.AdventureParams.WrongItemHintID);
                    }
                }
                if (gzApplication.AdventureParams.WrongHintEffectPrefab != null)
                {
                    gzEffect.InstantiateEffect(gzApplication.AdventureParams.WrongHintEffectPrefab, this.transform, true, true);
                }
            }
        }


        /// <summary>
        /// While the manager locks execution, as effects with PauseGameplay do, the run waits in a
        /// coroutine on this component until unlock. _Execute then rechecks CanExecute, because the
        /// state may have changed while waiting.
        /// </summary>
        public void Execute()
        {
            if (advActionsManager.GetInstance().LockActionsExecute)
            {
                WaitForUnlock(() => _Execute());
            }
            else
            {
                _Execute();
            }
        }

        private void _Execute()
        {
            // This check also applies the single-level-mode block, not only the asset's own rules.
            if (!CanExecute()) return;
            if (Action)
            {
                var audio = GetComponent<AudioSource>();
                if (audio != null)
                {
                    audio.Play();
                }

                Action.OnExecuted();
            }
            else
            {
                Debug.LogError("advActionMB.Action = null", this);
            }
        }

        /// <summary>
        /// Adds the single-level-mode block to the asset's own check. A missing action logs an
        /// error and returns false.
        /// </summary>
        public bool CanExecute()
        {
            if (!Action)
            {
                Debug.LogError("advActionMB.Action = null", this);
                return false;
            }

            if (bDisableInSingleLevelMode && SingletonMB<GameManager>.Instance.IsSingleLevelMode)
            {
                return false;
            }

            return Action.CanExecute();
        }

        /// <summary>
        /// Recursively tests whether every dependency could be brought about. A dependency passes
        /// if its action can run now or its own dependencies can, and, if it uses an item, the
        /// player has that item. Example: A needs B and B needs C; if B cannot run but C can, B
        /// passes unless it uses an item the player lacks. A dependency with no action or no
        /// registered advActionMB fails the whole check. An action listed twice in the same list
        /// passes the second time without a recheck.
        /// </summary>
        public bool DependencyCanExecute()
        {
            bool bCanExecute = true;
            if (!Action)
            {
                Debug.LogError("advActionMB.Action = null", this);
            }
            else
            {
                var list = new System.Collections.Generic.List<advAction>();
                foreach (var dependency in Action.ActionDependencies)
                {
                    bool bCanDependExecute = false;
                    var dependAction = dependency.Action;
                    var dependActionMB = advActionsManager.GetActionMB(dependAction);

                    if (dependAction && dependActionMB)
                    {
                        if (list.Contains(dependAction))
                        {
                            bCanDependExecute = true;
                        }
                        else
                        {
                            list.Add(dependAction);

                            if (dependAction.CanExecute())
                            {
                                bCanDependExecute = true;
                            }
                            else
                            {
                                bCanDependExecute = dependActionMB.DependencyCanExecute();
                            }
                            bCanDependExecute = bCanDependExecute &&
                                (dependAction.UseItem == null || advInventoryManager.LoadPlayerHaveItem(dependAction.UseItem));
                        }
                    }
                    if (!bCanDependExecute)
                    {
                        bCanExecute = false;
                        break;
                    }
                }
            }

            return bCanExecute;
        }
        /// <summary>
        /// Works depth-first. Each prerequisite not yet saved as executed first has its own
        /// prerequisites run, and is then run through Execute, so locks still defer it and
        /// CanExecute still applies. Entries with no action or component are skipped, as are
        /// repeats within this list.
        /// </summary>
        public void DependencyExecute()
        {
            if (!Action)
            {
                Debug.LogError("advActionMB.Action = null", this);
            }
            else
            {
                var list = new System.Collections.Generic.List<advAction>();
                foreach (var dependency in Action.ActionDependencies)
                {
                    var dependAction = dependency.Action;
                    var dependActionMB = advActionsManager.GetActionMB(dependAction);
                    if (dependAction && dependActionMB && !dependAction.GetExecuted() && !list.Contains(dependAction))
                    {
                        list.Add(dependAction);
                        dependActionMB.DependencyExecute();
                        dependActionMB.Execute();
                    }
                }
            }
        }

        /// <summary>
        /// Runs the manager's unlock check as a coroutine on this component, so deactivating or
        /// destroying the object drops the pending call.
        /// </summary>
        public Coroutine WaitForUnlock(advActionsManager.UnlockActionsExecute dlg)
        {
            return StartCoroutine(advActionsManager.GetInstance().CheckActionsUnlock(dlg));
        }
    }
}
