using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using PRIRATIX;

namespace Adv
{
	/// <summary>
	/// Asset holding every scene action, grouped by scene name, plus a global lock on running
	/// actions and events for when an action starts and finishes its effects.
	/// </summary>
	[Serializable]
	public class advActionsManager : ScriptableObject , ISerializationCallbackReceiver 
	{
		[SerializeField]
		public int showPosition;
	    /// <summary>
	    /// Set by the constructor and filled lazily from the references asset in GetInstance.
	    /// </summary>
	    private static advActionsManager _instance;

		[System.NonSerialized]
		public bool LockActionsExecute_Editor;

		/// <summary>
		/// Runtime part of the lock; the getter also counts LockActionsExecute_Editor.
		/// </summary>
		private bool _LockActionsExecute;

		private Dictionary<string, List<advAction>> _actions = new Dictionary<string, List<advAction>>();

		/// <summary>
		/// Хранит все действия, используется только для сериализации в проекте.
		/// </summary>
		[SerializeField]
		List<advAction> SerializedActions = new List<advAction>();

        private advActionsManager()
        {
            _instance = this;
        }

	    /// <summary>
		/// Вызывается при выполнении действия.
	    /// </summary>
		public delegate void ActionExecuteHandler(advAction action);
		/// <summary>
		/// Raised once per executed action, while AnimationCount is held above zero.
		/// </summary>
		public static event ActionExecuteHandler OnActionExecute;
		/// <summary>
		/// Raised whenever an action's animation counter drops to zero or below.
		/// </summary>
		public static event ActionExecuteHandler OnActionExecuteFinish;
		// Вызывается после разблокировки всех действий.
		public delegate void UnlockActionsExecute();
		public static event UnlockActionsExecute OnUnlockActionsExecute;

		/// <summary>
		/// Хранит действия.
		/// </summary>
		public Dictionary<string, List<advAction>> Actions
		{
			get
			{
				// Non-null unless OnAfterDeserialize has cleared it; a null value means the
				// dictionary must be rebuilt from SerializedActions.
				if (_actions != null)
				{
					return _actions;
				}
				else
				{
					if (SerializedActions == null)
					{
						return null;
					}
					// Assign before the loop: AddActionToDictionary reads Actions, which would
					// otherwise rebuild again.
					_actions = new Dictionary<string, List<advAction>>();
					foreach (advAction action in SerializedActions)
					{
						// Null entries or entries without a scene name are logged and left out of
						// the dictionary but stay in SerializedActions.
						if (action == null)
						{
							Debug.LogError("Ошибка при десериализации класса advActionsManager action == null", this);
						}
						else if (action.SceneName == null)
						{
							Debug.LogError("Ошибка при десериализации класса advActionsManager SceneName == null", this);
						}
						else
						{
							AddActionToDictionary(action);
						}
					}
					return _actions;
				}
			}
			set { _actions = value; }
		}

		/// <summary>
		/// Десериализует Actions.
		/// </summary>
		public void OnAfterDeserialize()
		{
			// Actions
			Actions = null;
		}

		/// <summary>
		/// Сериализует Actions, но ничего не делает, переменные и так хранятся уже сериализованные.
		/// </summary>
		public void OnBeforeSerialize()
		{
		}

		/// <summary>
		/// Получает менеджер действий.
		/// </summary>
		public static advActionsManager GetInstance()
		{
			if (_instance == null)
			{
				// Falls back to the references asset; GetInstance logs an error and returns null
				// if none is set there.
				_instance = AdvGame.GetReferences().advActionsManager;
				if (_instance == null)
				{
					Debug.LogError("Не задан advActions Manager", AdvGame.GetReferences());
				}
            
			}
			return _instance;
		}

		/// <summary>
		/// Add action to the Dictionary.
		/// </summary>
		private void AddActionToDictionary(advAction action)
		{
			if (!Actions.ContainsKey(action.SceneName))
			{
				Actions.Add(action.SceneName, new List<advAction>());
			}
			Actions[action.SceneName].Add(action);
		}

		/// <summary>
		/// Возвращает действие по SceneName и названию действия.
		/// </summary>
		public advAction GetAction(string SceneName, string ActionName)
		{
			if (!this.Actions.ContainsKey(SceneName))
			{
				return null;
			}

			// Holds only the first action with a matching name; later duplicates are never
			// returned.
			List<advAction> Actions = this.Actions[SceneName];
			foreach (advAction action in Actions)
			{
				if (action.Name == ActionName)
				{
					return action;
				}
			}
			return null;
		}

		/// <summary>
		/// Возвращает все действия локации.
		/// </summary>
		public List<advAction> GetLocationActions(string SceneName)
		{
			if (!Actions.ContainsKey(SceneName))
			{
				return null;
			}
			return Actions[SceneName];
		}

