using System.Collections.Generic;
using UnityEngine;

public class colorSchemen : BaseSceneManager<colorSchemen>
{
    public List<GameObject> spots;

    /// <summary>
    /// Shows the splash of the current platform skin alone. Id 0 is splash 0 and id 11 + i is
    /// splash i, as SideScrollPanel maps them.
    /// </summary>
    public void SwitchSpot()
    {
        int skinId = BaseSceneManager<SkinManager>.Instance.currentSkinPlatform;
        int spotIndex = skinId == 0 ? 0 : skinId - 11;

        for (int i = 0; i < spots.Count; i++)
            spots[i].SetActive(i == spotIndex);
    }
}
