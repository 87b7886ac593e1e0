/*
 * Draws a coloured beam that follows the bonus while it rises. Awake hides it, TurnOn colours it
 * by bonus type and activates it, and Update places it half a unit below the bonus each frame;
 * TurnOff deactivates the object, which also stops Update.
 */
using UnityEngine;

[RequireComponent(typeof(LineRenderer))]
public class BonusBeam : MonoBehaviour
{
    /// <summary>
    /// Update only runs while the object is active, and it only becomes active in TurnOn, which
    /// assigns _bonus in the same call.
    /// </summary>
    public bool Active
    {
        get { return gameObject.active; }
        set {
            if (gameObject != null)
            {
                gameObject.active = value;
            }
        }
    }

    void Awake()
    {
        Active = false;
    }

    private Bonus _bonus;

    /// <summary>
    /// World-space offset from the bonus, half a unit below it.
    /// </summary>
    private static readonly Vector3 Offset = new Vector3(0, -0.5f, 0);

    public void TurnOn(Bonus bonus)
    {
        Active = true;
        _bonus = bonus;

        // Plus1Life and Plus2Lives share the life colour; any unlisted type gets DefaultBeam.
        switch (bonus.BonusType)
        {
            case BonusType.Freeze:
                // Reading renderer.material gives this renderer its own material copy, so the
                // colour change stays on this beam.
                renderer.material.color = Constants.Colors.FreezeBeam;
                break;

            case BonusType.Magnet:
                renderer.material.color = Constants.Colors.MagnetBeam;
                break;

            case BonusType.Plus1Life:
            case BonusType.Plus2Lives:
                renderer.material.color = Constants.Colors.LifeBeam;
                break;

            case BonusType.Random:
                renderer.material.color = Constants.Colors.RandomBeam;
                break;

            case BonusType.ScoreX2:
                renderer.material.color = Constants.Colors.ScoreX2Beam;
                break;

            case BonusType.Shuffle:
                renderer.material.color = Constants.Colors.ShuffleBeam;
                break;

            case BonusType.Crystal:
                renderer.material.color = Constants.Colors.CrystalBeam;
                break;

            default:
                renderer.material.color = Constants.Colors.DefaultBeam;
                break;
        }
    }

    public void TurnOff()
    {
        Active = false;
    }

    void Update()
    {
        transform.position = _bonus.transform.position + Offset;
    }
}
