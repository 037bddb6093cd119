/*
 * Stage asset that shows its prefab by instantiating it under the current level and removes that
 * instance on Close.
 */
using UnityEngine;
using System;

namespace PRIRATIX 
{
	[Serializable]
	public class TutorialStage : ScriptableObject
	{
		[SerializeField] protected Transform _stagePrefab;
		[NonSerialized] Transform CurrentStage;
		
		public Transform StagePrefab
		{
			get
			{
				return _stagePrefab;
			}
			set
			{
				if (_stagePrefab != value)
				{
					_stagePrefab = value;
				}
			}
		}

		public void Show()
		{
			RootObject level = SingletonMB<GameManager>.Instance.GetCurrentLevel();
			// Show overwrites CurrentStage without destroying an earlier instance, so callers such
			// as Tutorial close the previous stage first.
			CurrentStage = Instantiate(_stagePrefab) as Transform;
			if (CurrentStage!=null)
			{				
				if (level != null)
				{
					CurrentStage.parent = level.transform;
				}
				
				CurrentStage.localScale = new Vector3(1,1,1);
			}
		}

		public void Close()
		{
			if (CurrentStage)
			{
				DestroyObject(CurrentStage.gameObject);
				CurrentStage = null;
			}
		}
	}
}
