/*
 * Runs the CRT effect's setup before culling and applies it to each rendered camera image.
 */
using UnityEngine;

[AddComponentMenu("Image Effects/CRT/Ultimate CRT")]
public class CRTEffect : BaseCRTEffect
{
    void OnPreCull()
    {
        InternalPreRender();
    }

    void OnRenderImage(RenderTexture src, RenderTexture dest)
    {
        ProcessEffect(src, dest);
    }
}
