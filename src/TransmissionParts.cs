/*
 * Serializable data for one transmission part: price, tier, weight, health and strength, gear
 * ratios with final gear, manual or automatic shift settings, drivetrain and a model object to
 * mount.
 */
using UnityEngine;

[System.Serializable]
public class TransmissionParts
{
	public enum DriveTrains{FWD,RWD,AWD}
	
	public enum PartsType{Transmission}

	/// <summary>
	/// The only field with a default, 5000.
	/// </summary>
	public float AutoCurrentShift = 5000;
	
	public string PartsName;
	public string Description;
	public string EngineModel;
	public string EngineModelName;
	public float PartsPrice;
	public float PartsTier;
	public float Weight;
	public float Health;
	public float Strength;
	public float AutoMaxShift;
	public float FinalGear;
	public float[] GearRatios;
	public bool Manual;
	public bool AutoTunable;
	public DriveTrains drivetrain;
	public PartsType partstype;

	public GameObject Model;
}
