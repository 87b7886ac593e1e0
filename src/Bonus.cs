/*
 * Launches a single bonus object from one side edge of the view, floats it upward while it spins,
 * and drives its beam, trail and explosion effects. Go places the bonus, shows the child mesh that
 * matches its type, starts the trail at once and the beam 0.3 later, then sets IsMoving after 0.5
 * so Update starts the rise. When y passes 4, Update turns the effects off and raises Stoped. A
 * separate MoveTo path eases the bonus to a given position and can end in Hide, which parks it
 * below the view and raises Hided. Launch requests that arrive while any of these is under way are
 * pushed onto Common.BonusQueue.
 */
using UnityEngine;

public class Bonus : MonoBehaviour
{
    private const int TextureSize = 128;
    /// <summary>
    /// Go starts the bonus at y -4, so Hide parks it lower still.
    /// </summary>
    private const int HideY = -10;

    /// <summary>
    /// Set by each Awake that passes its checks, so the last such Bonus to wake is the one Instance
    /// returns.
    /// </summary>
    private static Bonus _instance;
    public BonusType BonusType;
    private GameObject _camera;
    /// <summary>
    /// Horizontal half-width of the view at depth _z, set in Start; Go starts the bonus 0.2 inside
    /// either edge.
    /// </summary>
    private float _x;
    private float _z;
    private Transform _bonus;
    /// <summary>
    /// True only in the 0.5 window between Go and IsMoving becoming true, so a second Go in that
    /// window is queued.
    /// </summary>
    private bool _preparingToShow;

    public BonusEffects Effects;
    private BonusBeam _beam;
    private BonusTrail _trail;
    private BonusExplosion _explosion;

    private void Awake()
    {
        // Each missing effect throws before _instance is assigned, so Instance never points at a
        // half-set-up bonus.
        if (Effects.BeamInstance == null)
        {
            throw new System.ArgumentNullException("Beam instance not referenced!");
        }

        _beam = Effects.BeamInstance;

        if (Effects.TrailInstance == null)
        {
            throw new System.ArgumentNullException("Trail instance not referenced!");
        }

        _trail = Effects.TrailInstance;

        if (Effects.ExplosionInstance == null)
        {
            throw new System.ArgumentNullException("Explosion instance not referenced!");
        }

        _explosion = Effects.ExplosionInstance;

        _instance = this;
    }

    public event System.Action<BonusType> Stoped;
    public event System.Action<BonusType> Hided;
    public event System.Action<BonusType> Hit;

    public static Bonus Instance
    {
        get { return _instance; }
    }

    public bool IsMoving { get; private set; }

    public bool IsImportantBonus
    {
        get
        {
            return BonusType == BonusType.Crystal ||
                   BonusType == BonusType.Plus2Lives ||
                   BonusType == BonusType.Random;
        }
    }

    public bool IsTutorialBonus { get; set; }

    private void Start()
    {
        name = "Bonus";
        _camera = GameObject.FindGameObjectWithTag("MainCamera");
        _z = 2.75f;
        // ScreenToWorldPoint of the screen's bottom-left corner gives the left edge's world x; Go
        // uses ±_x for both edges, so this treats the view as centred on x 0.
        _x = Mathf.Abs(_camera.camera.ScreenToWorldPoint(new Vector3(0,0,_z)).x);
    }

    public void Go(Vector3 blockPosition, BonusType type, bool isTutorial = false)
    {
        // Bonuses are only launched in the Play phase; calls in any other phase are dropped,
        // not queued.
        if (Common.GamePhase != GamePhase.Play)
            return;

        if (IsMoving || Common.BonusEffecting != BonusEffecting.None || _isMoveTo || _preparingToShow)
        {
            Common.BonusQueue.Enqueue(type);
            return;
        }

        // Random.Range with ints excludes the upper bound, so the result is 0 or 1 and each side
        // is picked half the time; with _x at 3 the start x is 2.8 or -2.8.
        transform.localPosition = Random.Range(0, 2) == 0 ? new Vector3(_x-0.2f, -4, _z) : new Vector3(-_x+0.2f, -4, _z);
        BonusType = type;
        // Must follow the BonusType assignment, since BonusVisibility reads it.
        BonusVisibility();
        IsTutorialBonus = isTutorial;

        this.DelayedStart(() => _beam.TurnOn(this), 0.3f); //0.3 wait while bonus changing texture
        _trail.Show(blockPosition, this);

        audio.PlayIfNeed(true);

        _preparingToShow = true;
        this.DelayedStart(() =>
            {
                IsMoving = true;
                _preparingToShow = false;
            }, 0.5f);
    }

