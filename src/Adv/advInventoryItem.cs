/*
 * Defines a serializable inventory item asset with a name, a localization term for its display
 * name, a prefab to instantiate, how many parts make it whole, and a save key; only the adding
 * order is left out of serialization.
 */
using UnityEngine;

namespace Adv
{
	[System.Serializable]
	public class advInventoryItem : ScriptableObject
	{
		[SerializeField]
		protected string _name = "NewItem";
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
		protected string _displayNameID = string.Empty;
		public string DisplayNameID
		{
			get {
				return _displayNameID;
			}
			set {
				if (_displayNameID != value) {
					_displayNameID = value;
				}
			}
		}
		
		[SerializeField]
		protected Transform _itemPrefab;
		public Transform ItemPrefab
		{
			get {
				return _itemPrefab;
			}
			set {
				if (_itemPrefab != value) {
					_itemPrefab = value;
				}
			}
		}
		
		[SerializeField]
		protected int _totalCount = 1;
		public int TotalCount
		{
			get {
				return _totalCount;
			}
			set {
				if (_totalCount != value) {
					_totalCount = value;
				}
			}
		}
		
		[SerializeField]
		protected string _saveName = string.Empty;
		public string SaveName
		{
			get {
				return _saveName;
			}
			set {
				if (_saveName != value) {
					_saveName = value;
				}
			}
		}
		
		
		/// <summary>
		/// This is a runtime-only ordering value, so it is not stored with the asset data.
		/// </summary>
		[System.NonSerialized]
		protected int _addingOrder;
		public int AddingOrder
		{
			get {
				return _addingOrder;
			}
			set {
				_addingOrder = value;
			}
		}
	}
}
