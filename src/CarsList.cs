/*
 * Asset that holds a parts list and separate lists of used and new cars.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class CarsList : ScriptableObject {
    public Partslist partsList;
    public List<Cars> UsedCars = new List<Cars>();
    public List<Cars> NewCars = new List<Cars>();

}
