// Stand-in for the CRT image-effect asset's base class (third-party, not the real asset): it keeps
// the camera texture and post-render hook of the real one, and as the renderer's stand-in it
// records each processed frame instead of drawing it.
using UnityEngine;

public class BaseCRTEffect : MonoBehaviour
{
    public enum Preset { Default, GreenTerminal }

    public Preset predefinedModel = Preset.Default;

    private Camera cam;
    private RenderTexture cameraTexture;
    private bool hooked;

    /// <summary>Frames processed so far, and what the last one read, wrote to (null: the screen) and looked like.</summary>
    public int ProcessedFrames { get; private set; }
    public Texture LastSource { get; private set; }
    public RenderTexture LastDestination { get; private set; }
    public Preset LastPreset { get; private set; }

    /// <summary>Before the camera culls: the texture it renders into, and the post-render hook for it.</summary>
    protected void InternalPreRender()
    {
        if (cam == null) cam = GetComponent<Camera>();
        var texture = CreateCameraTexture(cameraTexture);
        if (texture != cameraTexture)
        {
            cameraTexture = texture;
            cam.targetTexture = texture;
        }
        if (texture != null && !hooked)
        {
            hooked = true;
            Camera.onPostRender += PostRender;
        }
    }

    private void PostRender(Camera rendered)
    {
        if (this == null)
        {
            Camera.onPostRender -= PostRender;
            return;
        }
        if (rendered == cam && cameraTexture != null) OnCameraPostRender(cameraTexture);
    }

    /// <summary>Applies the preset to source and writes it to destination, the screen when null.</summary>
    protected void ProcessEffect(Texture source, RenderTexture destination)
    {
        ProcessedFrames++;
        LastSource = source;
        LastDestination = destination;
        LastPreset = predefinedModel;
    }

    /// <summary>Keeps the current texture while it fits the screen; otherwise none.</summary>
    protected virtual RenderTexture CreateCameraTexture(RenderTexture currentCameraTexture) =>
        currentCameraTexture != null && currentCameraTexture.width == Screen.width && currentCameraTexture.height == Screen.height
            ? currentCameraTexture : null;

    protected virtual void OnCameraPostRender(Texture texture)
    {
        ProcessEffect(texture, null);
    }
}
