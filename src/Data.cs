/*
 * Holds everything the player owns: part inventories by type, owned cars and money.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class Data {
	public List<EngineParts> engineParts = new List<EngineParts>();
	public List<TransmissionParts> transmissionParts = new List<TransmissionParts>();
	public List<DriveParts> driveParts = new List<DriveParts>();
	public List<BodyParts> bodyParts = new List<BodyParts>();

	public List<Cars> CarsOwn = new List<Cars>();
	private float[] encrypt;
	public float Money = 500;

	/// <summary>
	/// The single shared save that the other scripts read and change; the private constructor keeps
	/// code outside Data from creating another.
	/// </summary>
	public static Data GameSave = new Data();

	Data()
	{
	}
}
