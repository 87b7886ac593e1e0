/*
 * Places a widget horizontally next to a parent object. After the end of a frame, Locate reads the
 * sizes of the parent and of this widget, from their UIWidget when present and from transform
 * scale otherwise. It then sets only local x, so that the chosen side of this widget meets the
 * chosen side of the parent, plus an offset. A parent carrying its own DockUI is located first, so
 * chains settle from the root outward. Located records the first placement: later unforced calls
 * do nothing, and forced calls always recompute.
 */
using System.Collections;
using UnityEngine;

/// Usage: attach to your widget, connect widget to widget before which it should be locate
[AddComponentMenu("NGUI/DockUI")]
public class DockUI : MonoBehaviour
{
    public Dock ParentSide;
    public Dock Side;
    public float OffsetFromParent;
    /// <summary>
    /// Used only when this object has no UIWidget; Center and NotForced both leave the pivot at
    /// Center.
    /// </summary>
    public Pivot ForcePivot = Pivot.NotForced;
    public OffsetType OffsetTypeIs = OffsetType.SreenWidth;
    public GameObject ParentSpriteUI;

    public enum Dock
    {
        Right = 1,
        Left = -1,
        Center = 0,
    }

    public enum Pivot
    {
        Right = 1,
        Left = -1,
        Center = 0,
        NotForced = -2,
    }

    public bool Located
    {
        get; private set;
    }

    public enum OffsetType
    {
        ParentSizeX,
        SreenWidth,
        Pixels
    }

    private void Start()
    {
        StartCoroutine(Locate(false));
    }

    public IEnumerator Locate(bool forceLocate = true)
    {
        yield return new WaitForEndOfFrame();
        // An unforced locate stops here when the widget was already located (e.g. via the chain).
        if (!forceLocate && Located) yield break;
        // The parent's Locate is yielded before any size is read, so a docked parent already has
        // its final x when it serves as the anchor.
        var parentDockUI = ParentSpriteUI.GetComponent<DockUI>();
        if (parentDockUI != null && !parentDockUI.Located)
        {
            yield return parentDockUI.Locate();
        }

        var parentUIWidget = ParentSpriteUI.GetComponent<UIWidget>();
        UIWidget.Pivot parentPivot = UIWidget.Pivot.Center;   
        float parentSizeX = ParentSpriteUI.transform.localScale.x;
        if (parentUIWidget != null)
        {
            parentPivot = parentUIWidget.pivot;
            parentSizeX = parentUIWidget.cachedTransform.localScale.x * parentUIWidget.relativeSize.x;
        }

        var uiWidget = GetComponent<UIWidget>();
        var pivot = UIWidget.Pivot.Center;
        float sizeX = transform.localScale.x;
        if (uiWidget != null)
        {
            pivot = uiWidget.pivot;
            sizeX = uiWidget.cachedTransform.localScale.x * uiWidget.relativeSize.x;            
        }
        else
        {
            switch (ForcePivot)
            {
                case Pivot.Left:
                    pivot = UIWidget.Pivot.Left;
                    break;
                case Pivot.Right:
                    pivot = UIWidget.Pivot.Right;
                    break;
            }            
        }

        var parentSign = (int)ParentSide;
        var sign = (int)Side;
        var parentPivotSign = GetPivotSign(parentPivot);
        var pivotSign = GetPivotSign(pivot);

        // Turns OffsetFromParent into local units: ParentSizeX multiplies it by the parent width,
        // SreenWidth by Screen.width (0.05 on a 960-pixel screen gives 48), and Pixels uses it as
        // is.
        float offset = OffsetFromParent;
        switch (OffsetTypeIs)
        {
            case OffsetType.ParentSizeX:
                offset *= parentSizeX;
                break;
            case OffsetType.SreenWidth:
                offset *= Screen.width;
                break;
            case OffsetType.Pixels:
                break;
        }
        // The first term moves from the parent's pivot to its docked side, and the second from
        // this widget's pivot to its facing side. Example: a parent at x 0 with pivot Left, width
        // 100 and ParentSide Right gives (1+1)*100/2 = 100. A child 40 wide with pivot Center and
        // Side Left adds 20*(0+1) = 20, which puts its left edge on the parent's right edge. The
        // offset and the Side value (here -1) are then added.
        transform.localPosition = new Vector3((parentSign - parentPivotSign) * parentSizeX / 2 + ParentSpriteUI.transform.localPosition.x + sizeX / 2 * (pivotSign - sign) + offset + sign, transform.localPosition.y, transform.localPosition.z);
        Located = true;
    }
    
    /// <summary>
    /// Left-side pivots give -1, right-side pivots give +1, and Top, Center and Bottom give 0.
    /// </summary>
    private int GetPivotSign(UIWidget.Pivot pivot)
    {
        var res = 0;
        switch (pivot)
        {
            case UIWidget.Pivot.TopLeft:
            case UIWidget.Pivot.Left:
            case UIWidget.Pivot.BottomLeft:
                res = -1;
                break;
            case UIWidget.Pivot.TopRight:
            case UIWidget.Pivot.Right:
            case UIWidget.Pivot.BottomRight:
                res = 1;
                break;
        }
        return res;
    }
}
