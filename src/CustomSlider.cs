/*
 * Drives a horizontal slider made of child objects: a knob named Slider that moves along local x
 * from 0 to 2.6, a text indicator, a Title background and an optional OK button. Update reads the
 * first touch or the left mouse button, clears the per-press flags when a press begins and
 * ray-casts on move and release through CheckTheHit. CheckTheHit records which parts the pointer
 * crossed and fires the OK or indicator event on a tap. Drag deltas come from the InputController
 * hooked up in Awake; OnDrag snaps the knob in 0.26 steps, recomputes Value, rewrites the
 * indicator and raises ValueChanged. Init maps Value back onto the knob and reruns whenever Value
 * is set or the slider is enabled.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CustomSlider : MonoBehaviour
{
    /// <summary>
    /// Knob travel in local x; with the 0.26 step this is ten steps from end to end.
    /// </summary>
    private const float SliderLocalLenght = 2.6f;
    private const float SliderStep = 0.26f;

    public Camera Camera;
    public bool OkButtonEnabled;

    /// <summary>
    /// Lower end of the value range; with 0 the knob covers 0 to 1, and a positive value also sets
    /// the width of the range, as OnDrag computes it.
    /// </summary>
    public float FromValue;

    /// <summary>
    /// Chooses which end shows a word instead of a percentage: 1 shows ON at values of 1 and above,
    /// any other setting shows OFF at 0 and below.
    /// </summary>
    public int OffValue;

    public bool TransparentBackground;

    private float _value;
    /// <summary>
    /// Screen-space x drag gathered since the last snap; it keeps growing until it adds up to at
    /// least one step.
    /// </summary>
    private float _delta;
    private InputController _input;
    /// <summary>
    /// Transparency level when materials were last applied, used to detect when the level crosses
    /// 1.
    /// </summary>
    private float _prevValue;
    /// <summary>
    /// Knob local x after the last snap, the reference for measuring the next step.
    /// </summary>
    private float _prevX;
    private Vector3 _sliderLocPos;
    private Vector3 _sliderPos;

    private Block _levelBackgroundBlock;
    private Renderer _levelBackgroundRenderer;
    /// <summary>
    /// Per-press flags, cleared when a touch or mouse press begins: they record whether this press
    /// crossed the background or the knob, or already fired a button.
    /// </summary>
    private bool _levelBckGrndClicked;
    private TextMesh _levelIndicator;
    private GameObject _levelSlider;
    private bool _levelSliderClicked;
    private bool _anyButtonClicked;
    
    public event Action OkButtonPressed;
    public event Action<CustomSlider> IndicatorPressed;
    public event Action<float> ValueChanged;

    public float Value
    {
        get { return _value; }
        // Setting Value moves the knob and rewrites the indicator through Init, but does not raise
        // ValueChanged.
        set
        {
            _value = value;
            Init();
        }
    }

    public bool Lock { get; set; }

    private void OnOkButtonPressed()
    {
        Audio.Click(false);
        if (OkButtonPressed != null)
        {
            OkButtonPressed();
        }
    }

    private void OnIndicatorPressed()
    {
        if (IndicatorPressed != null)
        {
            IndicatorPressed(this);
        }
    }

    public void OnValueChanged(float newValue)
    {
        if (ValueChanged != null)
        {
            ValueChanged(newValue);
        }
    }

    public bool Enabled
    {
        get { return gameObject.active; }
        // Switches the whole hierarchy; turning it on also resyncs the knob and text with Value.
        set
        {
            gameObject.SetActiveRecursively(value);
            if (value)
            {
                Init();
            }
        }
    }

    /// <summary>
    /// Sets the global transparency flag and reapplies the background block's material, plus the
    /// common block material when the OK button is in use; the level saved in _prevValue is what
    /// OnDrag compares against to detect the next crossing of 1.
    /// </summary>
    private void ApplyMaterial(bool transparency)
    {
        Common.Transparency = transparency;
        _levelBackgroundBlock.ApplyMaterial();
        _prevValue = Common.TransparencyLevel;
        if (OkButtonEnabled)
        {
            CommonObject.ApplyBlockMaterial();
        }
    }

    #region Operations

    /// <summary>
    /// Walks every ray hit. Knob and background hits only set flags and never move the knob. OK and
    /// indicator fire only on release, at most once per press, and only if the press crossed
    /// neither the knob nor the background; the indicator case returns at once, so later hits are
    /// not examined.
    /// </summary>
    private void CheckTheHit(Vector3 position, bool drag)
    {
        if (Lock)
        {
            return;
        }

        var ray = Camera.ScreenPointToRay(position);

        var hits = new List<RaycastHit>(Physics.RaycastAll(ray.origin, ray.direction*8f, Camera.far));
        Debug.DrawRay(ray.origin, ray.direction * 8f);
        if (hits.Count < 1)
        {
            return;
        }

        foreach (var hit in hits)
        {
            switch (hit.collider.tag)
            {
                case "TransparencyLevelSlider":
                    if (hit.collider.gameObject == _levelSlider)
                    {
                        _levelSliderClicked = true;
                    }
                    break;
                case "TransparencyLevel":
                    // Only a background whose direct parent is this slider counts.
                    if (hit.collider.gameObject.transform.parent.gameObject == gameObject)
                    {
                        _levelBckGrndClicked = true;
                    }
                    break;
                case "Ok":
                    if (!_levelSliderClicked && !_levelBckGrndClicked && !drag && !_anyButtonClicked)
                    {
                        _anyButtonClicked = true;
                        OnOkButtonPressed();
                    }
                    break;
                case "CustomSliderIndicator":
                    if (!_anyButtonClicked && !_levelSliderClicked && !_levelBckGrndClicked && !drag
                        && hit.collider.gameObject.transform.parent.gameObject == gameObject)
                    {
                        _anyButtonClicked = true;
                        OnIndicatorPressed();
                    }
                    return;
            }
        }
    }

    private void OnDrag(Vector2 delta, bool fading)
    {
        // A drag moves the knob only when this press has hit both the knob and the background.
        if (fading || !_levelSliderClicked || !_levelBckGrndClicked || Lock)
        {
            return;
        }

        _delta += delta.x;
        _sliderPos = _levelSlider.transform.position;

        // Shifts the knob's screen position by the gathered delta and converts it back into the
        // parent's local space, so steps are measured in knob units whatever the camera or scale.
        var sliderScreenPos = Camera.WorldToScreenPoint(_sliderPos);
        sliderScreenPos = new Vector3(sliderScreenPos.x + _delta, sliderScreenPos.y, sliderScreenPos.z);

        var currentWorldPos = Camera.ScreenToWorldPoint(sliderScreenPos).x;
        var currentLocalPos =
            _levelSlider.transform.parent.transform.InverseTransformPoint(currentWorldPos,
                                                                          _levelSlider.transform.parent.transform.
                                                                              position.y,
                                                                          _levelSlider.transform.parent.transform.
                                                                              position.z);

        var difference = currentLocalPos.x - _prevX;

        // Less than one step since the last snap: return without clearing _delta, so the movement
        // keeps adding up.
        if (Math.Abs(difference) < SliderStep)
        {
            return;
        }

        // Example: a local move of 0.6 gives 0.6 / 0.26 ≈ 2.3, rounded to 2 steps, so the knob
        // moves 0.52.
        var steps = Mathf.Abs(Mathf.RoundToInt(difference/SliderStep));

        // Direction comes from the sign of the gathered delta, and the result is clamped to 0
        // through 2.6.
        if (_delta > 0.0f)
        {
            if (!Mathf.Approximately(_levelSlider.transform.localPosition.x, SliderLocalLenght))
            {
                var newValue = _levelSlider.transform.localPosition.x + SliderStep * steps;
                _levelSlider.transform.localPosition = new Vector3(
                    newValue < SliderLocalLenght ? newValue : SliderLocalLenght, _sliderLocPos.y, _sliderLocPos.z);
            }
        }
        else if (_delta < 0.0f)
        {
            if (!Mathf.Approximately(_levelSlider.transform.localPosition.x, 0.0f))
            {
                var newValue = _levelSlider.transform.localPosition.x - SliderStep * steps;
                _levelSlider.transform.localPosition = new Vector3(newValue > 0.0f ? newValue : 0.0f, _sliderLocPos.y,
                                                                   _sliderLocPos.z);
            }
        }

        _prevX = _levelSlider.transform.localPosition.x;
        _delta = 0f;

        // Examples: with FromValue 0, knob x 1.3 gives 0.5; with FromValue 2, knob x 1.3 gives 2 +
        // 0.5 × 2 = 3.
        _value = FromValue + _levelSlider.transform.localPosition.x/SliderLocalLenght*(FromValue > 0 ? FromValue : 1);

        OnValueChanged(_value);
        if (OffValue == 1)
        {
            // Percent text is Value × 100 with no decimals, e.g. 0.5 shows 50%.
            _levelIndicator.text = _value < 1 ? string.Format("{00:0}%", _value * 100.0f) : "ON";
        }
        else
        {
            _levelIndicator.text = _value > 0 ? string.Format("{00:0}%", _value*100.0f) : "OFF";
        }

        if (TransparentBackground)
        {
            // Materials change only when the level crosses 1: dropping below it from exactly 1
            // turns transparency on, and returning to 1 from below turns it off.
            if (Common.TransparencyLevel < 1.0f && Mathf.Approximately(_prevValue, 1.0f))
            {
                ApplyMaterial(true);
            }
            else if (Mathf.Approximately(Common.TransparencyLevel, 1.0f) && _prevValue < 1.0f)
            {
                ApplyMaterial(false);
            }

            if (Common.TransparencyLevel < 1.0f)
            {
                // While below 1, the background alpha follows the transparency level.
                var newColor = _levelBackgroundRenderer.material.color;
                newColor.a = Common.TransparencyLevel;

                _levelBackgroundRenderer.material.color = newColor;
                CommonObject.ApplyTransparency();
            }
        }
    }

    #endregion

    /// <summary>
    /// The Slider, Indicator and Title children must exist; the knob's starting local position is
    /// kept so that only x changes later. An InputController on the same object supplies the drag
    /// events.
    /// </summary>
    private void Awake()
    {
        if (!OkButtonEnabled)
        {
            var okBnn = transform.FindChildRecursively("OkButton");
            if (okBnn)
            {
                okBnn.gameObject.SetActiveRecursively(false);
            }
        }
        _levelSlider = transform.FindChildRecursively("Slider").gameObject;
        _sliderPos = _levelSlider.transform.position;
        _sliderLocPos = _levelSlider.transform.localPosition;

        _levelIndicator = transform.FindChildRecursively("Indicator").GetComponentInChildren<TextMesh>();

        var titleGameObject = transform.FindChildRecursively("Title").gameObject;
        _levelBackgroundRenderer = titleGameObject.GetComponentInChildren<Renderer>();
        _levelBackgroundBlock = titleGameObject.GetComponentInChildren<Block>();

        _input = GetComponent<InputController>();
        _input.Drag += OnDrag;
    }

    // Use this for initialization
    private void Start()
    {
        Init();
    }

    public void Init()
    {
        // For FromValue > 0 this is the inverse of OnDrag's formula: f..2f maps to 0..2.6.
        if (FromValue > 0)
        {
            _levelSlider.transform.localPosition =
                new Vector3((_value - FromValue)*SliderLocalLenght/FromValue, _sliderLocPos.y, _sliderLocPos.z);
        }
        else
        {
            _levelSlider.transform.localPosition = 
                new Vector3(_value * SliderLocalLenght, _sliderLocPos.y, _sliderLocPos.z);
        }

        if (OffValue == 1)
        {
            _levelIndicator.text = _value < 1 ? string.Format("{00:0}%", _value * 100.0f) : "ON";
        }
        else
        {
            _levelIndicator.text = _value > 0 ? string.Format("{00:0}%", _value * 100.0f) : "OFF";
        }

        if (TransparentBackground)
        {
            // With transparency on, the background alpha is set straight from Value.
            if (!Common.Transparency)
            {
                ApplyMaterial(false);
            }
            else
            {
                ApplyMaterial(true);

                var newColor = _levelBackgroundRenderer.material.color;
                newColor.a = _value;

                _levelBackgroundRenderer.material.color = newColor;
                CommonObject.ApplyTransparency();
            }
        }

        // Baselines for the next drag: the current transparency level and the knob x.
        _prevValue = Common.TransparencyLevel;
        _prevX = _levelSlider.transform.localPosition.x;
    }

    // Update is called once per frame
    private void Update()
    {
        // Touch takes precedence over the mouse, and only the first touch is read.
        if (Input.touchCount > 0)
        {
            var touch = Input.GetTouch(0);
            switch (touch.phase)
            {
                case TouchPhase.Began:
                    _levelBckGrndClicked = false;
                    _levelSliderClicked = false;
                    _anyButtonClicked = false;
                    _delta = 0f;
                    break;
                case TouchPhase.Moved:
                    CheckTheHit(touch.position, true);
                    break;
                case TouchPhase.Ended:
                    // The knob's collider is switched off and on again before the release
                    // ray-cast.
                    _levelSlider.collider.enabled = false;
                    _levelSlider.collider.enabled = true;
                    CheckTheHit(touch.position, false);
                    break;
                default:
                    break;
            }
        }
        else if (Input.GetMouseButtonDown(0))
        {
            _levelSliderClicked = false;
            _levelBckGrndClicked = false;
            _anyButtonClicked = false;
            _delta = 0f;
            _levelSlider.collider.enabled = false;
            _levelSlider.collider.enabled = true;
        }
        else if (Input.GetMouseButton(0))
        {
            CheckTheHit(Input.mousePosition, true);
        }

        // Mouse release is checked outside the if/else chain, so it is handled even in a frame
        // where a touch is present.
        if (Input.GetMouseButtonUp(0))
        {
            CheckTheHit(Input.mousePosition, false);
        }
    }
}
