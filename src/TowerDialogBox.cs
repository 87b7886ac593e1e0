/*
 * Extends DialogBox with three answer checkboxes that act as a single choice, plus a Do not show
 * again box. Awake finds all four and hides them before the base Awake runs, then wires the answer
 * handlers. Show reveals the boxes with the given texts and label size before the base Show, and
 * Hide deactivates them before the base Hide. The chosen answer's label text is kept in Answer,
 * and IsChecked reports the Do not show again box.
 */
using UnityEngine;

public class TowerDialogBox : DialogBox
{
    private UICheckbox _checkbox1;
    private UICheckbox _checkbox2;
    private UICheckbox _checkbox3;
    private UICheckbox _checkboxDontShowAgain;

    /// <summary>
    /// Empty until an answer box is checked, and empty again after any click that leaves the
    /// clicked box unchecked.
    /// </summary>
    public string Answer { get; set; }

    /// <summary>
    /// Reads only the Do not show again box; the chosen answer is read through Answer.
    /// </summary>
    public bool IsChecked
    {
        get
        {
            return _checkboxDontShowAgain.isChecked;
        }
    }

    protected void Awake()
    {
        ShowToolbarPosition = new Vector3(0f, -135f, 0f);
        HideToolbarPosition = new Vector3(0f, -75f, 0f);

        _checkbox1 = transform.FindChildRecursively("Checkbox1").GetComponent<UICheckbox>();
        _checkbox1.isChecked = false;
        _checkbox1.gameObject.SetActiveRecursively(false);
        
        _checkbox2 = transform.FindChildRecursively("Checkbox2").GetComponent<UICheckbox>();
        _checkbox2.isChecked = false;
        _checkbox2.gameObject.SetActiveRecursively(false);

        _checkbox3 = transform.FindChildRecursively("Checkbox3").GetComponent<UICheckbox>();
        _checkbox3.isChecked = false;
        _checkbox3.gameObject.SetActiveRecursively(false);
        
        _checkboxDontShowAgain = transform.FindChildRecursively("CheckboxDontShowAgain").GetComponent<UICheckbox>();
        _checkboxDontShowAgain.isChecked = false;
        _checkboxDontShowAgain.gameObject.SetActiveRecursively(false);

        base.Awake();

        Size = InitialSize;

        // If the clicked box reads as checked, the other two are unchecked and its label becomes
        // Answer, so at most one answer is set at a time; otherwise Answer is left empty.
        UIEventListener.Get(_checkbox1.gameObject).onClick += delegate(GameObject go)
        {
            Answer = string.Empty;
            if (!_checkbox1.isChecked)
            {
                return;
            }
            _checkbox2.isChecked = !_checkbox1.isChecked;
            _checkbox3.isChecked = !_checkbox1.isChecked;
            Answer = _checkbox1.GetComponentInChildren<UILabel>().text;
        };
        UIEventListener.Get(_checkbox2.gameObject).onClick += delegate(GameObject go)
        {
            Answer = string.Empty;
            if (!_checkbox2.isChecked)
            {
                return;
            }
            _checkbox1.isChecked = !_checkbox2.isChecked;
            _checkbox3.isChecked = !_checkbox2.isChecked;
            Answer = _checkbox2.GetComponentInChildren<UILabel>().text;
        };

        UIEventListener.Get(_checkbox3.gameObject).onClick += delegate(GameObject go)
        {
            Answer = string.Empty;
            if (!_checkbox3.isChecked)
            {
                return;
            }
            _checkbox1.isChecked = !_checkbox3.isChecked;
            _checkbox2.isChecked = !_checkbox3.isChecked;
            Answer = _checkbox3.GetComponentInChildren<UILabel>().text;
        };
    }

    private void Start()
    {
        PositionOff = 80;
    }

    /// <summary>
    /// Deactivates all four boxes before the base Hide; their checked states and Answer are kept.
    /// </summary>
    public override void Hide(bool click = true)
    {
        _checkbox1.gameObject.SetActiveRecursively(false);
        _checkbox2.gameObject.SetActiveRecursively(false);
        _checkbox3.gameObject.SetActiveRecursively(false);
        _checkboxDontShowAgain.gameObject.SetActiveRecursively(false);
        base.Hide(click);
    }

    /// <summary>
    /// labelsSize sets the x and y scale of all four labels, and z becomes 0 through the
    /// two-argument Vector3; the default of 80 gives 80 × 80.
    /// </summary>
    public void Show(string leftBtnText, string rightBtnText, 
        string checkBoxText1, string checkBoxText2,
        string checkBoxText3, bool tweenScaleAndPosition = false, int labelsSize = 80)
    {
        _checkbox1.gameObject.SetActiveRecursively(true);
        _checkbox1.GetComponentInChildren<UILabel>().text = checkBoxText1;
        _checkbox1.GetComponentInChildren<UILabel>().transform.localScale = new Vector3(labelsSize, labelsSize);
        
        _checkbox2.gameObject.SetActiveRecursively(true);
        _checkbox2.GetComponentInChildren<UILabel>().text = checkBoxText2;
        _checkbox2.GetComponentInChildren<UILabel>().transform.localScale = new Vector3(labelsSize, labelsSize);

        _checkbox3.gameObject.SetActiveRecursively(true);
        _checkbox3.GetComponentInChildren<UILabel>().text = checkBoxText3;
        _checkbox3.GetComponentInChildren<UILabel>().transform.localScale = new Vector3(labelsSize, labelsSize);
        
        _checkboxDontShowAgain.gameObject.SetActiveRecursively(true);
        // The Do not show again text is fixed here and not taken from the arguments.
        _checkboxDontShowAgain.GetComponentInChildren<UILabel>().text = "Do not show again";
        _checkboxDontShowAgain.GetComponentInChildren<UILabel>().transform.localScale = new Vector3(labelsSize, labelsSize);

        // White background at alpha 150/255, about 0.59.
        BackgroundColor = new Color(1f, 1f, 1f, 150f / 255f);
        base.Show(leftBtnText, rightBtnText, tweenScaleAndPosition, false);
    }
}
