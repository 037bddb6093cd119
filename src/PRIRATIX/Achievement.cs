using UnityEngine;
using System;
using I2.Loc;

namespace PRIRATIX{
	/// <summary>
	/// An achievement whose progress is stored in the profile, under the collection name, or
	/// "Collection_" when there is none.
	/// </summary>
	[Serializable]
	public class Achievement : CollectionItem
	{
		/// <summary>
		/// Если флаг равен true, мы можем накопить нужное значение криво, после этого будет выполняем условие, если флаг равен false то накопить значение можно только прямо.
		/// </summary>
		[SerializeField]
		protected bool _isProgress = false;
		/// <summary>
		/// Значение, которое достигает игрок, для выполнения условия.
		/// </summary>
		[SerializeField]
		protected int _conditionValue = 0;
		
		[SerializeField]
		protected bool _isHidden;
		
		//если isSecret то и если !isHidden, то будет отображаться hintSprite.
		[SerializeField]
		protected bool _isSecret;
		
		/// <summary>
		/// Определяет является ли ачивка накопительной. 
		/// Если флаг равен true, мы можем накопить нужное значение криво, после этого будет выполняем условие, если флаг равен false то накопить значение можно только прямо.
		/// </summary>
		public bool IsProgress
		{
			get
			{
				return _isProgress;
			}
			set
			{
				if (_isProgress != value)
					_isProgress = value;
			}
		}
		/// <summary>
		/// Значение, которое должен набрать пользователь, для выполнения условия.
		/// </summary>
		public int ConditionValue
		{
			get
			{
				return _conditionValue;
			}
			set
			{
				if (_conditionValue != value)
					_conditionValue = value;
			}
		}
		/// <summary>
		/// Значение, которое достигает игрок, для выполнения условия.
		/// </summary>
		public int ProgressValue
		{
			get
			{
				string textKey = _name + "_ProgressValue";
				string prof = _collection != null? _collection.Name : "Collection_";
				return Profile.LoadLocalVar<int>(textKey, prof);
			}
			// Every write saves the value and sets the collected state to value >= ConditionValue;
			// lowering the value can un-collect the achievement.
			set
			{
				string textKey = _name + "_ProgressValue";
				string prof = _collection != null? _collection.Name : "Collection_";
				Profile.SaveLocalVar(textKey, value, prof);
				
				// The change event fires only while the goal is not reached; the final step is
				// reported through collection instead.
				if (value < _conditionValue && OnItemValueChange!=null)
				{
					OnItemValueChange(this);
				}

				// Завершаем ачивку
				if (_collection!=null)
				{
					_collection.SetItemCollected(this, value >= _conditionValue);
				}
				else
				{
					Collected = (value >= _conditionValue);
				}
			}
		}
		
		/// <summary>
		/// Является ли предмет скрытым.
		/// Если предмет является скрытым, он не расскрывается на визуальной стороне.
		/// Если предмет является скрытым, он является типа "пасхалкой". 
		/// </summary>
		public bool IsHidden
		{
			get
			{
				return _isHidden;
			}
			set
			{
				if (_isHidden != value)
					_isHidden = value;
			}
		}
		
		public bool IsSecret
		{
			get
			{
				return _isSecret;
			}
			set
			{
				if (_isSecret != value)
					_isSecret = value;
			}
		}
		
		public delegate void ItemValueChangeHandler(Achievement item);
		
		public static event ItemValueChangeHandler OnItemValueChange;
	}
}
