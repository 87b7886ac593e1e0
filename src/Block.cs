/*
 * Shared behaviour for falling figures, whose tag sets their role: BlueFigure, RedFigure and
 * GreenFigure react differently when tapped or when they fall below y = -1. KillTheBlock plays a
 * hit sound, spawns debris and destroys the object. During play, a killed blue figure drops a
 * bonus or the level-2 tutorial bonus, and a killed red figure costs a life. TouchTheBlock sends
 * taps to KillTheBlock, or turns a green figure blue or red at random. Materials, the tutorial
 * flag and the last kill position are static and shared by all figures; subclasses supply only
 * ApplyMaterial and a Weight.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Базовый класс для фигур
/// </summary>
[ExecuteInEditMode]
public abstract class Block : MonoBehaviour
{
    /// <summary>
    /// Filled from CommonObject.BlocksMaterials by the first Awake that finds it null.
    /// </summary>
    internal static Material[] Materials;
    /// <summary>
    /// Playable tags that GetBlocks searches; the static and non-game tags handled in GetMaterial
    /// are not listed.
    /// </summary>
    private static readonly string[] Tags = new[] { "BlueFigure", "RedFigure", "GreenFigure" };

    /// <summary>
    /// Set by each subclass in Start, which runs after Awake, so it reads 0 before then.
    /// </summary>
    internal int Weight;
    /// <summary>
    /// Shared by all figures: set by ShowBonusHelp, cleared by every Block Awake and by
    /// OnBonusOnStoped.
    /// </summary>
    private static bool _bonusHelpWasShown;

    public BonusType? BonusType { get; set; }

    /// <summary>
    /// A frozen figure is kinematic and ignores gravity; the getter reads only isKinematic.
    /// </summary>
    public bool IsFrozen
    {
        set
        {
            gameObject.rigidbody.isKinematic = value;
            gameObject.rigidbody.useGravity = !value;
        }
        get { return gameObject.rigidbody.isKinematic; }
    }

    /// <summary>
    /// Written by KillTheBlock before the tag switch, so it holds the position of the latest kill
    /// of any colour.
    /// </summary>
    public static Vector3 LastKilledBlockPosition = Vector3.zero;
    /// <summary>
    /// Where the tutorial bonus starts; stored just before ShowBonusHelp and read later by
    /// ThrowBonus.
    /// </summary>
    private static Vector3 _bonusPosition;

    /// <summary>
    /// Действия при смерти фигуры и начислении очков
    /// </summary>
    public void KillTheBlock(bool touch = true)
    {
        int score = 0;
        // Debris is created here but started only at the end with the tag; Unity defers Destroy to
        // the end of the frame, so gameObject.tag is still readable there.
        GameObject debris = (GameObject)Instantiate(CommonObject.Instance.DebrisPrefab, gameObject.transform.position,
                                                    Quaternion.identity);
        LastKilledBlockPosition = transform.position;
        switch (gameObject.tag)
        {
            case "BlueFigure":
                Audio.Instance.PlayAudioClip(Audio.Instance.BlueHitSound[UnityEngine.Random.Range(0, Audio.Instance.BlueHitSound.Length)], Vector3.zero, false);
                var block = gameObject.GetComponent<Block>();
                if (touch)
                {
                    // Only a tapped blue figure scores; one that falls off keeps score 0 and skips
                    // AddScore below.
                    score = Constants.Game.BlueBlockScore;
                }
                if (Common.GamePhase == GamePhase.Play)
                {
                    // On level 2 with the tutorial on (PlayerPrefs default 1), the first blue kill
                    // shows bonus help instead of dropping a bonus; ThrowBonus throws that bonus
                    // later.
                    if (!_bonusHelpWasShown 
                        && Common.CurrentLevelWithOffset == 2
                        && PlayerPrefs.GetInt("ShowTutorial", 1) == 1)
                    {
                        _bonusPosition = gameObject.transform.position;
                        ShowBonusHelp();
                    }
                    else
                    {
                        // A bonus assigned to this figure comes first; otherwise the next queued
                        // bonus is used, and nothing drops if the queue is empty.
                        if (block.BonusType != null)
                        {
                            Main.Bonus.Go(transform.position, block.BonusType.Value);
                        }
                        else
                        {
                            if (Common.BonusQueue.Count() > 0)
                            {
                                Main.Bonus.Go(transform.position, Common.BonusQueue.Dequeue());
                            }
                        }
                    }
                }
                Destroy(gameObject);
                if (score != 0)
                {
                    Common.AddScore(score);
                }
                break;
            case "RedFigure":
                Audio.Instance.PlayAudioClip(Audio.Instance.RedHitSound[UnityEngine.Random.Range(0, Audio.Instance.RedHitSound.Length)], Vector3.zero, false);
                // A red figure scores whether tapped or fallen, with a different value for each,
                // and always costs a life.
                score = touch ? Constants.Game.TouchedRedBlockScore : Constants.Game.FalledRedBlockScore;
                Destroy(gameObject);
                Common.AddScore(score);
                Common.DecreaseLives();
                break;
            case "GreenFigure":
                // Green figures reuse the blue hit sounds and give no score and no bonus.
                Audio.Instance.PlayAudioClip(Audio.Instance.BlueHitSound[UnityEngine.Random.Range(0, Audio.Instance.BlueHitSound.Length)], Vector3.zero, false);
                Destroy(gameObject);
                break;
        }
        // After every kill, the quiz opens if this level's quiz is unsolved and has not been asked
        // yet.
        if (Quiz.Instance != null 
            && !Quiz.IsSolved(Common.CurrentLevelWithOffset) 
            && !Common.CurrentLevelQuizAsked)
        {
            Quiz.Instance.ShowQuiz();
        }
        debris.GetComponent<Debris>().Go(gameObject.tag);
    }

    /// <summary>
    /// Marks the help as shown, so the next blue kill drops bonuses normally, and moves the
    /// tutorial to step 2.
    /// </summary>
    private static void ShowBonusHelp()
    {
        _bonusHelpWasShown = true;
        if (Tutorial.Instance != null)
        {
            Tutorial.Instance.Continue(2);
        }
    }

    /// <summary>
    /// Resumes play and throws a crystal bonus from the stored position. Each handler removes both
    /// subscriptions, so whichever of Hit or Stoped fires first ends the tracking.
    /// </summary>
    public static void ThrowBonus()
    {
        Common.GamePhase = GamePhase.Play;
        Main.Bonus.Go(_bonusPosition, global::BonusType.Crystal, true);
        Main.Bonus.Hit += OnBonusOnHit;
        Main.Bonus.Stoped += OnBonusOnStoped;
    }

    /// <summary>
    /// The bonus stopped without being hit; clearing the flag lets the next level-2 blue kill show
    /// the help again.
    /// </summary>
    private static void OnBonusOnStoped(BonusType obj)
    {
        _bonusHelpWasShown = false;

        Main.Bonus.Hit -= OnBonusOnHit;
        Main.Bonus.Stoped -= OnBonusOnStoped;
    }

    /// <summary>
    /// The bonus was hit, so the tutorial moves on to step 3.
    /// </summary>
    private static void OnBonusOnHit(BonusType obj)
    {
        if (Tutorial.Instance != null)
        {
            Tutorial.Instance.Continue(3);
        }
        Main.Bonus.Hit -= OnBonusOnHit;
        Main.Bonus.Stoped -= OnBonusOnStoped;
    }

    /// <summary>
    /// Действия при нажатии на фигурку.
    /// </summary>
    public void TouchTheBlock()
    {
        // Taps are ignored outside the play phase and while the shuffle bonus is active.
        if (Common.GamePhase != GamePhase.Play || Common.BonusEffecting == BonusEffecting.Shuffle)
            return;
        switch (gameObject.tag)
        {
            case "BlueFigure":
            case "RedFigure":
                KillTheBlock();
                break;
            case "GreenFigure":
                Audio.Instance.PlayAudioClip(Audio.Instance.GreenHitSound[UnityEngine.Random.Range(0, Audio.Instance.GreenHitSound.Length)], Vector3.zero, false);
                // Integer Range(0, 2) excludes 2, so blue and red each have a 1 in 2 chance;
                // ApplyMaterial then makes the colour match the new tag.
                gameObject.tag = UnityEngine.Random.Range(0, 2) == 0 ? "BlueFigure" : "RedFigure";
                ApplyMaterial();
                break;
        }
    }

    public abstract void ApplyMaterial();

    private void Awake()
    {
        _bonusHelpWasShown = false;
        // Any exception is swallowed. If reading the rigidbody throws, FieldForce stays 20 and no
        // material is applied.
        try
        {
            // Magnet pull scales with mass: a mass of 5 gives 20, the same as the default.
            FieldForce = rigidbody.mass*4;
            if (Materials == null)
            {
                Materials = CommonObject.Instance.BlocksMaterials;
            }
            ApplyMaterial();
        }
        catch (Exception)
        {
        }
    }

    #region Magnetic properties  

    protected float FieldForce = 20;

    private void FixedUpdate()
    {
        if (Common.BonusEffecting != BonusEffecting.Magnet)
        {
            return;
        }
        // The pull points at the vertical axis at the block's own height, so only x and z change.
        // The force grows linearly: at x = 2 with FieldForce 20, the push is 40 toward x = 0.
        var center = new Vector3(0f, transform.position.y, 0f);
        var distance = center - transform.position;
        rigidbody.AddForce(distance*FieldForce);
    }

    #endregion

    private void Update()
    {
        //Вылетание фигурки за границу сцены
        if (!Application.isPlaying) return;
        // A fall passes touch = false, so a blue figure scores nothing and a red one gets the
        // fallen-block score.
        if (transform.position.y < -1f)
            KillTheBlock(false);
    }

    public static IList<Block> GetBlocks()
    {
        // Active playable figures, highest y first; GetComponent gives null for a tagged object
        // that has no Block.
        return Tags.SelectMany(s => GameObject.FindGameObjectsWithTag(s)).OrderByDescending(y => y.transform.position.y).Where(b => b.active).Select(o => o.GetComponent<Block>()).ToList();
    }

    public static IEnumerable<Block> GetBlueBlocks()
    {
        // Not sorted, and lazily evaluated, so each enumeration searches the scene again.
        return GameObject.FindGameObjectsWithTag("BlueFigure").Select(b => b.GetComponent<Block>());
    }

    internal Material GetMaterial()
    {
        // BlocksMaterials indices 0 to 3 map to blue, red, green and static; any other tag keeps
        // the current renderer material.
        switch (gameObject.tag)
        {
            case "BlueFigure":
            case "BlueFigureNonGame":
                return CommonObject.Instance.BlocksMaterials[0];
            case "RedFigure":
                return CommonObject.Instance.BlocksMaterials[1];
            case "GreenFigure":
                return CommonObject.Instance.BlocksMaterials[2];
            case "StaticFigure":
                // Static figures are frozen as a side effect of fetching their material.
                rigidbody.useGravity = false;
                rigidbody.isKinematic = true;
                return CommonObject.Instance.BlocksMaterials[3];
        }
        return renderer.material;
    }
}
