/*
 * Drives the used-car shop, the garage car and part lists and the parts shop through UI commands,
 * and also calls the mount checks directly. After each step it checks money, the owned lists and
 * the spawned models. The save starts with 500: a $300 car leaves 200, and a $60 part leaves 440.
 * Parts reach the inventory by buying or through Own, and the garage lists them in the order they
 * were added. A refused part stays in the inventory and shows a warning message.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>Used-car shop, garage cars, parts shop, inventory, equipping parts and paint.</summary>
public class ShopTests : GameTest
{
	const string Info = CarMenu + "/Info/Text";
	const string Pivot = "World/GarageSpawn/Car(Clone)/EnginePivot";

	/// <summary>Lists the owned parts of a kind in the garage, as the dropdown does on a change.</summary>
	static void List(int kind)
	{
		// Choosing another kind first makes the dropdown really change, so the list is rebuilt
		// even when the kind is already selected. (kind + 1) % 4 wraps 3 to 0.
		Play("drop Canvas/GarageUI/Garage/PartsType " + (kind + 1) % 4, "drop Canvas/GarageUI/Garage/PartsType " + kind);
	}

	[Fact]
	public void UsedCarShopShowsACarAndBuysItWhenMoneyIsEnough()
	{
		// The second used car costs $1,500, more than the 500 held.
		Play("click Canvas/GarageUI/Menu/UsedCars", "click " + UsedCar + "[1]");
		Assert.Equal("Buy $1,500", Text(CarMenu + "/BuySell"));
		Play("click " + CarMenu + "/BuySell");
		Assert.Equal("You don't have enough money!", Text(Message));
		Assert.Empty(Data.GameSave.CarsOwn);

		Play("click " + UsedCar + "[0]");
		// Choosing a shop car spawns it on the used car spawn. The info text joins its name, type,
		// engine, horsepower, weight and description.
		Assert.Same(core.UsedCarSpawn[0], Core.TempCarInst.transform.parent);
		Assert.Equal("Rusty Hatch\nType: Hatchback\nEngine: 1.6 L I4\nHorsepower: 100\nWeight: 1110 kg\nOld but honest. Runs on hope and a four-cylinder.", Text(Info));
		// Buying leaves 200, and the garage lists the car at its $300 price.
		Play("click " + CarMenu + "/BuySell", "click Canvas/GarageUI/Menu/Garage");
		Assert.Equal(200, Data.GameSave.Money);
		Assert.Equal("Rusty Hatch", Text(GarageCar + "[0]/Name"));
		Assert.Equal("$300", Text(GarageCar + "[0]/Price"));
	}

	[Fact]
	public void GarageShowsAnOwnedCarWithItsPartsAndSellsIt()
	{
		BuyAndChooseFirstCar();
		Assert.Same(core.GarageCarSpawn[0], Core.TempCarInst.transform.parent);
		Assert.NotNull(Program.Find(Pivot + "/I4 Block"));
		Assert.NotNull(Program.Find(Pivot + "/4-Speed Auto"));
		Assert.NotNull(Program.Find("World/GarageSpawn/Car(Clone)/RR/Steel Wheel"));
		Assert.Equal("Sell $300", Text(CarMenu + "/BuySell"));
		// Selling refunds the full $300 and removes the list button, the spawned model and the car
		// menu.
		Play("click " + CarMenu + "/BuySell");
		Assert.Equal(500, Data.GameSave.Money);
		Assert.Empty(Data.GameSave.CarsOwn);
		Assert.False(Shown(GarageCar + "[0]"));
		Assert.False(Shown("World/GarageSpawn/Car(Clone)"));
		Assert.False(Shown(CarMenu));

		// 600 buys two $300 cars. After the second is chosen and sold, a car is still left for
		// Race to spawn.
		Data.GameSave.Money = 600;
		BuyAndChooseFirstCar();
		BuyAndChooseFirstCar();
		Play("click " + GarageCar + "[1]", "click " + CarMenu + "/BuySell", "click Canvas/GarageUI/Menu/Race");
		Assert.Same(core.RaceCarSpawn, Core.TempCarInst.transform.parent);
	}

	[Fact]
	public void PartsShopListsEachKindShowsInfoAndBuysACopy()
	{
		core.shop.partShopUI.scrollRect.verticalNormalizedPosition = 0;
		// Opening the parts shop scrolls the list back to the top, 1.
		Play("click Canvas/GarageUI/Menu/PartsShop");
		Assert.Equal(1, core.shop.partShopUI.scrollRect.verticalNormalizedPosition);
		Assert.Equal("Cold Air Intake", Text(ShopPart + "[0]/Name"));
		string[] first = { null, "5-Speed Manual", "Sport Tire", "Spoiler" };
		for (int kind = 1; kind < 4; kind++)
		{
			Play("drop Canvas/GarageUI/PartsShop/PartsType " + kind);
			Assert.Equal(first[kind], Text(ShopPart + "[0]/Name"));
		}
		// Info on the third engine part fills the parts info panel from that part and reuses the
		// button's texture.
		Play("drop Canvas/GarageUI/PartsShop/PartsType 0", "click " + ShopPart + "[2]/Info");
		Assert.Equal("Price: $60\nWeight: 15 kg\nHorsepower: +40\nEngine: any\nBoost: 12 psi", Text("Canvas/PartsInfo/Spec"));
		Assert.Equal("Boost from 3000 RPM. Needs an intake.", Text("Canvas/PartsInfo/Description"));
		Assert.Same(Program.Find(ShopPart + "[2]/Image").GetComponent<UnityEngine.UI.RawImage>().texture, core.partsInfo.Image.texture);

		// Buying takes $60 and puts a clone into the inventory, not the shop's own object.
		Play("click " + ShopPart + "[2]/Buy");
		Assert.Equal(440, Data.GameSave.Money);
		EngineParts bought = Assert.Single(Data.GameSave.engineParts);
		Assert.Equal("Small Turbo", bought.PartsName);
		Assert.NotSame(core.shopPartsList.engineParts[2], bought);

		// With 10 the same purchase is refused, and the inventory keeps its one part.
		Data.GameSave.Money = 10;
		Play("click " + ShopPart + "[2]/Buy");
		Assert.Equal("You don't have enough Money!", Text(Message));
		Assert.Single(Data.GameSave.engineParts);
	}

	[Fact]
	public void InventoryListsOwnedPartsAndSellingRebuildsTheList()
	{
		// Drive parts 0, 2 and 3 are listed in that order as Sport Tire, Big Brake and Coupe
		// Coilover.
		Own(2, 0);
		Own(2, 2);
		Own(2, 3);
		Play("click Canvas/GarageUI/Menu/Garage", "drop Canvas/GarageUI/Garage/PartsType 2");
		Assert.Equal("Big Brake", Text(GaragePart + "[1]/Name"));
		Assert.True(Shown(GaragePart + "[1]/Info") && Shown(GaragePart + "[1]/Equip") && Shown(GaragePart + "[1]/Sell"));
		// Selling Big Brake adds 30 and rebuilds the list, which closes the gap and hides the
		// third button.
		Play("click " + GaragePart + "[1]/Sell");
		Assert.Equal(530, Data.GameSave.Money);
		Assert.Equal("Sport Tire", Text(GaragePart + "[0]/Name"));
		Assert.Equal("Coupe Coilover", Text(GaragePart + "[1]/Name"));
		Assert.False(Shown(GaragePart + "[2]"));
		Play("click " + GaragePart + "[1]/Info");
		Assert.StartsWith("Price: $35\nWeight: 9 kg\nSuspension at RR", Text("Canvas/PartsInfo/Spec"));
	}

	[Fact]
	public void EquipMountsFittingPartsAndRefusesOthersWithAWarning()
	{
		Own(0, 0);
		// With no chosen car, Equip only warns.
		Play("click Canvas/GarageUI/Menu/Garage", "click " + GaragePart + "[0]/Equip");
		Assert.Equal("There are no car selected to mount this part!", Text(Message));

		BuyAndChooseFirstCar();
		List(0);
		// Mounting the intake raises the shown horsepower from 100 to 110 and empties the
		// inventory.
		Play("click " + GaragePart + "[0]/Equip");
		Assert.NotNull(Program.Find(Pivot + "/Cold Air Intake"));
		Assert.Contains("Horsepower: 110", Text(Info));
		Assert.Empty(Data.GameSave.engineParts);

		// The engine list then reads [0] intake, [1] turbo, [2] engine part 4.
		Own(0, 0);
		Own(0, 2);
		Own(0, 4);
		Own(1, 0);
		Own(2, 4);
		Own(2, 0);
		Own(3, 2);
		string[] refused = { "This car already has a Intake part!", "This part is made for the V6 engine!" };
		for (int i = 0; i < 2; i++)
		{
			List(0);
		// Index 0 fails because an intake is already fitted, and index 2 fails on the engine
		// model.
		Play("click " + GaragePart + "[" + (i * 2) + "]/Equip");
			Assert.Equal(refused[i], Text(Message));
		}
		// With the intake taken off the car, the turbo at index 1 fails its dependency, and all
		// three engine parts stay in the inventory.
		Data.GameSave.CarsOwn[0].engine.RemoveAll(e => e.partType == EngineParts.PartType.Intake);
		Play("click " + GaragePart + "[1]/Equip");
		Assert.Equal("This part needs a Intake part first!", Text(Message));
		Assert.Equal(3, Data.GameSave.engineParts.Count);

		List(1);
		// The car already has its gearbox, so the cloned manual one is refused.
		Play("click " + GaragePart + "[0]/Equip");
		Assert.Equal("This car already has a transmission!", Text(Message));
		List(2);
		// Drive part 4 at index 0 clashes with the wheel at FL, while the Sport Tire at index 1
		// mounts under FL.
		Play("click " + GaragePart + "[0]/Equip");
		Assert.Equal("There is a Wheel at FL already!", Text(Message));
		Play("click " + GaragePart + "[1]/Equip");
		Assert.NotNull(Program.Find("World/GarageSpawn/Car(Clone)/FL/Sport Tire"));
		List(3);
		Play("click " + GaragePart + "[0]/Equip");
		Assert.NotNull(Program.Find("World/GarageSpawn/Car(Clone)/Carbon Hood"));
		// The car's 4 drive parts plus the Sport Tire and the Carbon Hood make 6.
		Assert.Equal(6, Data.GameSave.CarsOwn[0].Drive.Count + Data.GameSave.CarsOwn[0].Body.Count);
	}

	[Fact]
	public void ChosenColourPaintsAPaintableBodyPart()
	{
		BuyAndChooseFirstCar();
		Own(3, 0);
		// The colour is picked before equipping, and both the spoiler's data and its spawned
		// renderer's material turn blue.
		Play("click Canvas/GarageUI/Garage/Colors/Blue");
		List(3);
		Play("click " + GaragePart + "[0]/Equip");
		Assert.Equal(Color.blue, Data.GameSave.CarsOwn[0].Body[0].ColorPaint);
		Assert.Equal(Color.blue, Program.Find("World/GarageSpawn/Car(Clone)/Spoiler").GetComponent<Renderer>().material.color);
		// Renderer.material gives the spawned instance its own copy of the material, so the shop
		// prefab's shared material stays white.
		Assert.Equal(Color.white, core.shopPartsList.bodyParts[0].PartModel.GetComponent<Renderer>().sharedMaterial.color);
	}

	[Fact]
	public void EveryKindCanBeBoughtWithExactlyItsPrice()
	{
		Play("click Canvas/GarageUI/Menu/PartsShop");
		for (int kind = 0; kind < 4; kind++)
		{
			Play("drop Canvas/GarageUI/PartsShop/PartsType " + kind);
			// Each kind's first part costs exactly the money set, so each purchase leaves 0. A
			// $300 car is then bought with exactly 300.
			Data.GameSave.Money = new[] { 40, 80, 25, 20 }[kind];
			Play("click " + ShopPart + "[0]/Buy");
			Assert.Equal(0, Data.GameSave.Money);
		}
		Assert.Equal(4, Data.GameSave.engineParts.Count + Data.GameSave.transmissionParts.Count + Data.GameSave.driveParts.Count + Data.GameSave.bodyParts.Count);
		Data.GameSave.Money = 300;
		Play("click Canvas/GarageUI/Menu/UsedCars", "click " + UsedCar + "[0]", "click " + CarMenu + "/BuySell");
		Assert.Single(Data.GameSave.CarsOwn);
	}

	[Fact]
	public void AddCarCopiesTheCarAndItsParts()
	{
		Cars shopCar = core.carshop.CarList.UsedCars[0];
		Core.AddCar(shopCar);
		Cars owned = Data.GameSave.CarsOwn[0];
		// Changing the owned car's parts and lists leaves the shop car at 40 hp, 4 drive parts and
		// a 5000 shift point, so AddCar copies the parts too.
		owned.engine[0].HorsePower = 999;
		owned.Drive.RemoveAt(0);
		owned.TransmissionParts[0].AutoCurrentShift = 1;
		Assert.Equal(40, shopCar.engine[0].HorsePower);
		Assert.Equal(4, shopCar.Drive.Count);
		Assert.Equal(5000, shopCar.TransmissionParts[0].AutoCurrentShift);
	}

	[Fact]
	public void TransmissionAndDriveChecksRefuseMisfits()
	{
		BuyAndChooseFirstCar();
		Cars car = Data.GameSave.CarsOwn[0];
		TransmissionParts v6Box = core.shopPartsList.transmissionParts[1];
		car.TransmissionParts.Clear();
		// With the gearbox list cleared, the V6 gearbox fails on the I4 engine and the manual one
		// passes.
		Assert.False(core.TranMountCheck(v6Box, car.engine));
		Assert.Equal("This transmission is made for the V6 engine!", Text(Message));
		Assert.True(core.TranMountCheck(core.shopPartsList.transmissionParts[0], car.engine));

		// The inventory holds the Coupe Coilover and a Sport Tire moved to FR, while the car's FR
		// parts are removed.
		List<DriveParts> inventory = new List<DriveParts> { Core.Clone(core.shopPartsList.driveParts[3]), Core.Clone(core.shopPartsList.driveParts[0]) };
		inventory[1].location = DriveParts.Locations.FR;
		car.Drive.RemoveAll(d => d.location == DriveParts.Locations.FR);
		// DriveMount refuses the coilover on body type and the tire for want of a wheel at FR.
		// Both stay in the inventory, and the car keeps its other 3 drive parts.
		core.DriveMount(0, car, inventory);
		Assert.Equal("This part is made for a Coupe!", Text(Message));
		core.DriveMount(1, car, inventory);
		Assert.Equal("This part needs a Wheel at FR first!", Text(Message));
		Assert.Equal(2, inventory.Count);
		Assert.Equal(3, car.Drive.Count);
	}

	[Fact]
	public void CarControllerTakesItsFiguresFromTheParts()
	{
		BuyAndChooseFirstCar();
		Cars car = Data.GameSave.CarsOwn[0];
		car.engine.Add(Core.Clone(core.shopPartsList.engineParts[2]));
		car.engine.Add(Core.Clone(core.shopPartsList.engineParts[3]));
		car.TransmissionParts[0] = Core.Clone(core.shopPartsList.transmissionParts[0]);
		car.Drive.AddRange(core.shopPartsList.driveParts.GetRange(0, 3));
		// SetCarController reads its figures from the car's parts: the turbo and nitrous flags, 12
		// psi, the manual gearbox's ratios and final drive, the drive type, and the brakes and
		// grips of the added drive parts.
		core.SetCarController(car);
		ralrito.KarController kar = core.CarControl;
		Assert.Equal(165, kar.HorsePower);
		Assert.True(kar.isTurbo && kar.hasNOS);
		Assert.Equal(12, kar.maxTurboPsi);
		Assert.Equal(new List<float> { 3.5f, 2.1f, 1.4f, 1.0f, 0.8f }, kar.Gears);
		Assert.Equal(4.1f, kar.FinalGear);
		Assert.True(kar.ManualTransmission);
		Assert.Equal(ralrito.KarController.CarDriveType.FrontWheelDrive, kar.m_CarDriveType);
		Assert.Equal(9000, kar.BrakePower);
		Assert.Equal(0.6f, kar.FrontGrip);
		Assert.Equal(0.5f, kar.RearGrip);
		// The rigid body mass adds the asserted weights: 850 + 120 + 15 + 10 + 55 + 80 + 8 + 8 + 6
		// = 1152.
		Assert.Equal(850 + 120 + 15 + 10 + 55 + 80 + 8 + 8 + 6, kar.RigidBody.mass);
		// The spawned car ends up with exactly one VehicleController.
		Assert.Single(Core.TempCarInst.GetComponentsInChildren<EVP.VehicleController>());
	}
}