    /// <summary>
    /// Enables renderers only under the child whose name equals the BonusType enum name and hides
    /// every other child; a child without its own renderer has its direct children toggled instead.
    /// </summary>
    public void BonusVisibility()
    {
        foreach (Transform bonus in transform)
        {
            bool visible = BonusType.ToString().Equals(bonus.name);

            if (bonus.renderer != null) // if is Crystal (without childs)
                bonus.renderer.enabled = visible;
            else // if is bonus (with childs)
                foreach (Transform b in bonus.transform)
                    b.renderer.enabled = visible;
        }
    }

    private void Update()
    {
        if (_isMoveTo)
        {
            // Each frame closes a 3·dt share of the remaining gap, an exponential ease; the move
            // ends once within 0.01 units.
            transform.localPosition = Vector3.Lerp(transform.localPosition, _moveToPosition, Time.smoothDeltaTime*3);

            if ((transform.localPosition - _moveToPosition).magnitude < 0.01)
            {
                _isMoveTo = false;
                if (_hideOnStop)
                {
                    Hide();
                }
            }
        }
        if (!IsMoving) return;

        // The rise eases toward y 10 at 0.25·dt per frame, so the gap from y -4 shrinks from 14 to
        // 6 in about ln(14/6)/0.25 ≈ 3.4 seconds of Play time before this triggers.
        if (transform.localPosition.y > 4f)
        {
            IsMoving = false;
            _beam.TurnOff();
            _trail.Hide();

            OnStoped();
        }
        else if (Common.GamePhase == GamePhase.Play)
        {
            // Movement pauses while the game is in any phase other than Play, but IsMoving
            // stays true.
            transform.localPosition = Vector3.Lerp(transform.localPosition, new Vector3(transform.localPosition.x, 10, transform.localPosition.z), Time.smoothDeltaTime*0.25f);

            // At 135 degrees per second around y, one full turn takes about 2.7 seconds.
            Vector3 rotate = new Vector3 (0, 135f * Time.deltaTime, 0);
            
            // Apply the rotation to the object's transform component.
            transform.Rotate(rotate);
        }
    }

    /// <summary>
    /// Halts both motion paths without raising Stoped or moving the bonus.
    /// </summary>
    public void Stop()
    {
        IsMoving = false;
        _isMoveTo = false;
        Common.BonusEffecting = BonusEffecting.None;
        _beam.TurnOff();
        _trail.Hide();
    }

    public void Hide()
    {
        // Resetting the rotation also clears any spin and any rotation set by MoveTo.
        transform.localPosition = new Vector3(transform.localPosition.x, HideY, transform.localPosition.z);
        transform.localRotation = Quaternion.Euler(0, 0, 0);
        Common.BonusEffecting = BonusEffecting.None;
        OnHided();
    }

    public void OnStoped()
    {
        if (Stoped != null)
            Stoped(BonusType);
    }

    private void OnHided()
    {
        if (Hided != null)
            Hided(BonusType);
    }

    /// <summary>
    /// Leaves IsMoving and the position unchanged.
    /// </summary>
    public void OnHitting()
    {
        _beam.TurnOff();
        _trail.Hide();
        _explosion.Explode(this);

        if (Hit != null)
            Hit(BonusType);

        // Flurry analytics
        var eventName = "Bonus";
        var infoHash = new System.Collections.Generic.Dictionary<string, string>();
        infoHash.Add("Type", BonusType.ToString());
        Flurry.LogEventWithParameters(eventName, infoHash);
    }

    private bool _isMoveTo;
    private Vector3 _moveToPosition;
    private bool _hideOnStop;

    /// <summary>
    /// This overload always hides the bonus on arrival.
    /// </summary>
    public void MoveTo(Vector3 localPosition, Quaternion euler)
    {
        MoveTo(localPosition, euler, true);
    }

    public void MoveTo(Vector3 localPosition, Quaternion euler, bool hideOnStop)
    {
        _hideOnStop = hideOnStop;
        _moveToPosition = localPosition;
        // Only position is eased in Update; the rotation is applied at once.
        gameObject.transform.localRotation = euler;
        _isMoveTo = true;
    }

    /// <summary>
    /// Unlike Go, this does not touch IsMoving, the beam or the trail, and the bonus stays at
    /// stopPosition.
    /// </summary>
    public void ActivateFreeze(Vector3 startPosition, Vector3 stopPosition)
    {
        BonusType = BonusType.Freeze;
        transform.localPosition = startPosition;
        BonusVisibility();
        _explosion.Explode(this);
        MoveTo(stopPosition, Quaternion.Euler(348, 342, 0), false);
    }
}
