using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Info panel for a shop part. Its exit button hides the panel instead of destroying it.
/// </summary>
public class PartsInfo : MonoBehaviour
{
    public Text PartsSpec;
    public Text PartsDescription;
    public RawImage Image;
    public Button ExitButton;

    // Start is called before the first frame update
    void Start()
    {
        // Registered in Start, which runs only once, so reopening the panel does not add duplicate
        // listeners.
        ExitButton.onClick.AddListener(ExitMenu);
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void ExitMenu()
    {
        gameObject.SetActive(false);
    }
}
