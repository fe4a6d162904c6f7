/*
 * Checks race mode from end to end. StartRace buys and chooses the first car, mounts clones of the
 * chosen shop engine parts on it and clicks Race. After that, commands hold inputs and wait for a
 * number of frames, while the asserts read the car controller, the race UI texts and the drag race
 * manager's static state. The shown gear is CurrentGear plus one, or R in reverse. The drag race
 * cases step through the countdown, time a run to the finish trigger and keep the best time.
 */
using System.Collections.Generic;
using ralrito;
using UnityEngine;
using Xunit;

/// <summary>Race mode, driving with the gauges, and the quarter-mile drag race.</summary>
public class RaceTests : GameTest
{
	const string Race = "Canvas/RaceUI";

	KarController Kar { get { return core.CarControl; } }

	/// <summary>Buys the first car, mounts copies of these shop engine parts and starts the race.</summary>
	void StartRace(params int[] engineParts)
	{
		BuyAndChooseFirstCar();
		foreach (int i in engineParts)
			Data.GameSave.CarsOwn[0].engine.Add(Core.Clone(core.shopPartsList.engineParts[i]));
		Play("click Canvas/GarageUI/Menu/Race");
	}

	[Fact]
	public void RaceNeedsACarPutsItOnTheStripWithTheGaugesAndLeaves()
	{
		// While no car is owned, the Race button only shows the warning, and both the mode and the
		// UI stay in the garage.
		Play("click Canvas/GarageUI/Menu/Race");
		Assert.Equal("You need a car to race!", Text(Message));
		Assert.Equal(Core.GameMode.Garage, core.gamemode);
		Assert.False(Shown(Race));

		// Engine parts 0 and 2 give the turbo whose 12 psi maximum appears on the boost gauge.
		StartRace(0, 2);
		Assert.Same(core.RaceCarSpawn, Core.TempCarInst.transform.parent);
		Assert.Equal("0MPH", Text(Race + "/Speed"));
		// At rest the gauges show 0 MPH, gear index 0 as "1", and the RPM formatted N0 with the
		// en-US thousands comma.
		Assert.Equal("1,285 RPM", Text(Race + "/RPM"));
		Assert.Equal("1", Text(Race + "/Gear"));
		Assert.Equal("12", Text(Race + "/BoostGauge/MaxPsi"));
		Play("wait 50");
		// The needle swings 220 degrees back from 0 as RPM rises to MaxEngineRPM, so at idle it
		// sits at 360 - 220 * IdleRPM / MaxEngineRPM.
		Assert.Equal(360 - 220 * Kar.IdleRPM / Kar.MaxEngineRPM, Program.Find(Race + "/RPMNeedle").transform.eulerAngles.z, 0);
		Assert.False(Shown("Canvas/GarageUI"));
		Assert.Equal(CamControl.Camtype.RaceView, core.camControl.camtype);
		// After the car has waited through the countdown, throttle starts the race, and the race
		// camera follows at 5 to 8 units.
		Play("wait 200", "key UpArrow 200");
		Assert.True(DragRaceManager.RaceStarted);
		Assert.InRange(Vector3.Distance(Camera.main.transform.position, Core.TempCarInst.transform.position), 5, 8);

		// Exit puts the car back on the first garage spawn at its local origin and restores the
		// garage menu and the body view.
		Play("click " + Race + "/Exit");
		Assert.Equal(Core.GameMode.Garage, core.gamemode);
		Assert.Same(core.GarageCarSpawn[0], Core.TempCarInst.transform.parent);
		Assert.Equal(Vector3.zero, Core.TempCarInst.transform.localPosition);
		Assert.True(Shown("Canvas/GarageUI/Menu/Race"));
		Assert.False(Shown(Race));
		Assert.Equal(CamControl.Camtype.BodyView, core.camControl.camtype);
		// Entering race mode again shows the countdown from "3" after 155 frames.
		Play("click Canvas/GarageUI/Menu/Race", "wait 155");
		Assert.Equal("3", Text(Race + "/CountDown"));
	}

