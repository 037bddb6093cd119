/*
 * Defines a saved game action asset: its scene, an optional scene move, an item it uses or gives,
 * and its dependencies on other actions. The executed state is not stored on the asset. It lives
 * in the profile under Name + "_executed", scoped by SceneName, so renaming an action or changing
 * its scene detaches it from saved progress. CanExecute combines three gates: no running effect
 * animations, the once rule, and every dependency being satisfied. OnExecuted saves the new state
 * before it notifies the actions manager.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Adv
{
    [System.Serializable]
    public class advAction : ScriptableObject
    {
        /// <summary>
        /// One prerequisite. It is satisfied when the referenced action is executed, or when it is
        /// not executed if bNegative is set. A missing Action logs an error and counts as
        /// unsatisfied in both methods, even for a negative dependency.
        /// </summary>
        [System.Serializable]
        public class advActionDependency
        {
            public advAction Action;
            public bool bNegative;

            /// <summary>
            /// Uses IsExecuted, so a referenced action with running animations counts as not
            /// executed. For a negative dependency, that makes the dependency satisfied.
            /// </summary>
            public bool IsDependencyExecuted()
            {
                if (Action)
                {
                    return bNegative ? !Action.IsExecuted() : Action.IsExecuted();
                }

                Debug.LogError("advActionDependency.Action = null");
                return false;
            }
            /// <summary>
            /// Applies the same rule to the saved state only, ignoring running animations.
            /// </summary>
            public bool GetDependencyExecuted()
            {
                if (Action)
                {
                    return bNegative ? !Action.GetExecuted() : Action.GetExecuted();
                }

                Debug.LogError("advActionDependency.Action = null");
                return false;
            }
        }

        [SerializeField]
        protected string _name = "NewAction";
        public string Name
        {
            get { return _name; }
            set
            {
                if (_name != value)
                {
                    _name = value;
                }
            }
        }

        [SerializeField]
        protected string _sceneName = "UnknownScene";
        public string SceneName
        {
            get { return _sceneName; }
            set
            {
                if (_sceneName != value)
                {
                    _sceneName = value;
                }
            }
        }

        [SerializeField]
        protected string _moveToSceneName = "NULL";
        public string MoveToSceneName
        {
            get
            {
                return _moveToSceneName;
            }
            set
            {
                if (_moveToSceneName != value)
                {
                    _moveToSceneName = value;
                }
            }
        }
        /// <summary>
        /// The literal "NULL" in MoveToSceneName means no move. For example, with "NULL" bMove
        /// reads false. Setting bMove = true stores "", so bMove then reads true while the target
        /// scene is still blank. Setting it false writes "NULL" back.
        /// </summary>
        public bool bMove
        {
            get
            {
                return _moveToSceneName != "NULL";
            }
            set
            {
                if (value != bMove)
                {
                    MoveToSceneName = value ? string.Empty : "NULL";
                }
            }
        }

        [SerializeField]
        protected bool _moveZoom = false;
        public bool bMoveZoom
        {
            get
            {
                return _moveZoom;
            }
            set
            {
                if (_moveZoom != value)
                {
                    _moveZoom = value;
                }
            }
        }

        [SerializeField]
        protected bool _bImportant = true;
        public bool IsImportant
        {
            get { return _bImportant; }
            set
            {
                if (_bImportant != value)
                {
                    _bImportant = value;
                }
            }
        }

        [SerializeField]
        protected bool _bOnce = true;
        public bool IsOnce
        {
            get { return _bOnce; }
            set
            {
                if (_bOnce != value)
                {
                    _bOnce = value;
                }
            }
        }

        [SerializeField]
        protected bool _bSwitch = false;
        public bool IsSwitch
        {
            // A switch toggles between executed and not executed. Once overrides the stored switch
            // flag, so a once action never reads as a switch.
            get { return _bSwitch && !IsOnce; }
            set
            {
                if (_bSwitch != value)
                {
                    _bSwitch = value;
                }
            }
        }

        [SerializeField]
        protected advInventoryItem _useItem;
        public advInventoryItem UseItem
        {
            get { return _useItem; }
            set
            {
                if (_useItem != value)
                {
                    _useItem = value;
                }
            }
        }
        /// <summary>
        /// Предмет, выполняющийся при ипользовании UseItem
        /// </summary>
        [System.NonSerialized]
        public advInventoryItem UsedItem = null;

        [SerializeField]
        protected advInventoryItem _recieveItem;
        public advInventoryItem RecieveItem
        {
            get { return _recieveItem; }
            set
            {
                if (_recieveItem != value)
                {
                    _recieveItem = value;
                }
            }
        }

        /// <summary>
        /// Количество выполняемых анимаций в данный момент
        /// </summary>
        [System.NonSerialized]
        public int AnimationCount = 0;

        [SerializeField]
        protected List<advActionDependency> _actionDependencies = new List<advActionDependency>();
        public List<advActionDependency> ActionDependencies
        {
            get { return _actionDependencies; }
        }

        /// <summary>
        /// Resets hideFlags to None each time the asset is enabled, so it is not hidden in the
        /// editor or left out of saving.
        /// </summary>
        public void OnEnable()
        {
            hideFlags = HideFlags.None;
        }

        /// <summary>
        /// Example: action "OpenDoor" in scene "Hall" stores the key "OpenDoor_executed" among
        /// Hall's local variables. GetExecuted must read it back with the same Name and SceneName.
        /// </summary>
        public void SetExecuted(bool bExecuted)
        {
            PRIRATIX.Profile.SaveLocalVar(Name + "_executed", bExecuted, SceneName);
        }
        /// <summary>
        /// Возвращает сохраненное состояние
        /// </summary>
        /// <returns></returns>
        public bool GetExecuted()
        {
            var defaultVal = true;
            return PRIRATIX.Profile.LoadLocalVar<bool>(Name + "_executed", SceneName) == defaultVal;
        }
        /// <summary>
        /// Возвращает состояние для использования в игре
        /// </summary>
        /// <returns></returns>
        public bool IsExecuted()
        {
            // While AnimationCount is non-zero, the action reads as not executed even if it is
            // saved as executed, so dependents wait for its effects to finish.
            return GetExecuted() && AnimationCount == 0;
        }

        /// <summary>
        /// Вызывается диспетчером после выполнения действия
        /// </summary>
        public void OnExecuted()
        {
            // Switch actions flip their state; all other actions are marked executed. IsExecuted
            // is read here, so a switch whose effect is still counted reads as not executed and
            // gets set to executed.
            SetExecuted(IsSwitch ? !IsExecuted() : true);
            advActionsManager.GetInstance().ActionExecuted(this);
        }

        /// <summary>
        /// Проверяет, возможно ли выполнить действие в данный момент
        /// </summary>
        /// <returns></returns>
        public bool CanExecute()
        {
            // An effect still counted for this action blocks a new execution.
            if (AnimationCount != 0) return false;

            return _CanExecute();
        }

        /// <summary>
        /// Checks the once rule and the dependencies without the animation gate. Every dependency
        /// is evaluated even after one fails. An empty dependency list lets the action run.
        /// </summary>
        public bool _CanExecute()
        {
            if (IsOnce && GetExecuted()) return false;

            bool bCanExecute = true;

            foreach (var dependency in _actionDependencies)
            {
                bCanExecute = bCanExecute && dependency.IsDependencyExecuted();
            }
            return bCanExecute;
        }
    }
}
