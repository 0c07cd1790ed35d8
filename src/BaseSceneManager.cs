using UnityEngine;

/// <summary>
/// The T of the loaded scene, found again after a scene change.
/// </summary>
public class BaseSceneManager<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T instance;

    public static T Instance
    {
        get
        {
            if (instance == null)
                instance = FindObjectOfType<T>();
            return instance;
        }
    }
}
