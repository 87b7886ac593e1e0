/*
 * Shows a GUITexture that swaps images with the pointer: MouseOver on hover, Active while pressed,
 * and Normal on exit or release. Clicks come from the base class polling each frame, hit-tested
 * against the texture.
 */
using UnityEngine;

[RequireComponent(typeof(GUITexture))]
public class TextureButton : VisualButton
{
    public Texture2D Normal;

    public Texture2D MouseOver;

    public Texture2D Active;

    // Update is called once per frame
    private void Update()
    {
        InternalUpdate();
    }

    protected override bool IsHit(Vector3 position)
    {
        return guiTexture.HitTest(position);
    }

    protected override void DoMouseEnter()
    {
        guiTexture.texture = MouseOver;
    }

    protected override void DoMouseExit()
    {
        guiTexture.texture = Normal;
    }

    protected override void DoMouseDown()
    {
        guiTexture.texture = Active;
    }

    protected override void DoMouseUp()
    {
        guiTexture.texture = Normal;
    }
}
