using UnityEngine;

[ExecuteInEditMode]
public class posteffect : ImageEffectBase
{
    /// <summary>
    /// Lets other scripts set shader values on the effect's material.
    /// </summary>
    public Material Material()
    {
        return material;
    }

    // Called by camera to apply image effect
    void OnRenderImage(RenderTexture source, RenderTexture destination)
    {
		Graphics.Blit( source, destination, material );
    }
}