	[Fact]
	public void DrivingAcceleratesShiftsBrakesAndSteers()
	{
		StartRace();
		Transform car = Core.TempCarInst.transform;
		float x = car.position.x;
		// Gas with left steer held for 100 frames moves the car towards negative x and turns its
		// nose the same way.
		Play("press " + Race + "/Gas", "press " + Race + "/Left", "wait 100");
		Assert.True(Kar.SpeedMPH > 1);
		Assert.True(car.position.x < x - 0.1f);
		Assert.True(car.forward.x < -0.1f);
		// Braking for 150 frames from that low speed ends in reverse, shown as R.
		Play("release " + Race + "/Gas", "release " + Race + "/Left", "press " + Race + "/Brake", "wait 150");
		Assert.Equal("R", Text(Race + "/Gear"));
		Play("release " + Race + "/Brake");

		// 600 frames of UpArrow take the car past 20 MPH and out of first gear, and the gauge
		// texts are the controller's own values formatted F0 and N0.
		Play("key UpArrow 600");
		float speed = Kar.SpeedMPH;
		Assert.True(speed > 20);
		Assert.Equal(speed.ToString("F0") + "MPH", Text(Race + "/Speed"));
		Assert.Equal(Kar.EngineRPM.ToString("N0") + " RPM", Text(Race + "/RPM"));
		Assert.True(Kar.EngineRPM > Kar.IdleRPM);
		Assert.True(Kar.CurrentGear > 0);
		Assert.Equal((Kar.CurrentGear + 1).ToString(), Text(Race + "/Gear"));
		// 25 frames of brake cut at least 5 MPH. Left then gives a negative steerInput and, after
		// a 50 frame pause, Right gives a positive one.
		Play("key DownArrow 25");
		Assert.True(Kar.SpeedMPH < speed - 5);
		Play("key LeftArrow 25");
		Assert.True(Kar.Vehiclecontroller.steerInput < -0.1f);
		Play("wait 50", "key RightArrow 25");
		Assert.True(Kar.Vehiclecontroller.steerInput > 0.1f);
	}

	[Fact]
	public void BrakeHeldOverASecondAtStandstillReverses()
	{
		StartRace();
		// 45 frames of brake at a standstill stay in first gear at 0 MPH. By 75 frames the gearbox
		// is in reverse and SpeedMPH is negative, while the gauge shows its absolute value.
		Play("key DownArrow 45");
		Assert.Equal("1", Text(Race + "/Gear"));
		Assert.Equal(0, Kar.SpeedMPH);
		Play("key DownArrow 30");
		Assert.Equal("R", Text(Race + "/Gear"));
		Assert.True(Kar.SpeedMPH < -1);
		Assert.Equal(Mathf.Abs(Kar.SpeedMPH).ToString("F0") + "MPH", Text(Race + "/Speed"));
	}

	[Fact]
	public void ManualGearboxShiftsOncePerKeyAndButton()
	{
		BuyAndChooseFirstCar();
		Data.GameSave.CarsOwn[0].TransmissionParts[0] = Core.Clone(core.shopPartsList.transmissionParts[0]);
		// With the manual gearbox cloned in, Q held for 5 frames still shifts up only once, and
		// ShiftUp once more, which gives index 2, shown as "3".
		Play("click Canvas/GarageUI/Menu/Race", "key Q 5", "click " + Race + "/ShiftUp");
		Assert.Equal("3", Text(Race + "/Gear"));
		// E and one ShiftDown bring the gear back to index 0, and the second ShiftDown leaves it
		// there.
		Play("key E", "click " + Race + "/ShiftDown", "click " + Race + "/ShiftDown");
		Assert.Equal("1", Text(Race + "/Gear"));
	}

	[Fact]
	public void TurboBoostIsScaledByRpmWithAFourPsiFloor()
	{
		StartRace(0, 2);
		// With a 5 psi maximum, the scaled boost at idle falls under the 4 psi floor, so 4 is
		// kept. With 12 psi it is 12 * IdleRPM / TurboLagRPM, and after 200 throttle frames it
		// reaches the maximum of 12.
		Kar.maxTurboPsi = 5;
		Play("key UpArrow");
		Assert.Equal(4, Kar.turboPsi);
		Kar.maxTurboPsi = 12;
		Play("key UpArrow");
		Assert.Equal(12 * Kar.IdleRPM / Kar.TurboLagRPM, Kar.turboPsi, 1);
		Play("key UpArrow 200");
		Assert.Equal(12, Kar.turboPsi);
	}

