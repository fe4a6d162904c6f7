using UnityEngine;

public class IconLookAt : MonoBehaviour {
	public Transform Camera;
	// Update is called once per frame
	void Update () {
		// Keeps the icon facing the assigned camera every frame.
		transform.LookAt(Camera);
	}
}
