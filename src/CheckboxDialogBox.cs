/*
 * Adds a checkbox to the two-button dialog: it is hidden in Awake, labelled and shown by Show,
 * hidden again by Hide, and read through IsChecked.
 */
using UnityEngine;

public class CheckboxDialogBox : DialogBox
{
    #region Fields

    private UICheckbox _checkbox;

    #endregion

    #region Properties

    /// <summary>
    /// Reads the checkbox directly. Only Awake clears it, so a tick left from one Show is still set
    /// on the next.
    /// </summary>
    public bool IsChecked
    {
        get { return _checkbox.isChecked; }
    }

    #endregion

    #region UnityMethods

    private void Awake()
    {
        // Set before base.Awake, which leaves them alone. DialogBox.ShowToolbar recomputes
        // ShowToolbarPosition on every Show, so HideToolbarPosition, the toolbar's start point, is
        // the value that lasts.
        EnlargedBackground = 40;
        ShowToolbarPosition = new Vector3(0, -135, 0);
        HideToolbarPosition = new Vector3(0, -75, 0);

        _checkbox = transform.FindChildRecursively("Checkbox").GetComponent<UICheckbox>();
        _checkbox.isChecked = false;
        _checkbox.gameObject.SetActiveRecursively(false);

        base.Awake();
    }

    #endregion

    #region Methods

    public void Show(string leftBtnText,
                     string rightBtnText,
                     string checkBoxText,
                     bool tweenScaleAndPosition = false)
    {
        // The checkbox moves only when the dialog has been resized. With a title it sits 27 units
        // lower (-124 against -97).
        if (Size != InitialSize)
        {
            if (!string.IsNullOrEmpty(Title))
            {
                _checkbox.transform.localPosition = new Vector2(-144.475f, -124);
            }
            else
            {
                _checkbox.transform.localPosition = new Vector2(-144.475f, -97f);
            }
        }

        _checkbox.gameObject.SetActiveRecursively(true);
        _checkbox.GetComponentInChildren<UILabel>().text = checkBoxText;
        base.Show(leftBtnText, rightBtnText, tweenScaleAndPosition);
    }

    public override void Hide(bool click = true)
    {
        _checkbox.gameObject.SetActiveRecursively(false);
        base.Hide(click);
    }

    #endregion
}
