/*
 * Shows a timed message box, green-style with Colors[1] or warning-style with Colors[0], and hides
 * it after the given seconds. Each call cancels the pending hide, so a new message gets its full
 * time.
 */
using UnityEngine;
using UnityEngine.UI;

public class WarningMessagebox : MonoBehaviour {

	public Text Message;
	public Image Image;
	public GameObject MessageBox;
	public Color[] Colors;

	public void GreenMessage(string message, float Timer)
	{
	Image.color = Colors[1];
		Message.text = message;
		MessageBox.SetActive(true);
		// A pending Invoke from an earlier message is cancelled, so each message stays its full time.
		CancelInvoke("SetInActive");
		Invoke("SetInActive",Timer);
	}
	
	public void WarningMessage(string message, float Timer)
	{
		Image.color = Colors[0];
		Message.text = message;
		MessageBox.SetActive(true);
		CancelInvoke("SetInActive");
		Invoke("SetInActive",Timer);
	}

	public void WarningMessage(string message)
	{
		Image.color = Colors[0];
		Message.text = message;
		MessageBox.SetActive(true);
		CancelInvoke("SetInActive");
		// The one-argument form always waits 3 seconds.
		Invoke("SetInActive",3);
	}

	void SetInActive()
	{
		// Deactivates this script's own object, not the MessageBox field.
		gameObject.SetActive(false);
	}
}
