/*
 * Renders one shop entry from a PurchaseService.PurchaseItem and forwards clicks on its buy
 * button. Awake hooks up the button's Clicked event and click band. Init is then called with the
 * item, a replacement icon and a layout flag; it fills the text meshes, chooses the price display
 * and swaps in the icon. A click travels from ColliderButton.Clicked through OnBuyButtonClicked to
 * the BuyClicked event, which passes this entry to its listeners. Setting IsPurchaseProcessing
 * starts or stops a coroutine that spins the LoadingIcon child, coordinated through
 * _animationState, while Update keeps the item and crystal icons turning.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class Purchase : MonoBehaviour
{
    #region Constants

    /// <summary>
    /// Wrap widths in characters: descriptions break near 25 and titles near 10, applied as
    /// WrapText2List describes.
    /// </summary>
    private const int DescriptionWidth = 25;
    private const int TitleWidth = 10;

    #endregion

    #region Fields

    public ColliderButton BuyButton;
    public TextMesh DescriptionMesh;
    public TextMesh PriceMesh;

    public TextMesh CurrencySignMesh;
    public TextMesh TitleMesh;
    public TextMesh SaleMesh;
    public Renderer SaleLabel;
    public GameObject CrystalIcon;

    /// <summary>
    /// Loop condition for AnimateLoadingIcon; clearing it lets the running coroutine exit at its
    /// next 0.2 s check.
    /// </summary>
    private bool _animationState;

    private bool _isPurchaseProcessing;
    /// <summary>
    /// Child named LoadingIcon under BuyButton, found in Awake; it stays null when BuyButton is
    /// unassigned.
    /// </summary>
    private Transform _loadingIcon;

    /// <summary>
    /// Set by Init; every item-backed property below reads through it and throws
    /// NullReferenceException before Init has run.
    /// </summary>
    private PurchaseService.PurchaseItem _item;

    #endregion

    #region Public Events

    /// <summary>
    /// Raised from DoBuyClicked with this entry as the argument.
    /// </summary>
    public event Action<Purchase> BuyClicked;

    #endregion

    #region Properties

    public Delimiter Delimiter { get; set; }

    public float PurchaseObjectHeight
    {
        // Height of the collider's world-space bounds; the enlarged layout in Init doubles the box
        // height, so this value grows with it.
        get { return collider.bounds.size.y; }
    }

    public string InAppId
    {
        get { return _item.InAppId; }
    }

    public float Price
    {
        get { return _item.Price; }
    }

    public string Title
    {
        get { return _item.Title; }
    }

    public string Description
    {
        get { return _item.Description; }
    }

    public string Sale
    {
        get { return _item.Sale.Text; }
    }

    public bool IsPurchaseProcessing
    {
        get { return _isPurchaseProcessing; }
        // Does nothing at all when BuyButton is unassigned, so the stored flag keeps its previous
        // value; iTween.Stop cancels any running tween on the button so the new rotation doesn't
        // compete with it.
        set
        {
            if (BuyButton != null)
            {
                _isPurchaseProcessing = value;
                iTween.Stop(BuyButton.gameObject);
                if (value)
                {
                    iTween.RotateTo(BuyButton.gameObject, iTween.Hash("isLocal", true, "x", 180, "time", 0.7f));
                    _animationState = true;
                    // Starts the spinner loop, which keeps running while _animationState stays
                    // true.
                    StartCoroutine(AnimateLoadingIcon());
                }
                else
                {
                    iTween.RotateTo(BuyButton.gameObject, iTween.Hash("isLocal", true, "x", 180, "time", 0.7f));
                    _animationState = false;
                    StopCoroutine("AnimateLoadingIcon");
                }
            }
        }
    }

    public GameObject Icon
    {
        // Looks up the child named Icon on every access; Init renames the replacement icon to Icon
        // so this lookup keeps finding it.
        get { return transform.Find("Icon").gameObject; }
    }

    public bool IsReal
    {
        get { return _item.IsReal; }
    }

    #endregion

    #region Public Methods

    /// <summary>
    /// Fills this entry from item in a fixed order: title, description, sale badge, price, icon
    /// swap, then the optional enlarged layout; a null item throws ArgumentNullException before
    /// anything changes.
    /// </summary>
    public void Init(PurchaseService.PurchaseItem item, GameObject icon, bool enlarged)
    {
        if (item == null)
        {
            throw new ArgumentNullException("item");
        }


        _item = item;

        List<string> titleLines = WrapText2List(item.Title.ToUpper(), TitleWidth);
        // Example: "Earn 100 Crystals" becomes "EARN 100" and "CRYSTALS", two lines, so the
        // description moves down 0.45*2 = 0.9 units on its local y; a one-line title leaves it in
        // place.
        if (titleLines.Count > 1)
        {
            DescriptionMesh.transform.Translate(0, -0.450f*titleLines.Count, 0);
        }
        TitleMesh.text = string.Join("\n", titleLines.ToArray());

        if (DescriptionMesh != null)
        {
            DescriptionMesh.text = WrapText2Multiline(item.Description, DescriptionWidth);
        }

        // The badge shows only for a non-null sale with non-empty text; otherwise the label object
        // and its children are deactivated.
        if (item.Sale != null && !string.IsNullOrEmpty(item.Sale.Text))
        {
            SaleMesh.text = item.Sale.Text;
            // Copies the material before tinting, so the colour change affects this label only and
            // not every renderer sharing the original material.
            SaleLabel.material = new Material(SaleLabel.material) {color = item.Sale.Label};
        }
        else
        {
            SaleLabel.gameObject.SetActiveRecursively(false);
        }

        if (PriceMesh != null)
        {
            // Real-money items lose the crystal icon and show a currency sign when the code is
            // known, or the code as a text prefix otherwise; in-game items keep the crystal icon
            // and show the bare number.
            if (IsReal)
            {
                Destroy(CrystalIcon);

                if (Constants.Game.CurrencyCodes.ContainsKey(_item.CurrencyCode))
                {
                    CurrencySignMesh.text = Constants.Game.CurrencyCodes[_item.CurrencyCode];
                    // Formats with the current culture, unlike the invariant formatting for
                    // in-game prices, so 1.99 can render as "1,99" on some devices.
                    PriceMesh.text = Price.ToString();
                }
                else
                {
                    Destroy(CurrencySignMesh);
                    // With no sign mesh, the price moves to x = 0.91 to take its place, and the
                    // text is the code, a space and the price, e.g. "ABC 0.99".
                    PriceMesh.transform.localPosition = new Vector3(0.91f, PriceMesh.transform.localPosition.y,
                                                                    PriceMesh.transform.localPosition.z);
                    PriceMesh.text = string.Format("{0} {1}", _item.CurrencyCode, Price);
                }
            }
            else
            {
                PriceMesh.text = Price.ToString(CultureInfo.InvariantCulture);
                Destroy(CurrencySignMesh);
            }
        }

        GameObject oldIcon = Icon;
        // Destroy takes effect only after the current frame's update, so oldIcon's transform can
        // still be read below to place the new icon.
        Destroy(oldIcon);

        icon.transform.position = oldIcon.transform.position;
        icon.transform.rotation = oldIcon.transform.rotation;
        icon.transform.parent = gameObject.transform;
        // The Icon property finds the child by name, so this rename keeps it pointing at the new
        // object.
        icon.name = "Icon";

        gameObject.name = typeof (Purchase).Name;

        // Enlarged layout: doubles the box collider height and moves its centre to y = -4.4, then
        // scales local y by 2 for the button, price and sign, by 1.9 for the sale label and by 1.2
        // for the description; any y of 0 stays 0.
        if (enlarged)
        {
            // The cast throws InvalidCastException when the attached collider is not a
            // BoxCollider.
            var boxCollider = (BoxCollider)collider;
            boxCollider.size = new Vector3(boxCollider.size.x, boxCollider.size.y*2, boxCollider.size.z);
            boxCollider.center = new Vector3(boxCollider.center.x, -4.4f, boxCollider.center.z );

            BuyButton.transform.localPosition = new Vector3(BuyButton.transform.localPosition.x,
                                                            BuyButton.transform.localPosition.y*2,
                                                            BuyButton.transform.localPosition.z);
            if (PriceMesh != null)
            {
                PriceMesh.transform.localPosition = new Vector3(PriceMesh.transform.localPosition.x,
                                                                 PriceMesh.transform.localPosition.y*2,
                                                                 PriceMesh.transform.localPosition.z);
            }
            if (CurrencySignMesh != null)
            {
                CurrencySignMesh.transform.localPosition = new Vector3(CurrencySignMesh.transform.localPosition.x,
                                                                       CurrencySignMesh.transform.localPosition.y*2,
                                                                       CurrencySignMesh.transform.localPosition.z);
            }

            SaleLabel.transform.localPosition = new Vector3(SaleLabel.transform.localPosition.x,
                                                            SaleLabel.transform.localPosition.y*1.9f,
                                                            SaleLabel.transform.localPosition.z);
            if (DescriptionMesh != null)
            {
                DescriptionMesh.transform.localPosition = new Vector3(DescriptionMesh.transform.localPosition.x,
                                                                      DescriptionMesh.transform.localPosition.y*1.2f,
                                                                        DescriptionMesh.transform.localPosition.z);
            }
        }
    }

    #endregion

    #region MonoBehaviour Fields

    // ReSharper disable UnusedMember.Local

    private void Update()
    {
        // Turns the icons 1 degree per frame about their local y, so the spin speed follows the
        // frame rate.
        if (Icon != null)
        {
            Icon.transform.Rotate(0, 1, 0);
        }

        if (CrystalIcon != null)
        {
            CrystalIcon.transform.Rotate(0, 1, 0);
        }
    }

    private IEnumerator AnimateLoadingIcon()
    {
        while (_animationState)
        {
            _loadingIcon.Rotate(0, 30, 0);
            // 30 degrees every 0.2 s, about 150 degrees per second.
            yield return new WaitForSeconds(0.2f);
        }
    }

    /// <summary>
    /// Matches the ColliderButton.Clicked handler signature; sender and args are ignored.
    /// </summary>
    private void OnBuyButtonClicked(object sender, EventArgs args)
    {
        DoBuyClicked();
    }

    private void DoBuyClicked()
    {
        // Does nothing when no listener is subscribed.
        if (BuyClicked != null)
        {
            BuyClicked(this);
        }
    }

    private void Awake()
    {
        if (BuyButton != null)
        {
            _loadingIcon = BuyButton.transform.FindChild("LoadingIcon");
            // Sets the click bounds to 10% and 90% of Screen.height, e.g. 108 and 972 on a
            // 1080-pixel-high screen; the height is read only here, so later resolution changes
            // don't update them.
            BuyButton.MinYClick = Screen.height*0.1f;
            BuyButton.MaxYClick = Screen.height*0.9f;
            BuyButton.Clicked += OnBuyButtonClicked;
        }
    }

    // ReSharper restore UnusedMember.Local

    #endregion

    #region Utilities

    /// <summary>
    /// Returns a multiline text
    /// </summary>
    /// <param name="input">the text</param>
    /// <param name="width">the maxline length of the text</param>
    /// <returns>multiline text</returns>
    private static string WrapText2Multiline(string input, int width)
    {
        if (input == null)
        {
            throw new ArgumentNullException("input");
        }

        return string.Join("\n", WrapText2List(input, DescriptionWidth).ToArray());
    }

    /// <summary>
    /// Greedy word wrap on single spaces: words join the current line until adding the next word's
    /// length would pass maxLength, and then that line is emitted. The joining space isn't counted,
    /// so a line can be one character over; a word longer than maxLength stays whole. Empty text
    /// gives an empty list, and consecutive spaces give empty words.
    /// </summary>
    private static List<string> WrapText2List(string text, int maxLength)
    {
        if (text.Length == 0)
        {
            return new List<string>();
        }

        string[] words = text.Split(' ');

        var lines = new List<string>();
        string line = string.Empty;

        foreach (string word in words)
        {
            // With maxLength 10, "GET 5 LIFE ITEM" builds "GET 5 LIFE" (5+4 = 9 fits); ITEM then
            // fails 10+4 > 10, so the result is "GET 5 LIFE" and "ITEM".
            if ((line.Length > maxLength) ||
                ((line.Length + word.Length) > maxLength))
            {
                lines.Add(line);
                line = string.Empty;
            }

            if (line.Length > 0)
                line += " " + word;
            else
                line += word;
        }
        // Emits the last partial line; without it the final words would be dropped.
        if (line.Length > 0)
            lines.Add(line);

        return lines;
    }
    #endregion
}
