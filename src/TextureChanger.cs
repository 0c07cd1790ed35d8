using UnityEngine;

public class TextureChanger : MonoBehaviour
{
    public Texture texturte;
    public Material mat;
    // Start is called before the first frame update
    void Start()
    {
        // The texture is set on the shared material asset, so every renderer using mat is
        // affected.
        mat.SetTexture("_Texture", texturte);
    }
}
