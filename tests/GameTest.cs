using System;
using System.Globalization;
using ralrito;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from a new scene, built by example's Scene as the program builds it, with the
/// game's static state reset; commands run through the program's own command runner.
/// </summary>
public abstract class GameTest
{
	protected readonly Core core;

	protected GameTest()
	{
		CultureInfo.CurrentCulture = new CultureInfo("en-US");
		Host.Reset();
		Data.GameSave = (Data)Activator.CreateInstance(typeof(Data), true);
		Core.TempCarInst = null;
		Garage.CarSelected = 0;
		CarShops.carselected = 0;
		DragRaceManager.RaceStarted = false;
		DragRaceManager.CountDown = 3;
		DragRaceManager.disableCountDownDisplay = false;
		core = Scene.Build();
		Host.Frame();
	}

	/// <summary>Runs the commands and returns what they print; no message may throw.</summary>
	protected static string Play(params string[] commands)
	{
		string output = "";
		foreach (string command in commands)
			output += Program.Run(command);
		Assert.Empty(Debug.Exceptions);
		return output;
	}

	protected static string Text(string path)
	{
		GameObject go = Program.Find(path);
		return go == null ? null : go.GetComponent<Text>().text;
	}

	protected static bool Shown(string path)
	{
		return Program.Find(path) != null;
	}

	protected const string UsedCar = "Canvas/GarageUI/UsedCars/Cars/CarButton(Clone)";
	protected const string GarageCar = "Canvas/GarageUI/Garage/Cars/CarButton(Clone)";
	protected const string GaragePart = "Canvas/GarageUI/Garage/Parts/PartsButton(Clone)";
	protected const string ShopPart = "Canvas/GarageUI/PartsShop/Scroll/Parts/ShopPartsButton(Clone)";
	protected const string CarMenu = "Canvas/GarageUI/CarMenu";
	protected const string Message = "Canvas/MessageBox/Message";

	/// <summary>Buys the first used car and chooses it in the garage.</summary>
	protected static void BuyAndChooseFirstCar()
	{
		Play("click Canvas/GarageUI/Menu/UsedCars", "click " + UsedCar + "[0]", "click " + CarMenu + "/BuySell",
			"click Canvas/GarageUI/Menu/Garage", "click " + GarageCar + "[0]");
	}

	/// <summary>Puts a copy of a shop part straight into the inventory.</summary>
	protected void Own(int type, int index)
	{
		Partslist shop = core.shopPartsList;
		if (type == 0)
			Core.AddEngine(Core.Clone(shop.engineParts[index]));
		else if (type == 1)
			Core.AddTransmission(Core.Clone(shop.transmissionParts[index]));
		else if (type == 2)
			Core.AddDrive(Core.Clone(shop.driveParts[index]));
		else
			Core.AddBody(Core.Clone(shop.bodyParts[index]));
	}
}
