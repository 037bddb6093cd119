/*
 * Achievement slot in a collection view: progress-bar object and star objects.
 */
using UnityEngine;
using System.Collections.Generic;
using I2.Loc;

namespace PRIRATIX{
	public class AchievementPlace : CollectionItemPlace
	{
		public GameObject ItemProgress;
		
		public List<GameObject> ItemStars = new List<GameObject>();
	}
}
