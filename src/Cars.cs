/*
 * Serializable record of one car: its names, paint settings, price and stats, its model, and lists
 * of engine, body, drive and transmission parts.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class Cars {
    public string CarName;
    public string CarTypeName;
    public string EngineModel;
    public string EngineModelName;

    public bool Paintable = true;
    public bool FillParts;
    public bool FillColor;
    public Color Paint;
    public float PaintType;
    public float CarPrice;
    public float Weight;
    public float HorsePower;
    public string Description;
    public GameObject CarModel;
    /// <summary>
    /// Each part list starts empty, not null, so a new car can be filled without first creating
    /// lists.
    /// </summary>
    public List<EngineParts> engine = new List<EngineParts>();
    public List<BodyParts> Body = new List<BodyParts>();
    public List<DriveParts> Drive = new List<DriveParts>();
    public List<TransmissionParts> TransmissionParts = new List<TransmissionParts>();
}
