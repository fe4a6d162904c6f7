/*
 * Drives one part row used both in the shop and in the garage inventory. partype picks the list, 0
 * engine, 1 transmission, 2 drive, 3 body, and index is the row's position in that list. Buying
 * charges Data.GameSave.Money and adds Core.Clone of the shop entry to the inventory; selling
 * refunds the price and drops the part; equipping mounts an inventory part on the selected car.
 * After selling or equipping, Garage.SelectPartsType redraws the list, because RemoveAt shifts
 * later entries down one place.
 */
using UnityEngine;
using UnityEngine.UI;

public class PartsButton : MonoBehaviour {
	public Transform UIParentContent;
	public Text PartsName;
	public Text PartsPrice;
	public RawImage PartsImage;
	public Button Equip;
	public Button Info;
	public Garage Garage;
	public Shop shop;
	public Button Buy;
	public Core core;
	public Button Sell;

	public int index;
	public int partype;


	// Use this for initialization
	void Start () {
		Info.onClick.AddListener(InfoPart);

		// Each listener is added only if its button is assigned, so the same script fits rows with
		// and without these buttons.
		if(Equip !=null)
		{
			Equip.onClick.AddListener(EquipPart);
		}

		if(Sell != null)
		{
			Sell.onClick.AddListener(SellPart);
		}

		if(Buy!=null)
		{
		Buy.onClick.AddListener(BuyPart);

		}
	}

	public void BuyPart()
	{
		switch(partype)
		{
		case 0:
			//Shop Engine Parts
			if(core.shopPartsList.engineParts.Count > 0)
			{
			EngineParts EngineP = core.shopPartsList.engineParts[index];


			// Every part can be bought with exactly enough money (>=).
			if (Data.GameSave.Money >= EngineP.PartsPrice)
			{
			// The shop entry is not removed, so one listing can be bought again; with 500 money
			// and a 300 price, 200 is left.
			Core.AddEngine(Core.Clone(EngineP));
			Data.GameSave.Money -= EngineP.PartsPrice;
			Core.BuySound.Play();
			}
			else
			{
				core.warningmessagebox.WarningMessage("You don't have enough Money!",4);
			}

			}
			break;
		case 1:
			if(core.shopPartsList.transmissionParts.Count > 0)
			{
			TransmissionParts TransP = core.shopPartsList.transmissionParts[index];

			
			if (Data.GameSave.Money >= TransP.PartsPrice)

			{
				Core.AddTransmission(Core.Clone(TransP));
				Data.GameSave.Money -= TransP.PartsPrice; 
				Core.BuySound.Play();
			}
			else
			{
				core.warningmessagebox.WarningMessage("You don't have enough Money!",4);
			}
			}
			break;
		case 2:
			if(core.shopPartsList.driveParts.Count > 0)
			{
			DriveParts DriveP = core.shopPartsList.driveParts[index];

			if (Data.GameSave.Money >= DriveP.PartsPrice)
			{
				Core.AddDrive(Core.Clone(DriveP));
				Data.GameSave.Money -= DriveP.PartsPrice;
				Core.BuySound.Play();
			}
			else
			{
				core.warningmessagebox.WarningMessage("You don't have enough Money!",4);
			}
			}
			break;
		case 3:
			if(core.shopPartsList.bodyParts.Count > 0)
			{
			BodyParts bodyP = core.shopPartsList.bodyParts[index];
			
			
			if (Data.GameSave.Money >= bodyP.PartsPrice)
			{
				Core.AddBody(Core.Clone(bodyP));
				Data.GameSave.Money -= bodyP.PartsPrice;
				Core.BuySound.Play();
			}
			else
			{
				core.warningmessagebox.WarningMessage("You don't have enough Money!",4);
			}
			}
			break;
		}
	}

	void InfoPart()
	{
		core.ShowPartsInfo(PartsImage,partype,index);
	}

	void SellPart()
	{
	// The info panel is hidden first because it may be showing the part about to go.
	core.partsInfo.gameObject.SetActive(false);

		switch (partype)
		{
		case 0:
			// The full purchase price comes back, so selling at once costs nothing.
			Data.GameSave.Money += Data.GameSave.engineParts[index].PartsPrice;
			
			if(Data.GameSave.engineParts.Count > 0) 
			{
				
				Data.GameSave.engineParts.RemoveAt(index);
				// Redraws the same type so row indexes match the shortened list.
				Garage.SelectPartsType(0);
				Core.BuySound.Play();
				
			}
			break;
		case 1:
			Data.GameSave.Money += Data.GameSave.transmissionParts[index].PartsPrice;
			if(Data.GameSave.transmissionParts.Count > 0)
			{
				Data.GameSave.transmissionParts.RemoveAt(index);
				Garage.SelectPartsType(1);
				Core.BuySound.Play();
			}
			break;
		case 2:
			Data.GameSave.Money += Data.GameSave.driveParts[index].PartsPrice;
			if(Data.GameSave.driveParts.Count > 0)
			{
				Data.GameSave.driveParts.RemoveAt(index);
				Garage.SelectPartsType(2);
				Core.BuySound.Play();
			}
			break;
		case 3:
			Data.GameSave.Money += Data.GameSave.bodyParts[index].PartsPrice;
			if(Data.GameSave.bodyParts.Count > 0)
			{
				Data.GameSave.bodyParts.RemoveAt(index);
				Garage.SelectPartsType(3);
				Core.BuySound.Play();
			}
			break;


			
		}
	}

