/*
 * Shows the parts shop: it pools part buttons at Start and, on each enable, fills them with engine
 * parts, type 0, from core.shopPartsList. Choosing a dropdown type refills the buttons and resets
 * the scroll bar.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Shop : MonoBehaviour {

	public Transform ShopContent;
	public GameObject ShopPartsButton;
	public PartsShopUI partShopUI;
	public Garage Garagescript;
	public Core core;
	private List<GameObject> ShopPartsButtons = new List<GameObject>();
	 public int PartsButtonNeeded = 2;
	 public Dropdown ShopDropDown;
	public static int partsnumber;
	public static int partstype;
	// Use this for initialization
	void Start () {
		Core.ButtonPoolInit(ShopPartsButton,ShopPartsButtons,ShopContent,PartsButtonNeeded);
	}

	void OnEnable()
	{
		// Reopening the shop always starts on type 0 whatever was picked before.
		DropDownPartsType(0);
	}

	public void DropDownPartsType(int index)
	{
		core.PartsButtonsUpdate(index,ShopPartsButton,ShopPartsButtons,ShopContent,ShopDropDown,core.shopPartsList);
		partShopUI.ResetsScrollBar();
	}
}
