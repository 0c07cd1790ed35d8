/*
 * Pressing C starts a coroutine that hides the UI canvas and points the camera at each of three
 * serialized render textures in turn. For each one it reads the pixels into a temporary RGB
 * texture, encodes them as PNG and writes the file under the persistent data path. A run number
 * kept in PlayerPrefs is read, incremented and saved, so files from successive runs get distinct
 * suffixes. At the end the camera target is cleared and the canvas is shown again.
 */
using System.Collections;
using UnityEngine;
using System.IO;

public class ScreenShotMaker : MonoBehaviour {
    [SerializeField]
    Camera camera;
    [SerializeField]
    Canvas canvas;
    [SerializeField]
    RenderTexture iPhonePlus;
    [SerializeField]
    RenderTexture iPhoneX;
    [SerializeField]
    RenderTexture iPadPro;
    /// <summary>
    /// Run counter for the file names. It is reloaded from PlayerPrefs at the start of each run, so
    /// its initial 0 only matters when no key is stored, in which case the first run writes suffix
    /// 1.
    /// </summary>
    int n = 0;

    void Update()
    {
       if (Input.GetKeyDown(KeyCode.C))
        {
            StartCoroutine(MakeScreenShots());
        }
    }

    void MakeScreenshot()
    {
      
    }

    IEnumerator MakeScreenShots()
    {
        if (PlayerPrefs.HasKey("ScreenShotNumber"))
        {
            n = PlayerPrefs.GetInt("ScreenShotNumber");
        }

        n++;
        // The canvas stays hidden for all three captures and is reactivated only after the last
        // file is written.
        canvas.gameObject.SetActive(false);
        camera.targetTexture = iPhonePlus;
        // Waiting for the end of the frame lets the camera render into its new target before any
        // pixels are read.
        yield return new WaitForEndOfFrame();
        Texture2D tex = new Texture2D(iPhonePlus.width, iPhonePlus.height, TextureFormat.RGB24, false);
        // ReadPixels copies from the active render texture, so the target must be made active
        // first; the Rect spans the full texture size, so the whole image is copied.
        RenderTexture.active = iPhonePlus;
        camera.Render();
        tex.ReadPixels(new Rect(0, 0, iPhonePlus.width, iPhonePlus.height), 0, 0);
        tex.Apply();

        // Encode texture into PNG
        byte[] bytes = tex.EncodeToPNG();
        // Each capture allocates a new Texture2D, so it is destroyed as soon as its PNG bytes
        // exist.
        Destroy(tex);
        // Example: with a stored counter of 3, this run writes files ending in _4.png.
        string screenShotPath = Application.persistentDataPath + "/iPhonePlus_" + n.ToString() + ".png";
        File.WriteAllBytes(screenShotPath, bytes);

        // Clearing the target and waiting a frame returns the camera to the screen between
        // captures.
        camera.targetTexture = null;
        yield return new WaitForEndOfFrame();

        camera.targetTexture = iPadPro;
        yield return new WaitForEndOfFrame();

        tex = new Texture2D(iPadPro.width, iPadPro.height, TextureFormat.RGB24, false);
        RenderTexture.active = iPadPro;
        tex.ReadPixels(new Rect(0, 0, iPadPro.width, iPadPro.height), 0, 0);
        tex.Apply();

        // Encode texture into PNG
        bytes = tex.EncodeToPNG();
        Destroy(tex);
        screenShotPath = Application.persistentDataPath + "/iPadPro_" + n.ToString() + ".png";
        File.WriteAllBytes(screenShotPath, bytes);
        PlayerPrefs.SetInt("ScreenShotNumber", n);

        camera.targetTexture = null;
        yield return new WaitForEndOfFrame();

        camera.targetTexture = iPhoneX;
        yield return new WaitForEndOfFrame();
        tex = new Texture2D(iPhoneX.width, iPhoneX.height, TextureFormat.RGB24, false);
        RenderTexture.active = iPhoneX;
        camera.Render();
        tex.ReadPixels(new Rect(0, 0, iPhoneX.width, iPhoneX.height), 0, 0);
        tex.Apply();

        // Encode texture into PNG
        bytes = tex.EncodeToPNG();
        Destroy(tex);
        screenShotPath = Application.persistentDataPath + "/iPhoneX_" + n.ToString() + ".png";
        File.WriteAllBytes(screenShotPath, bytes);

        camera.targetTexture = null;
        canvas.gameObject.SetActive(true);
        Debug.Log("Screenshots saved to: " + screenShotPath);
    }
}
