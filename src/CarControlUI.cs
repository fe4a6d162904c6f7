/*
 * Turns keyboard or UI-button input into throttle, brake and steering for the controller reached
 * through core.CarControl, and draws its dashboard. Each frame Update reads keys first, then
 * refreshes needles, gear, RPM and speed text, and last runs InputControl, which eases steering
 * and chooses between braking and reversing. Throttle, Brake, Steer and Shift let UI buttons set
 * the same stored inputs the keys set.
 */
using UnityEngine;
using UnityEngine.UI;

public class CarControlUI : MonoBehaviour {

	public Core core;

	public Transform RPMNeedle;
	public float RPMNeedleMaxRot = 220;

	private float RPMNeedleRotation;
	
	public Transform BoostNeedle;
	public float BoostNeedleMaxRot = 110;
	
	private float BoostNeedleRotation;

	public Text RPMDigit;
	public Text GearDigit;
	public Text MaxPsi;
	public Text Speed;

	public GameObject ShiftUp;
	public GameObject ShiftDown;

	public GameObject BoostGuage;

	private float ThrottleInput;
	private float BrakeInput;
	private float SteerInput;

	/// <summary>
	/// Seconds spent near standstill with brake held; past one second the brake starts driving the
	/// car backwards.
	/// </summary>
	private float ReverseTime;
	private bool Reversing;

	void Update () {
		KeyInput();
		RPMneedle();
		Geardigit();
		RPMdigit();
		Boostneedle();
		UpdateSpeed();
		InputControl();
	}

	void UpdateSpeed()
	{
		// Abs keeps the readout positive while reversing; F0 rounds to whole miles per hour.
		Speed.text = Mathf.Abs(core.CarControl.SpeedMPH).ToString("F0") + "MPH";
	}

	void OnEnable()
	{

		if (core.CarControl.isTurbo)
		{
		MaxPsi.text = core.CarControl.maxTurboPsi.ToString("##");	
		BoostGuage.SetActive(true);
			}
			else
		{
		BoostGuage.SetActive(false);	
		}

 
	}
	void Boostneedle()
	{

		// Angle is the boost share of the sweep: with 110 degrees, 7.5 of 15 psi gives 55; the
		// needle then eases there at 3 times deltaTime per frame.
		BoostNeedleRotation = BoostNeedleMaxRot * core.CarControl.turboPsi / core.CarControl.maxTurboPsi;
		
		BoostNeedle.transform.rotation = Quaternion.Lerp(BoostNeedle.transform.rotation,
	                                               Quaternion.Euler(BoostNeedle.transform.eulerAngles.x,BoostNeedle.transform.eulerAngles.y, -BoostNeedleRotation),
			                                               3 * Time.deltaTime);
		
	}

	void Geardigit()
	{
		if(Reversing)
		{
			GearDigit.text = "R";
		}
		else
		{
			// CurrentGear counts from zero, so index 0 shows as 1.
			GearDigit.text = (core.CarControl.CurrentGear + 1).ToString();	
		}
	
	}

	void RPMdigit()
	{
		RPMDigit.text = core.CarControl.EngineRPM.ToString("N0") + " RPM";
	}

	void RPMneedle()
	{
		
		// Angle is the RPM share of RPMNeedleMaxRot: 3500 of 7000 RPM at 220 gives 110 degrees,
		// applied as a negative z rotation.
		RPMNeedleRotation = RPMNeedleMaxRot * core.CarControl.EngineRPM /core.CarControl.MaxEngineRPM;

	

		
		RPMNeedle.transform.rotation = Quaternion.Lerp(RPMNeedle.transform.rotation,
	                                               Quaternion.Euler(RPMNeedle.transform.eulerAngles.x,RPMNeedle.transform.eulerAngles.y, -RPMNeedleRotation),
		                                               10 * Time.deltaTime);
		
	}

	public void Throttle(float input)
	{
		ThrottleInput = input;
	}

	void InputControl()
	{
	
		// Letting go recentres at 5 times deltaTime, about 8% of the gap per frame at 60 fps,
		// while steering in eases at deltaTime/2, about 0.8%.
		if(SteerInput == 0)
		{
		core.CarControl.Vehiclecontroller.steerInput = Mathf.Lerp(core.CarControl.Vehiclecontroller.steerInput,SteerInput,5 * Time.deltaTime);
		}
		else
		{
		core.CarControl.Vehiclecontroller.steerInput = Mathf.Lerp(core.CarControl.Vehiclecontroller.steerInput,SteerInput,Time.deltaTime / 2);
		}


		// Stopped, braking and not at full throttle: after one second brake is released and
		// becomes negative throttle; during that second the controller keeps its earlier inputs.
		if(core.CarControl.SpeedMPH < 1 && BrakeInput > 0 && ThrottleInput < 1)
		{
			ReverseTime+= Time.deltaTime;

			if(ReverseTime > 1)
			{		
				Reversing = true;
				core.CarControl.Vehiclecontroller.brakeInput = 0;
				core.CarControl.Vehiclecontroller.throttleInput = -BrakeInput;
			}
		}
		else
		{
		core.CarControl.Vehiclecontroller.throttleInput = ThrottleInput;
		core.CarControl.Vehiclecontroller.brakeInput = BrakeInput;
		}

		
		// Moving over 1 MPH clears reverse, so the next stop needs a fresh one-second hold.
		if (core.CarControl.SpeedMPH > 1)
		{
			ReverseTime = 0;
			Reversing = false;
		}
	}

	public void Brake(float input)
	{
		BrakeInput = input;
	}

	public void Steer(float input)
	{
		SteerInput = input;
	}

	public void Shift(float input)
	{
		// 1 shifts up; any other value shifts down.
		if (input == 1)
		{
		core.CarControl.ShiftUp();
		}
		else
		{
		core.CarControl.DownShift();
		}
	}

	void KeyInput()
	{

		if (Input.GetKeyDown(KeyCode.UpArrow))
		{
			ThrottleInput = 1;
		}
		
		if (Input.GetKeyUp(KeyCode.UpArrow))
		{
			
			ThrottleInput = 0;
		}
		
			if (Input.GetKeyDown(KeyCode.DownArrow))
		{
			BrakeInput = 1;
		}

		if (Input.GetKeyUp(KeyCode.DownArrow))
		{
			BrakeInput = 0;
		}

		if (Input.GetKeyDown(KeyCode.LeftArrow))
		{
			SteerInput = -1;
		}
		if (Input.GetKeyUp(KeyCode.LeftArrow))
		{
			
			SteerInput = 0;
		}

		if (Input.GetKey(KeyCode.RightArrow))
		{
			SteerInput = 1;
		}
		
		if (Input.GetKeyUp(KeyCode.RightArrow))
		{
			
			SteerInput = 0;
		}

		if(Input.GetKeyDown(KeyCode.Q))
		{
			Shift(1);
		}

		if(Input.GetKeyDown(KeyCode.E))
		{
			Shift(0);
		}
	}

}
