/*
 * Serializable record for one body part: price, weight, paint settings and mounted model.
 */
using UnityEngine;

[System.Serializable]
public class BodyParts {

	public string PartsName;
	public string Description;
	public float PartsPrice;
	public float Weight;
	public bool Paintable = true;
	public Color ColorPaint;
	public GameObject PartModel;
}
