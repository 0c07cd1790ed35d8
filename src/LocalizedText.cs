/*
 * Fills the attached Text from LocalizationManager each time the object is enabled and can pick a
 * random color from the gradient. When XXX is set, the "XXX" placeholder is replaced before
 * uppercasing, so the inserted value is uppercased too.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class LocalizedText : MonoBehaviour
{
    [SerializeField] private string textID;
    [SerializeField] private string XXX;
    [SerializeField] private bool capitalized;
    [SerializeField] private bool randomColor;
    [SerializeField] private Gradient colorRange;

    void OnEnable()
    {
        UpdateText();
    }

    public void UpdateText()
    {
        GetComponent<Text>().text = LocalizationManager.GetInstance().GetString(textID);
        if (randomColor)
        {
            GetComponent<Text>().color = colorRange.Evaluate(Random.Range(0f, 1f));
        }

        if (XXX != string.Empty)
        {
            GetComponent<Text>().text = GetComponent<Text>().text.Replace("XXX", XXX);
        }

        if (capitalized)
            GetComponent<Text>().text = GetComponent<Text>().text.ToUpper();
    }
}
