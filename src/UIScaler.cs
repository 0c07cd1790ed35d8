/*
 * Sets the top and bottom insets of a UI margin rect on Awake, using larger values when the screen
 * is more than twice as tall as it is wide.
 */
using UnityEngine;

public class UIScaler : BaseSceneManager<UIScaler>
{
    [SerializeField]
    private RectTransform uiMargins;

    private void Awake()
    {
        UpdateMargins();
    }

    public void UpdateMargins()
    {
        float minTopMargin = 0f;
        float maxBottomMargin = 170f;

        // Example: a 2436 by 1125 screen gives about 2.17, which selects -100 for the top and 250
        // for the bottom.
        if ((float)Screen.height / (float)Screen.width > 2f)
        {
            minTopMargin = -100f;
            maxBottomMargin = 250f;
        }
        uiMargins.offsetMax = new Vector2(0f, minTopMargin);
        uiMargins.offsetMin = new Vector2(0f, maxBottomMargin);
    }
}
