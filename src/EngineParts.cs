using UnityEngine;

[System.Serializable]
public class EngineParts {

	public string PartsName;
	public string Description;
	/// <summary>
	/// Engine this part is made for; empty fits every engine.
	/// </summary>
	public string EngineModel;
	public float PartsPrice;
	public float Weight;
	public float HorsePower;
	public float TurboPsi;
	public PartType partType;
	/// <summary>
	/// Part types that must be mounted before this one.
	/// </summary>
	public PartType[] DependsOn;
	public GameObject PartGameObject;

	public enum PartType
	{
		Block,
		Intake,
		Exhaust,
		Turbo,
		Nitrous,
	}
}
