using UnityEngine;

/// <summary>
/// A manager that is always there: the T of the loaded scene, else a new object with a T, made on
/// first use and kept across scene loads.
/// </summary>
public class BaseGameManager<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T instance;

    public static T GetInstance()
    {
        if (instance == null)
            instance = FindObjectOfType<T>();

        if (instance == null)
        {
            GameObject holder = new GameObject(typeof(T).Name);
            DontDestroyOnLoad(holder);
            instance = holder.AddComponent<T>();
        }
        return instance;
    }
}
