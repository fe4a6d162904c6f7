/*
 * Each time the object is enabled, scrolls the list back to the top (normalized position 1).
 */
using UnityEngine;
using UnityEngine.UI;
public class PartsShopUI : MonoBehaviour
{
    public ScrollRect scrollRect;

    private void OnEnable()
    {
        ResetsScrollBar();
    }

    public void ResetsScrollBar()
    {
        scrollRect.verticalNormalizedPosition = 1;
    }
}