	void EquipPart()
	{
		core.partsInfo.gameObject.SetActive(false);
		Debug.Log("equip button hit");
		
		// Mounting needs an owned car and a spawned car instance to put the model on.
		if(Data.GameSave.CarsOwn.Count < 1  || Core.TempCarInst == null)
		{
			core.warningmessagebox.WarningMessage("There are no car selected to mount this part!");
			return;
		}
		switch (partype)
		{
			//Enigne Parts
			case 0:
			
			// The part joins the car's list and gets a model before RemoveAt, which must come last
			// since index points to the inventory entry.
			if(Data.GameSave.engineParts.Count > 0 && core.EngineMountCheck(Data.GameSave.engineParts[index],Data.GameSave.CarsOwn[Garage.CarSelected].engine))
			{

				Data.GameSave.CarsOwn[Garage.CarSelected].engine.Add(Data.GameSave.engineParts[index]);

				// The model goes under the object found by the name in core.EnginePivot, at
				// core.CenterLocal with no rotation.
				GameObject EngineParent = GameObject.Find(core.EnginePivot);
				GameObject EnginePiece = Instantiate(Data.GameSave.engineParts[index].PartGameObject);
				EnginePiece.transform.SetParent(EngineParent.transform);
				EnginePiece.transform.localPosition = core.CenterLocal;
				EnginePiece.transform.localRotation =  Quaternion.identity;
				EnginePiece.name = Data.GameSave.engineParts[index].PartsName;
				Core.AddCollider(EnginePiece,false,true);		
			
				Data.GameSave.engineParts.RemoveAt(index);
				Garage.SelectPartsType(0);
				// The car controller is rebuilt so the new part changes its values.
				core.SetCarController(Data.GameSave.CarsOwn[Garage.CarSelected]);
				Core.MountSound.Play();
			}
			break;
			//Transmission
			case 1:

			// A transmission is checked against the car's engine parts and mounted under the same
			// engine pivot.
			if(Data.GameSave.transmissionParts.Count > 0 && core.TranMountCheck(Data.GameSave.transmissionParts[index],Data.GameSave.CarsOwn[Garage.CarSelected].engine))
			{
				Data.GameSave.CarsOwn[Garage.CarSelected].TransmissionParts.Add(Data.GameSave.transmissionParts[index]);

				GameObject EngineParent = GameObject.Find(core.EnginePivot);
				GameObject EnginePiece = Instantiate(Data.GameSave.transmissionParts[index].Model);
				EnginePiece.transform.SetParent(EngineParent.transform);
				EnginePiece.transform.localPosition = core.CenterLocal;
				EnginePiece.transform.localRotation =  Quaternion.identity;
				EnginePiece.name = Data.GameSave.transmissionParts[index].PartsName;
				Core.AddCollider(EnginePiece,false,true);
				
				Data.GameSave.transmissionParts.RemoveAt(index);
				Garage.SelectPartsType(1);
				core.SetCarController(Data.GameSave.CarsOwn[Garage.CarSelected]);
				Core.MountSound.Play();
			}
			break;
			//Drive
			case 2:
			
			if(Data.GameSave.driveParts.Count > 0)
			{
			// Drive and body mounting, including removal from inventory, is handed to core.
			core.DriveMount(index,Data.GameSave.CarsOwn[Garage.CarSelected],Data.GameSave.driveParts);
			Garage.SelectPartsType(2);
			}
			break;
			//Body
			case 3:
			if(Data.GameSave.bodyParts.Count > 0)
			{
			core.BodyMount(Data.GameSave.CarsOwn[Garage.CarSelected],Data.GameSave.bodyParts,index);
			Garage.SelectPartsType(3);
			}
			break;
		}

		// Refreshes the car menu after every equip attempt, including rejected mounts.
		core.SetCarMenu(Data.GameSave.CarsOwn[Garage.CarSelected]);
	}



}
