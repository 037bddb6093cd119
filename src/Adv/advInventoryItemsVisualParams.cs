/*
 * Holds the shared settings the item container reads when building visuals: the collider size, the
 * flight effects, the slot prefab and a sprite depth offset.
 */
using UnityEngine;
using PRIRATIX;

namespace Adv
{
	public class advInventoryItemsVisualParams : MonoBehaviour
	{
		[Tooltip("Размер итема.")]
		public Vector2 ItemSize;

		[Tooltip("Эффект полета итема в инвентарь при получении.")]
		public gzEffect ItemAddEffect;

		[Tooltip("Эффект полета итема в инвентарь при возврате.")]
		public gzEffect ItemReturnEffect;

		[Tooltip("Префаб плейсхолдера для итема.")]
		public GameObject ItemPlacePrefab;

		[Tooltip("Смещение сортировки для итемов относительно подложки инвентаря. Чтобы итемы всегда были поверх подложки.")]
		public int DSortItems = 100;
		
		//----------------------------
		
		void Start () {
		
		}
	}
}
