/*
 * CRT effect variant driven by camera post-render instead of OnRenderImage. It prepares before
 * culling, falls back to a screen-sized texture when the base creates none, and processes that
 * texture with no destination.
 */
using UnityEngine;

[AddComponentMenu("Image Effects/CRT/Ultimate CRT (standalone)")]
public class StandaloneCRTEffect : BaseCRTEffect
{
    void OnPreCull()
    {
        InternalPreRender();
    }

    protected override RenderTexture CreateCameraTexture(RenderTexture currentCameraTexture)
    {
        RenderTexture tex = base.CreateCameraTexture(currentCameraTexture);

        if (tex != null)
        {
            return tex;
        }
        else
        {
            // Depth 0 means the texture has no depth buffer.
            return new RenderTexture(Screen.width, Screen.height, 0);
        }
    }

    protected override void OnCameraPostRender(Texture texture)
    {
        ProcessEffect(texture, null);
    }
}
