/*
 * Activates InventoryWide on wide screens and Inventory otherwise. The check runs on Awake, and
 * again on every scene load or menu load while the component is enabled.
 */
using PRIRATIX;
using UnityEngine;

public class InventorySelector : MonoBehaviour
{
	public GameObject InventoryWide;
	public GameObject Inventory;
	
	void Awake()
	{
		UpdateState();	
	}

	void UpdateState()
	{
		bool isW = gzApplication.IsWideScreen();
		if (InventoryWide)
		{
			InventoryWide.SetActive(isW);
		}
		if (Inventory)
		{
			Inventory.SetActive(!isW);
		}
	}

	void OnDisable()
	{
		StaticEvents.OnSceneLoaded -=UpdateState;
		MenuComparer.OnMenuLoaded -=UpdateState;
	}
	
	void OnEnable()
	{
		StaticEvents.OnSceneLoaded += UpdateState;
		MenuComparer.OnMenuLoaded +=UpdateState;
	}
}
