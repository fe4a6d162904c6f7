/*
 * Wires the car menu's buttons: the main button buys the shown car while the shop UI is active and
 * otherwise sells the garage's selected car, and Exit hides the menu.
 */
using UnityEngine;
using UnityEngine.UI;

public class CarMenu : MonoBehaviour {

	public Text ButtonName;
	public Text InfoText;
	public Button BuySellButton;
	public Transform InfoContentBox;
	public Button Exit;
	public GameObject carMenu;

	public Core core;

	// Use this for initialization
	void Start () {
		BuySellButton.onClick.AddListener(BuySell);
		Exit.onClick.AddListener(ExitMenu);
	}

	void BuySell()
	{
		if(core.CarShopUI.activeSelf)
		{
			core.carshop.BuyCar();
		// Only the buy path closes the menu here.
		carMenu.SetActive(false);
		}
		else
		{
			core.SellCar(Garage.CarSelected);
		}
	}

	void ExitMenu()
	{
		gameObject.SetActive(false);
	}
}
