/*
 * Holds the skin, platform and column choices as public indexes. Start restores each one from
 * PlayerPrefs, falling back to 0, and each Set method saves its choice. For skins, only the chosen
 * GameObject is left active. The platform choice is applied through SwitchSpot on the colorSchemen
 * scene manager, and the column choice swaps the shader and texture on a shared material. The
 * preview methods change what is shown without writing to PlayerPrefs.
 */
using System.Collections.Generic;
using UnityEngine;
using TapticPlugin;

public class SkinManager : BaseSceneManager<SkinManager> {
    public List<GameObject> skins;
    public Material platformMat;
    public Material columnMat;
    public List<Texture> textures;
    /// <summary>
    /// Index into skins that ActiveSkin reads directly, so it must stay within the list.
    /// </summary>
    public int currentSkin = 0;
    public int currentSkinPlatform = 0;
    public int currentSkinColumn = 0;

    void Start ()
    {
        if (PlayerPrefs.HasKey("currentSkin"))
        {
            currentSkin = PlayerPrefs.GetInt("currentSkin");
            SetSkin(currentSkin);
        }
        else
        {
            SetSkin(0);
        }

        if (PlayerPrefs.HasKey("currentSkinPlatform"))
        {
            currentSkinPlatform = PlayerPrefs.GetInt("currentSkinPlatform");
            SetSkinPlatform(currentSkinPlatform);
        }
        else
        {
            SetSkinPlatform(0);
        }
         
        if (PlayerPrefs.HasKey("currentSkinColumn"))
        {
            currentSkinColumn = PlayerPrefs.GetInt("currentSkinColumn");
            SetSkinColumn(currentSkinColumn);
        }
        else
        {
            SetSkinColumn(0);
        }
    }

    public GameObject ActiveSkin() {
        return skins[currentSkin];
    }

    public void SetSkin(int skinId) {
        currentSkin = skinId;

        for (int i = 0; i < skins.Count; i++) {
            // Every other skin is deactivated, so exactly one stays active when skinId is in
            // range.
            skins[i].gameObject.SetActive(i == skinId);
        }

        PlayerPrefs.SetInt("currentSkin", currentSkin);
    }

    /// <summary>
    /// Unlike SetSkin, this leaves currentSkin and the stored value unchanged.
    /// </summary>
    public void PreviewSkin(int id) {
        for (int i = 0; i < skins.Count; i++) {
            skins[i].gameObject.SetActive(i == id);
        }
    }

    public void PreviewSplash(int id)
    {
        // The index changes in memory only; SetSkinPlatform is the method that also saves it.
        currentSkinPlatform = id;
        BaseSceneManager<colorSchemen>.Instance.SwitchSpot();
    }

    public void SetSkinColumn(int skinId)
    {
        currentSkinColumn = skinId;
        // 0 selects the plain shader and sets no texture.
        if (skinId == 0)
        {
            columnMat.shader = Shader.Find("CustomMaterial");
        }
        else
        {
            columnMat.shader = Shader.Find("CustomMaterialNormal");
            // Nonzero column ids start at 12: id 12 uses textures[0] and id 13 uses textures[1].
            columnMat.SetTexture("_Texture", textures[(skinId - 12)]);
        }
        PlayerPrefs.SetInt("currentSkinColumn", currentSkinColumn);
    }

    public void SetSkinPlatform(int skinId)
    {
        currentSkinPlatform = skinId;
        BaseSceneManager<colorSchemen>.Instance.SwitchSpot();
        PlayerPrefs.SetInt("currentSkinPlatform", currentSkinPlatform);
    }
}
