/*
 * Handles a click on one car tile, spawning that car at the current spawn point and opening the
 * car menu. In garage mode Carnum indexes the owned cars; otherwise it indexes the shop's used or
 * new list, chosen by core.carshop.isUsed.
 */
using UnityEngine;
using UnityEngine.UI;
public class CarsSelectBttn : MonoBehaviour {
	public Text Carname;
	public Text CarPrice;
	public GameObject CarMenu;
	public RawImage ButtnImag;
	public Core core;
	public int Carnum;
	Button carselectbutton;

	public bool GarageMode = true;
	// Use this for initialization
	
	void Start () {
	carselectbutton = GetComponent<Button>();
		carselectbutton.onClick.AddListener(Oncall);
	}

	void Oncall()
	{
		Debug.Log("Button Car Number in List=" + Carnum);
		if(GarageMode)
		{
		// The shared static selection is set first, since the calls below read it.
		Garage.CarSelected = Carnum;
		core.InstantiateCar(Garage.CarSelected,Data.GameSave.CarsOwn,core.GarageCarSpawn[core.GarageSelected]);
		core.CarMenu();
		core.SetCarMenu(Data.GameSave.CarsOwn[Garage.CarSelected]);
		}
		else
		{
		if(core.carshop.isUsed)
		{
			CarShops.carselected = Carnum;
		core.InstantiateCar(CarShops.carselected,core.carshop.CarList.UsedCars,core.UsedCarSpawn[core.UsedSpawnSelected]);
		core.CarMenu();
		core.SetCarMenu(core.carshop.CarList.UsedCars[CarShops.carselected]);
		}
		else
		{
			CarShops.carselected = Carnum;
		core.InstantiateCar(CarShops.carselected,core.carshop.CarList.NewCars,core.NewCarSpawn[core.NewSpawnSelected]);
		core.CarMenu();
		}
		}
	}


}
