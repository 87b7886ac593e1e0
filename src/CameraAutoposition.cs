/*
 * Moves the camera so all blocks fit in view. It gathers each block's mesh renderer bounds,
 * centres the camera vertically on them, and pulls it back along z far enough for both their
 * height and width to fit with a margin, leaving x unchanged.
 */
using System.Linq;
using UnityEngine;

public class CameraAutoposition : MonoBehaviour 
{
    public void AutoPosition()
    {
        // The query is deferred, so each of the five Selects below enumerates the blocks again.
        var renderers = Block.GetBlocks().Select(b => b.transform.FindComponentRecursively<MeshFilter>().GetComponent<Renderer>());

        float maxY = Mathf.Max(renderers.Select(r => r.bounds.max.y).ToArray());
        float minY = Mathf.Min(renderers.Select(r => r.bounds.min.y).ToArray());

        float maxX = Mathf.Max(renderers.Select(r => r.bounds.max.x).ToArray());
        float minX = Mathf.Min(renderers.Select(r => r.bounds.min.x).ToArray());
        float minZ = Mathf.Min(renderers.Select(r => r.bounds.min.z).ToArray());

        float CenterY = (maxY + minY) / 2;

        // Dividing by 0.8 makes the blocks fill 80% of the view: 4 units tall gives 5.
        float distY = (maxY - minY) / 0.8f;

        float distX = (maxX - minX) / 0.8f;

        // Distance at which the view height equals distY: with a 60 degree field of view, tan 30°
        // ≈ 0.577, so distY 5 gives 2.5 / 0.577 ≈ 4.33.
        float zbyY = distY / 2 / Mathf.Tan(this.camera.fieldOfView / 2 * Mathf.Deg2Rad);

        // Horizontal fit: the half-width of the view at distance 1 is the vertical one times the
        // aspect ratio.
        float zbyX = distX / 2 / (Mathf.Tan(this.camera.fieldOfView / 2 * Mathf.Deg2Rad) * this.camera.aspect);

        // The larger distance satisfies both fits, measured toward -z from the blocks' nearest
        // face at minZ.
        float newZ = -Mathf.Max(zbyX, zbyY) + minZ;

        transform.position = new Vector3(transform.position.x, CenterY, newZ);
    }

    public static CameraAutoposition FindInstance()
    {
        // GetComponent returns null if the main camera has no CameraAutoposition.
        return Camera.mainCamera.GetComponent<CameraAutoposition>();
    }
}
