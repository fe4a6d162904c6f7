/*
 * Quit dialog: Yes closes the application, No hides the dialog.
 */
using UnityEngine;

public class QuitUI : MonoBehaviour {
	public void Yes()
	{
		Application.Quit();
	}

	public void No()
	{
		gameObject.SetActive(false);
	}
}
