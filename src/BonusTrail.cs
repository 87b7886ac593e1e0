/*
 * Shows a particle trail that flies from a block to the bonus and then follows it. Show colours
 * the trail by bonus type, starts emission at the block and for one second chases the bonus with
 * iTween; a delayed callback then switches Update to following the bonus exactly. Hide only stops
 * emission, and Update deactivates the object once the last particles die, so the trail fades out
 * instead of vanishing. The trail reads the bonus's position every frame, so Show must be called
 * before it becomes active.
 */
using UnityEngine;

[RequireComponent(typeof(ParticleEmitter), typeof(ParticleAnimator), typeof(ParticleRenderer))]
public class BonusTrail : MonoBehaviour
{
    public bool Enabled
    {
        get { return gameObject.active; }
        set { gameObject.active = value; }
    }

    void Awake()
    {
        Enabled = false;
    }

    private Bonus _bonus;
    private bool _followMode;
    /// <summary>
    /// Counts Show calls. With Show at 0 and again at 0.6 seconds, the first callback at 1.0 sees 1
    /// ≠ 2 and does nothing; only the second, at 1.6, switches to follow mode.
    /// </summary>
    private int _shows;

    public void Show(Vector3 block, Bonus bonus)
    {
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

        particleEmitter.emit = true;
        Enabled = true;

        transform.position = block;
        _bonus = bonus;
        // Cleared so a reused trail chases again instead of snapping straight onto the bonus.
        _followMode = false;

        // After one second the tween is stopped and the trail locks onto the bonus directly, since
        // the chase lags a moving target. Only the latest Show's callback does this.
        var show = ++_shows;
        CommonObject.DelayedStart(() =>
            {
                if (show != _shows) return;
                iTween.Stop(gameObject);
                _followMode = true;
            }, 1.0f);
    }

    public void Hide()
    {
        particleEmitter.emit = false;
    }

    void Update()
    {
        if (!_followMode)
        {
            // Called every frame with a 3 second time, so the trail eases toward the bonus's
            // current position and lags behind it.
            iTween.MoveUpdate(gameObject, iTween.Hash(
                "position", _bonus.transform,
                "time", 3.0f));
        }
        else
        {
            transform.position = _bonus.transform.position;
        }

        // Emission off and no particles left means Hide ran and the fade has finished; a Show
        // before then turns emission back on and keeps the trail alive.
        if (!particleEmitter.emit && particleEmitter.particleCount == 0)
        {
            Enabled = false;
        }
    }
}
