/*
 * Colors a row of page-indicator dots so only the selected page's sprite is white. The sprites are
 * collected once, in name order, so a page index maps to the dot at the same position. In the full
 * build, Awake destroys the last dot's sprite component, removes it from the list and shifts the
 * row left.
 */
using System.Linq;
using UnityEngine;

public class PageIndicator : MonoBehaviour 
{
    private static readonly Color InactiveColor = Color.black;
    private static readonly Color ActiveColor = Color.white;

    private UISprite[] _points;

    public void SelectPage(int index)
    {
        // Sprites load lazily, so SelectPage works even if called before Awake. An index outside
        // the range turns every dot black.
        LoadPoints();

        for (var i = 0; i < _points.Length; i++)
            _points[i].color = i == index ? ActiveColor : InactiveColor;
    }

    private void LoadPoints()
    {
        if (_points == null)
            _points = transform.GetComponentsInChildren<UISprite>()
                .OrderBy(p => p.name)
                .ToArray();
    }

    public static PageIndicator Instance
    {
        // Searches the scene on every access, so the result is not cached.
        get { return (PageIndicator) FindObjectOfType(typeof (PageIndicator));  }
    }

    void Awake()
    {
        if (FullOrLite.IsFull)
        {
            LoadPoints();
            // Destroying a UISprite removes only that component, not its GameObject. The last dot
            // is then dropped from the list so SelectPage no longer colors it.
            Destroy(_points[_points.Length - 1]);
            _points = _points.Take(_points.Length - 1).ToArray();
            transform.localPosition = new Vector2(-30, transform.localPosition.y);
        }
    }
}