		/// <summary>
		/// Возвращает SceneName всех действий.
		/// </summary>
		public string[] GetAllLocations()
		{
			string[] locations = new string[Actions.Count];
			Actions.Keys.CopyTo(locations, 0);
			return locations;
		}

		/// <summary>
		/// Вызывается после выполнения действия для всех эффектов.
		/// </summary>
		public void ActionExecuted(advAction action)
		{
			// Holding the counter up while handlers run keeps a handler's own
			// AddActionAnimation/EndActionAnimation pair from raising the finish event early. If
			// no handler adds an animation, the finish event fires straight after OnActionExecute.
			action.AnimationCount++;

			if (OnActionExecute != null)
			{
				OnActionExecute(action);
			}

			action.AnimationCount--;
			CheckActionAnimationFinished(action);
		}

		/// <summary>
		/// Проверяет, нужен ли предмет в каком либо из действий нужных для выполнения.
		/// </summary>
		public bool IsItemNeeded(advInventoryItem item)
		{
			// Scans SerializedActions, so actions skipped at rebuild because of a null scene name
			// still count.
			foreach (advAction action in SerializedActions)
			{
				if (action != null && action.UseItem == item && !action.GetExecuted() && action.IsImportant)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Проверяет, можно ли использовать предмет в текущей сцене.
		/// </summary>
		public bool IsItemCanUsedInCurrentScene(advInventoryItem item)
		{
			// Only actions whose holders are in the loaded scene are considered.
			advActionMB[] actionsMB = GameObject.FindObjectsOfType<advActionMB>();
			for (int i = 0; i < actionsMB.Length; i++)
			{
				if (actionsMB[i].Action && actionsMB[i].Action.UseItem == item && actionsMB[i].Action.IsImportant && actionsMB[i].Action._CanExecute())
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Добавляет анимацию к хранению действия для дальнейшего отследивания конца анимации.
		/// </summary>
		public void AddActionAnimation(advAction action)
		{
			// Each call must be matched by one EndActionAnimation, or the finish event never
			// fires.
			action.AnimationCount++;
		}

		/// <summary>
		/// Уменьшает счётчик анимаций действия, необходимо указывать во всех случаях после анимаций в действии,
		/// но при выполнении не всех который нужно выполнить пока.
		/// </summary>
		public void EndActionAnimation(advAction action)
		{
			action.AnimationCount--;
			CheckActionAnimationFinished(action);
		}

		/// <summary>
		/// Проверяет, закончилось ли выполнение действия (больше нет анимаций действия).
		/// </summary>
		private void CheckActionAnimationFinished(advAction action)
		{
			// Проверка, есть ли ещё не закончившиеся анимации
			if (action.AnimationCount <= 0)
			{
				if (OnActionExecuteFinish != null)
				{
					OnActionExecuteFinish(action);
				}
			}
			// The finish event has already been raised at this point, even for a negative count.
			if (action.AnimationCount < 0)
			{
				Debug.LogError("action.AnimationCount < 0");
			}
		}

		/// <summary>
		/// Возращает объект содержащий акшн.
		/// </summary>
		public static advActionMB GetActionMB(advAction action)
		{
			if (action != null)
			{
				advActionMB[] actionsMB = FindObjectsOfType(typeof (advActionMB)) as advActionMB[];
				foreach (advActionMB actionMB in actionsMB)
				{
					if (actionMB.Action == action)
					{
						return actionMB;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Удаляет action.
		/// </summary>
		public void RemoveAction(advAction action)
		{
			// Throws if the action's scene has no entry in the dictionary. An empty scene list is
			// dropped so GetAllLocations lists no empty scenes.
			SerializedActions.Remove(action);
			string SceneName = action.SceneName;
        
			List<advAction> Actions = this.Actions[SceneName];
			Actions.Remove(action);
			if (Actions.Count == 0)
			{
				this.Actions.Remove(SceneName);
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether this <see cref="advActionsManager"/> lock actions execute.
		/// </summary>
		public bool LockActionsExecute 
		{
			get { return _LockActionsExecute || LockActionsExecute_Editor; }
			set {
					// Setting false raises OnUnlockActionsExecute every time, even if it was
					// already false or the editor lock still holds.
					_LockActionsExecute = value;
					if (!_LockActionsExecute)
					{
						if (OnUnlockActionsExecute != null)
						{
							OnUnlockActionsExecute();
						}
					}
				}
		}

		/// <summary>
		/// Ждёт разблокировки всех действий и только потом вызывает делегат.
		/// </summary>
		public IEnumerator CheckActionsUnlock(UnlockActionsExecute dlg)
		{
			if (GetInstance().LockActionsExecute)
			{
				// If locked, the delegate runs at least one frame later; if unlocked, it runs at
				// once.
				yield return null;
				while (true)
				{
					if (!GetInstance().LockActionsExecute)
					{
						break;
					}
					yield return null;
				}
			}

			if (dlg != null)
			{
				dlg();
			}
		}
	}
}
