/*
 * Drives the garage view of a car that is bought and chosen before every test, using click, tap,
 * key and slide commands, and checks the game state and the shown UI after each step. Unmount mode
 * moves tapped parts from the car to the inventory. Taps choose the wheel or engine camera view,
 * and keys turn and zoom within that view. The tuning menu writes the gearbox shift point only on
 * Accept.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Unmount mode, the garage camera views and the tuning menu, on a bought car.</summary>
public class GarageTests : GameTest
{
	const string Car = "World/GarageSpawn/Car(Clone)";

	public GarageTests()
	{
		BuyAndChooseFirstCar();
	}

	[Fact]
	public void UnmountModeTakesATappedPartBackToTheInventory()
	{
		Image button = core.garage.UnMountButton.GetComponent<Image>();
		Play("click Canvas/GarageUI/Garage/Unmount");
		Assert.Equal(Color.red, button.color);
		Assert.Equal(Core.GameMode.Unmount, core.gamemode);
		// Taking the block out leaves the car's engine list empty, so the block was its only
		// engine part, and the info text drops to the asserted horsepower and weight.
		Play("tap " + Car + "/EnginePivot/I4 Block");
		Assert.Equal("I4 Block", Text(GaragePart + "[0]/Name"));
		Assert.Contains("Horsepower: 60\nWeight: 990 kg", Text(CarMenu + "/Info/Text"));
		Assert.False(Shown(Car + "/EnginePivot/I4 Block"));
		Assert.Empty(Data.GameSave.CarsOwn[0].engine);
		// The wheel comes back as the single inventory drive part and keeps the FR location it was
		// mounted at.
		Play("tap " + Car + "/FR/Steel Wheel");
		Assert.Equal(DriveParts.Locations.FR, Assert.Single(Data.GameSave.driveParts).location);
		Play("click Canvas/ExitView");
		Assert.Equal(Core.GameMode.Garage, core.gamemode);
		Assert.Equal(Color.white, button.color);
		Assert.False(Shown("Canvas/ExitView"));
	}

	[Fact]
	public void KeysTurnAndZoomTheCameraWithinEachViewAndTapsChooseTheView()
	{
		CamControl cam = core.camControl;
		Play("tap " + Car + "/FL");
		Assert.Equal(CamControl.Camtype.WheelView, cam.camtype);
		Assert.Same(Program.Find(Car + "/FL").transform, cam.Target);
		Play("click Canvas/ExitView", "tap " + Car + "/EnginePivot/I4 Block");
		Assert.Equal(CamControl.Camtype.EngineView, cam.camtype);
		Assert.Same(Program.Find(Car + "/EnginePivot").transform, cam.Target);
		Assert.True(Shown("Canvas/ExitView"));
		// The number after a key is how many frames it is held: A for 60 frames leaves rotx at
		// 270, and PageDown for 10 frames pushes the engine camera out to its maximum distance.
		Play("key A 60", "key PageDown 10");
		Assert.Equal(270, cam.rotx);
		Assert.Equal(cam.MaxEngineCamDistance, cam.EngineCamDistance);

		Play("click Canvas/ExitView");
		Assert.Equal(CamControl.Camtype.BodyView, cam.camtype);
		Assert.Same(Core.TempCarInst.transform, cam.Target);
		Assert.False(Shown("Canvas/ExitView"));
		// The asserted angles are where the held keys leave rotx and roty, and PageUp held for 10
		// frames pulls the body camera in to its minimum distance.
		Play("key D 10", "key W 100", "key PageUp 10");
		Assert.Equal(250, cam.rotx);
		Assert.Equal(75, cam.roty);
		Assert.Equal(cam.MinBodyCamDistance, cam.BodyCamDistance);
		Play("key Escape");
		Assert.True(Shown("Canvas/QuitUI"));
	}

	[Fact]
	public void TuningMenuWritesTheShiftPointForAFee()
	{
		TransmissionParts gearbox = Data.GameSave.CarsOwn[0].TransmissionParts[0];
		// The first tap on the block enters the engine view, and only then does a tap on the
		// gearbox open the tuning menu for it.
		Play("tap " + Car + "/EnginePivot/I4 Block", "tap " + Car + "/EnginePivot/4-Speed Auto");
		Assert.Equal("4-Speed Auto", Text("Canvas/ModMenu/PartName"));
		Assert.Equal("Shift RPM: 5000", Text("Canvas/ModMenu/PartValue"));
		// The label rounds to a whole RPM, while the stored shift point keeps the slider's exact
		// 6200.4.
		Play("slide Canvas/ModMenu/Value 6200.4");
		Assert.Equal("Shift RPM: 6200", Text("Canvas/ModMenu/PartValue"));
		// The car leaves 200, so 145 means Accept charged 55.
		Play("click Canvas/ModMenu/Accept");
		Assert.Equal(145, Data.GameSave.Money);
		Assert.Equal(6200.4f, gearbox.AutoCurrentShift);

		// Cancel closes the menu without writing the slider value or charging.
		Play("tap " + Car + "/EnginePivot/4-Speed Auto", "slide Canvas/ModMenu/Value 4000", "click Canvas/ModMenu/Cancel");
		Assert.False(Shown("Canvas/ModMenu"));
		Assert.Equal(6200.4f, gearbox.AutoCurrentShift);
		Assert.Equal(145, Data.GameSave.Money);
		Play("click Canvas/GarageUI/Menu/Race");
		Assert.Equal(6200.4f, core.CarControl.AutoShiftPoint);
	}

	[Fact]
	public void TapsOnNoMountedOrTunablePartChangeNothing()
	{
		// In unmount mode the body and the bare wheel pivot are not mounted parts, so the car
		// keeps all 6 parts (1 engine, 1 gearbox, 4 drive) and nothing reaches the inventory.
		Play("click Canvas/GarageUI/Garage/Unmount", "tap " + Car + "/Body", "tap " + Car + "/FL");
		Assert.Equal(6, Data.GameSave.CarsOwn[0].engine.Count + Data.GameSave.CarsOwn[0].TransmissionParts.Count + Data.GameSave.CarsOwn[0].Drive.Count);
		Assert.Empty(Data.GameSave.driveParts);
		Play("click Canvas/ExitView", "tap " + Car + "/EnginePivot/I4 Block");
		// With AutoTunable cleared, the gearbox tap opens no menu and the camera stays in the
		// engine view.
		Data.GameSave.CarsOwn[0].TransmissionParts[0].AutoTunable = false;
		Play("tap " + Car + "/EnginePivot/4-Speed Auto");
		Assert.False(Shown("Canvas/ModMenu"));
		Assert.Equal(CamControl.Camtype.EngineView, core.camControl.camtype);
	}
}
