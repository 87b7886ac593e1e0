/*
 * Holds scene-wide block materials, skybox textures and dialog boxes behind a static Instance that
 * Awake sets, and the static helpers below need that instance. It picks desktop or mobile block
 * materials from the transparency flags and an FPS flag, and writes the saved transparency level
 * into the alpha of the desktop materials. On later levels, unless the player has opted out, FPS
 * bound events bring up a dialog while the game is paused, and the answer either turns block
 * transparency off or keeps it on.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;
using Holoville.HOTween.Plugins;
using UnityEngine;

public class CommonObject : MonoBehaviour
{
    public DialogBox DialogBox;

    public Texture2D BlueShattersTexture;

    public Texture2D RedShattersTexture;

    public Texture2D GreenShattersTexture;
    
    private static CommonObject _instance;

    private bool _enoughFPS;

    public Material[] CubemapMobileBlocksMaterials;

    public GameObject DebrisPrefab;

    public Material[] DesktopBlocksMaterials;

    public Material[] MobileBlocksMaterials;

    public Texture2D[] SkySphereTextures;


    /// <summary>
    /// The desktop set is returned only when all three flags hold. If any one is false, for example
    /// Common.Transparency is off, the mobile set is returned.
    /// </summary>
    public Material[] BlocksMaterials
    {
        get
        {
            return _enoughFPS && Common.Transparency && Common.CurrentLevelShowTransparency? DesktopBlocksMaterials : MobileBlocksMaterials;
        }
    }

    public static CommonObject Instance
    {
        get { return _instance; }
    }

    public static void ApplyBlockMaterial()
    {
        foreach (var block in Block.GetBlocks())
        {
            block.ApplyMaterial();
        }
    }

	private void Awake()
	{
	    _instance = this;
        _enoughFPS = true;
        if (!PlayerPrefs.HasKey(Constants.Prefs.TransparencyDontShowAgain))
        {
			// The prompt is wired up only above level 3 on desktop or above level 4 elsewhere, so
			// level 4 qualifies only on desktop. _checkboxDialogBox exists only when this branch
			// runs.
			if ((Common.CurrentLevelWithOffset > 3 && DeviceInfo.IsDesktop) || 
                ((Common.CurrentLevelWithOffset > 4 && !DeviceInfo.IsDesktop)))
			{
				FPS.BottomBoundReached += FPSOnBottomBoundReached;
				FPS.UpperBoundReached += FPSOnUpperBoundReached;
				
				_checkboxDialogBox = GUIFactory.Instance.Get<CheckboxDialogBox>(GUIFactory.Instance.CheckboxDialogBox, new Vector2(0, 100));
				_checkboxDialogBox.LeftButtonClicked += () => CheckBoxDialogClosed(true);
				_checkboxDialogBox.RightButtonClicked += () => CheckBoxDialogClosed(false);
			}
        }

        // This runs whether or not the prompt is set up, so the saved level reaches the desktop
        // materials on every Awake.
        ApplyTransparency();
	    
		DialogBox = GUIFactory.Instance.Get<DialogBox>(GUIFactory.Instance.DialogBox);
	}

	void OnDestroy()
	{
		FPS.BottomBoundReached -= FPSOnBottomBoundReached;
		FPS.UpperBoundReached -= FPSOnUpperBoundReached;		
	}

	/// <summary>
	/// This needs Instance, so calling it before this object's Awake has run throws
	/// NullReferenceException.
	/// </summary>
	public static void DelayedStart(Action action, float delay)
    {
        Instance.StartCoroutine(DelayedStartCoroutine(action, delay));
    }

    public static void DelayedStartPause(Action action, float delay)
    {
        Instance.StartCoroutine(DelayedStartPauseCoroutine(action, delay));
    }

    public static void DelayedStart(Action action, YieldInstruction delay)
    {
        Instance.StartCoroutine(DelayedStartCoroutine(action, delay));
    }

    private static IEnumerator DelayedStartCoroutine(Action action, float delay)
    {
        // The wait is delay times Time.timeScale, counted in scaled time. For example, delay 2 at
        // timeScale 0.5 becomes WaitForSeconds(1).
        yield return new WaitForSeconds(delay*Time.timeScale);
        action();
    }

    private static IEnumerator DelayedStartPauseCoroutine(Action action, float delay)
    {
        // This is measured in real time, so the action still fires while timeScale is 0 during a
        // pause. The loop checks once per frame.
        var pauseEndTime = Time.realtimeSinceStartup + delay;
        while (Time.realtimeSinceStartup < pauseEndTime)
        {
            yield return 0;
        }
        action();
    }

    private static IEnumerator DelayedStartCoroutine(Action action, YieldInstruction delay)
    {
        yield return delay;
        action();
    }

    private CheckboxDialogBox _checkboxDialogBox;

    private GamePhase _oldPhase;

    private void FPSOnBottomBoundReached()
    {
        if (PlayerPrefs.HasKey(Constants.Prefs.TransparencyDontShowAgain) || !Common.Transparency)
        {
            return;
        }

        FPS.Enabled = false;

        // The phase is saved here so that CheckBoxDialogClosed can restore it after the pause.
        _oldPhase = Common.GamePhase;
        Common.GamePhase = GamePhase.Pause;
        _enoughFPS = true;
        
        _checkboxDialogBox.Message = "Would you like to improve 3D performance by turning Block Opacity On?";
        _checkboxDialogBox.Show("Yes", "No", "Do not show again", false);
    }

    private void FPSOnUpperBoundReached()
    {
        if (PlayerPrefs.HasKey(Constants.Prefs.TransparencyDontShowAgain) || !Common.Transparency)
        {
            return;
        }

        _enoughFPS = true;
        ApplyBlockMaterial();
    }

    /// <summary>
    /// Yes passes true, which turns transparency off for this level and globally. If the box is
    /// ticked, the choice is saved: Yes stores level 1 and Transparency 0, while No stores .65 on
    /// tablets or .75 elsewhere.
    /// </summary>
    private void CheckBoxDialogClosed(bool result)
    {
        Common.CurrentLevelShowTransparency = !result;
        Common.Transparency = Common.CurrentLevelShowTransparency;
        Common.GamePhase = _oldPhase;
        ApplyBlockMaterial();
        
        if (_checkboxDialogBox.IsChecked)
        {
            PlayerPrefs.SetInt(Constants.Prefs.TransparencyDontShowAgain, 1);
            Common.TransparencyLevel = Common.Transparency ? DeviceInfo.IsTablet ? .65f : .75f : 1f;
            PlayerPrefs.SetInt(Constants.Prefs.Transparency, Common.Transparency ? 1 : 0);
            Common.SaveTransparencyLevel();
        }

        // After any answer, neither FPS handler runs again for this object.
        FPS.BottomBoundReached -= FPSOnBottomBoundReached;
        FPS.UpperBoundReached -= FPSOnUpperBoundReached;
    }

    public static void ApplyTransparency()
    { 
        foreach(var m in Instance.DesktopBlocksMaterials)
        { 
            if(m.HasProperty("_Color"))
            {
                var c = m.color;
                c.a = Common.TransparencyLevel;
                m.color = c;
            }
        }
    }

    public static Texture2D GetSkybox(SkyboxType skybox)
    {
        if (skybox == SkyboxType.Random)
        {
            return Instance.SkySphereTextures[UnityEngine.Random.Range(0, Instance.SkySphereTextures.Length)];
        }
        // Non-random values map n to index n-1, so 3 gives element 2. The integer Range above
        // excludes Length, so the random pick covers every element.
        return Instance.SkySphereTextures[(int)skybox - 1];
    }
}
