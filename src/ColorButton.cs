/*
 * Stores this button's ColorIndex as the color chosen on core when clicked.
 */
using UnityEngine;
using UnityEngine.UI;

public class ColorButton : MonoBehaviour {
	public Button colorButton;
	public Core core;
	public int ColorIndex;
	// Use this for initialization
	void Start () {
		GetComponent<Button>().onClick.AddListener(ColorButtonHandler);
	}

	void ColorButtonHandler()
	{
		core.ChosenColor = ColorIndex;
	}
}
