/*
 * Blits the camera image through the effect material after setting its _Fade color from the public
 * fade field.
 */
using UnityEngine;

[ExecuteInEditMode]
public class posteffect2 : ImageEffectBase
{
    public Material Material()
    {
        return material;
    }

    // Called by camera to apply image effect
    void OnRenderImage(RenderTexture source, RenderTexture destination)
    {
        material.SetColor("_Fade", fade);
		Graphics.Blit( source, destination, material );
    }

    public Color fade;

}