	[Fact]
	public void NitrousDrainsAtFullThrottleAndRefillsThreeSecondsAfter()
	{
		StartRace(3);
		// Engine part 3 gives nitrous. 50 frames of full throttle drain NoS to 75, 145 frames off
		// the throttle leave it there, and the next 60 frames refill it by 16 to 20.
		Play("key UpArrow 50");
		Assert.Equal(75, Kar.NoS, 1);
		Play("wait 145");
		Assert.Equal(75, Kar.NoS, 1);
		Play("wait 60");
		Assert.InRange(Kar.NoS, 75 + 16, 75 + 20);
	}

	[Fact]
	public void DragRaceCountsDownTimesTheQuarterMileAndEndsAfterFortySeconds()
	{
		StartRace();
		Transform car = Core.TempCarInst.transform;
		// The car drives off, brakes for 45 frames and waits 160 frames. Pressing gas and steer
		// during the countdown then neither moves nor turns it.
		Play("press " + Race + "/Gas", "press " + Race + "/Left", "wait 80", "release " + Race + "/Gas", "release " + Race + "/Left", "key DownArrow 45", "wait 160");
		Vector3 held = car.position;
		float heading = car.eulerAngles.y;
		Play("press " + Race + "/Gas", "press " + Race + "/Left", "wait 30");
		Assert.Equal("2", Text(Race + "/CountDown"));
		Assert.Equal(new[] { held.x, held.z, heading }, new[] { car.position.x, car.position.z, car.eulerAngles.y });
		// Re-entering race mode after that run shows the starting line warning within two frames,
		// in the box's second colour.
		Play("release " + Race + "/Gas", "release " + Race + "/Left", "click " + Race + "/Exit", "click Canvas/GarageUI/Menu/Race", "wait 2");
		Assert.Equal("You are at the starting line,stop your car to start race!", Text(Message));
		Assert.Equal(core.warningmessagebox.Colors[1], core.warningmessagebox.Image.color);
		List<string> countDown = new List<string>();
		// Samples the countdown once a frame, for up to 400 frames, and records it only when it
		// changes, so it must read 3, 2, 1, Go! in order. The body is fully frozen while "1" is
		// shown.
		for (int i = 0; i < 400 && Text(Race + "/CountDown") != "Go!"; i++)
		{
			Play("wait 1");
			string shown = Text(Race + "/CountDown");
			if (shown != null && (countDown.Count == 0 || countDown[countDown.Count - 1] != shown))
				countDown.Add(shown);
			if (shown == "1")
				Assert.Equal(RigidbodyConstraints.FreezeAll, Kar.RigidBody.constraints);
		}
		Assert.Equal(new[] { "3", "2", "1", "Go!" }, countDown);
		// 1800 throttle frames reach the finish, and a first run's time is also the best time,
		// both formatted F.
		Play("key UpArrow 1800");
		float time = core.RaceUI.GetComponent<DragRaceManager>().Racetime;
		Assert.InRange(time, 15, 40);
		Assert.Equal("1/4 mile time: " + time.ToString("F") + "\nBest 1/4 mile time: " + time.ToString("F"), Text(Race + "/RaceTime"));

		// After a fresh start, 250 frames, a short throttle and then 2050 frames end the race with
		// "Race Over!" and clear RaceStarted. The message is gone 150 frames later.
		Play("click " + Race + "/Exit", "click Canvas/GarageUI/Menu/Race", "wait 250", "key UpArrow 20", "wait 2050");
		Assert.Equal("Race Over!", Text(Message));
		Assert.False(DragRaceManager.RaceStarted);
		Play("wait 150");
		Assert.False(Shown(Message));
	}

	[Fact]
	public void BestTimeIsKeptOverASlowerRun()
	{
		StartRace();
		DragRaceManager drag = core.RaceUI.GetComponent<DragRaceManager>();
		// Setting Racetime and tripping the finish trigger records each run, so the slower 25 s
		// run is shown while the best stays at 18.
		foreach (float run in new[] { 18f, 25f })
		{
			drag.Racetime = run;
			drag.FinishLine.InsideTrigger = true;
			Play("wait 1");
		}
		Assert.Equal("1/4 mile time: " + 25f.ToString("F") + "\nBest 1/4 mile time: " + 18f.ToString("F"), drag.RaceTimeDisplay.text);
	}
}
