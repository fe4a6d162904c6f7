/*
 * Serializable record for one wheel, tire, suspension or brake part, holding its shop data,
 * physical stats, model and corner of the car. partType says which of the four it is, and
 * DependsOn holds further part types. New parts default to a price of 50 and a weight of 20.
 */
using UnityEngine;

[System.Serializable]
public class DriveParts {	
	
	public string  PartsName;
	public string  Description;
	public string  CarTypeName=null;	
	
	public float PartTier;
	public float  PartSerial;
	public float  PartsPrice=50;
 	public float  SpringSize;
	public float SpringSizeRequired;
	public float  Camber;
	public float  SpringHardness;
	public float  ShockAbsorber;
	public float  BrakingPower;
	public float  Weight=20;
	public float  WheelSize;
	public float  WheelWidth; 
	public float Wheeloffset;
	public float  TireRatio;
	public float  TireGrip;
	
	public GameObject  PartModel;
	public Locations location;
	public PartType partType;	
	public PartType[] DependsOn;

	//location of parts
		public enum Locations
		{
			FL,
			RL,
			FR,
			RR,
		}
	
	//part type
		public enum PartType 
	{
		Wheel,
		Tire,
		Suspension,
		Brake,
	
	}
}
