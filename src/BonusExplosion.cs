/*
 * Plays a one-shot particle burst at the bonus's position, coloured by the bonus type. Awake hides
 * it; Explode sets the colour animation, moves to the bonus, emits a burst and activates the
 * object, and Update deactivates it once every particle has died, so the next Explode starts from
 * a hidden emitter.
 */
using UnityEngine;

[RequireComponent(typeof(ParticleEmitter))]
public class BonusExplosion : MonoBehaviour
{
    public bool Active
    {
        get
        {
            return gameObject.active;
        }
        set
        {
            gameObject.active = value;
        }
    }

    void Awake()
    {
        Active = false;
    }

    public void Explode(Bonus bonus)
    {
        // Uses the same type-to-colour table as BonusTrail.Show, so burst and trail match;
        // Plus1Life and Plus2Lives share a colour and unlisted types get white.
        switch (bonus.BonusType)
        {
            case BonusType.Freeze:
                GetComponent<ParticleAnimator>().colorAnimation = Constants.Colors.FreezeTrail;
                break;

            case BonusType.Magnet:
                GetComponent<ParticleAnimator>().colorAnimation = Constants.Colors.MagnetTrail;
                break;

            case BonusType.Plus1Life:
            case BonusType.Plus2Lives:
                GetComponent<ParticleAnimator>().colorAnimation = Constants.Colors.LifeTrail;
                break;

            case BonusType.Random:
                GetComponent<ParticleAnimator>().colorAnimation = Constants.Colors.RandomTrail;
                break;

            case BonusType.ScoreX2:
                GetComponent<ParticleAnimator>().colorAnimation = Constants.Colors.ScoreX2Trail;
                break;

            case BonusType.Shuffle:
                GetComponent<ParticleAnimator>().colorAnimation = Constants.Colors.ShuffleTrail;
                break;

            case BonusType.Crystal:
                GetComponent<ParticleAnimator>().colorAnimation = Constants.Colors.CrystalTrail;
                break;

            default:
                GetComponent<ParticleAnimator>().colorAnimation = Constants.Colors.DefaultWhite;
                break;
        }

        transform.position = bonus.transform.position;
        particleEmitter.Emit();
        // Active is set after the burst; from then Update checks the particle count every frame.
        Active = true;
    }

    void Update()
    {
        // If the burst produced no particles, the object hides on its first Update.
        if (particleEmitter.particleCount == 0)
        {
            Active = false;
        }
    }
}
