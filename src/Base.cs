using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The level being played. currentLevel is the one the map saved; the level itself sets the rest.
/// </summary>
public class Base : BaseSceneManager<Base>
{
    public static int currentLevel;

    public bool isRewardLevel;
    public List<GameObject> platforms;

    void Awake()
    {
        currentLevel = PlayerPrefs.GetInt("currentLevel");
    }
}
