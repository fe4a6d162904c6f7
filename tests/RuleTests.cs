/*
 * Calls the game's static helpers and mount checks directly, without the UI. It also runs the
 * gearbox by stepping frames with inputs set straight on the vehicle controller. Each mount check
 * returns false and shows the warning box when a part does not fit.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>The game's rules: prices, the button pool, engine checks, the gearbox.</summary>
public class RuleTests : GameTest
{
	[Fact]
	public void CarPriceIsBasePricePlusEveryPart()
	{
		Cars car = new Cars { CarPrice = 1000 };
		car.engine.Add(new EngineParts { PartsPrice = 100 });
		car.TransmissionParts.Add(new TransmissionParts { PartsPrice = 20 });
		car.Drive.Add(new DriveParts { PartsPrice = 3 });
		car.Body.Add(new BodyParts { PartsPrice = 0.5f });
		// 1000 + 100 + 20 + 3 + 0.5 = 1123.5: the base price plus every part's price across all
		// four lists.
		Assert.Equal(1123.5f, Core.CalculateCarPrice(car));
	}

	[Fact]
	public void PoolGrowsByTheShortfallAndReturnHidesAll()
	{
		GameObject prefab = core.garage.PartsButton;
		Transform parent = core.garage.GarageContent;
		List<GameObject> pool = new List<GameObject>();
		Core.ButtonPoolInit(prefab, pool, parent, 2);
		// A negative shortfall (0 - 2 + 1 = -1) adds nothing, and a shortfall of 1 adds one button
		// under the same parent.
		Core.GrowPool(0 - pool.Count + 1, parent, prefab, pool);
		Assert.Equal(2, pool.Count);
		Core.GrowPool(3 - pool.Count, parent, prefab, pool);
		Assert.Equal(3, pool.Count);
		Assert.All(pool, b => Assert.Same(parent, b.transform.parent));
		pool.ForEach(b => b.SetActive(true));
		Core.ReturnPool(pool);
		Assert.All(pool, b => Assert.False(b.activeSelf));
	}

	[Fact]
	public void EngineMountCheckRefusesEachMisfitWithAWarning()
	{
		List<EngineParts> engine = new List<EngineParts> { new EngineParts { partType = EngineParts.PartType.Block, EngineModel = "I4" } };
		EngineParts secondBlock = new EngineParts { partType = EngineParts.PartType.Block };
		EngineParts turboWithoutIntake = new EngineParts { partType = EngineParts.PartType.Turbo, DependsOn = new[] { EngineParts.PartType.Intake } };
		EngineParts otherEngine = new EngineParts { partType = EngineParts.PartType.Intake, EngineModel = "V6" };
		foreach (EngineParts part in new[] { secondBlock, turboWithoutIntake, otherEngine })
		{
			// The box is hidden before each call, so each refusal must show it again. A second
			// block, a turbo that needs a missing Intake, and a V6 part on an I4 each fail.
			core.warningmessagebox.gameObject.SetActive(false);
			Assert.False(core.EngineMountCheck(part, engine));
			Assert.True(core.warningmessagebox.gameObject.activeSelf);
		}
		core.warningmessagebox.gameObject.SetActive(false);
		// A part of the matching model with no dependency passes and shows nothing.
		Assert.True(core.EngineMountCheck(new EngineParts { partType = EngineParts.PartType.Intake, EngineModel = "I4" }, engine));
		Assert.False(core.warningmessagebox.gameObject.activeSelf);
	}

	[Fact]
	public void AutomaticGearboxShiftsUpAndDownAndDownShiftRefusesOverRev()
	{
		BuyAndChooseFirstCar();
		ralrito.KarController kar = core.CarControl;
		kar.Vehiclecontroller.throttleInput = 1;
		// Full throttle must shift up from gear 0 within 1500 frames, and one frame later RPM has
		// fallen under AutoShiftPoint.
		for (int i = 0; i < 1500 && kar.CurrentGear == 0; i++)
			Host.Frame();
		Assert.Equal(1, kar.CurrentGear);
		Host.Frame();
		Assert.True(kar.EngineRPM < kar.AutoShiftPoint);
		kar.Vehiclecontroller.throttleInput = 0;
		kar.Vehiclecontroller.brakeInput = 1;
		// Braking with the throttle released shifts back down to gear 0.
		for (int i = 0; i < 1500 && kar.CurrentGear == 1; i++)
			Host.Frame();
		Assert.Equal(0, kar.CurrentGear);

		kar.ManualTransmission = true;
		kar.CurrentGear = 1;
		// In manual mode DownShift refuses while PreviousGearRPM is over MaxEngineRPM, and shifts
		// once it is just below.
		kar.PreviousGearRPM = kar.MaxEngineRPM + 1;
		kar.DownShift();
		Assert.Equal(1, kar.CurrentGear);
		kar.PreviousGearRPM = kar.MaxEngineRPM - 1;
		kar.DownShift();
		Assert.Equal(0, kar.CurrentGear);
	}
}
