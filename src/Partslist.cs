/*
 * Asset holding four editable lists of part entries, one each for engine, transmission, drive and
 * body parts, each starting empty.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class Partslist : ScriptableObject
{
    public List<EngineParts> engineParts = new List<EngineParts>();//Engine
    public List<TransmissionParts> transmissionParts = new List<TransmissionParts>();//transmission
    public List<DriveParts> driveParts = new List<DriveParts>();//Drive
    public List<BodyParts> bodyParts = new List<BodyParts>();//Body
}
