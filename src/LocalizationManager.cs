using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Serves the strings of Resources/Localization.txt, one ID=text a line. An unknown id comes back as
/// itself.
/// </summary>
public class LocalizationManager : BaseGameManager<LocalizationManager>
{
    private Dictionary<string, string> strings;

    public string GetString(string id)
    {
        if (strings == null)
        {
            strings = new Dictionary<string, string>();
            foreach (string line in Resources.Load<TextAsset>("Localization").text.Split('\n'))
            {
                int separator = line.IndexOf('=');
                if (separator > 0)
                    strings[line.Substring(0, separator)] = line.Substring(separator + 1).TrimEnd('\r');
            }
        }

        string text;
        return strings.TryGetValue(id, out text) ? text : id;
    }
}
