/*
 * Block with Weight 30 that paints child Box02 by tag.
 */
using UnityEngine;


public class Tetris : Block
{
    private void Start()
    {
        Weight = 30;
    }

    public override void ApplyMaterial()
    {
        transform.Find("Box02").renderer.material = GetMaterial();
    }
}
