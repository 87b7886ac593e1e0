/*
 * Holds the shop catalogue as a static list of PurchaseItem records shared by every instance, and
 * keeps one surviving PurchaseService across scene loads. Awake fills the Sales and Icons lookup
 * tables keyed by in-app id, and BuildItem reads both, so LoadPurchases works only after some
 * Awake has set them. LoadPurchases adds the in-game items at once. When StoreSwitch.Enabled, it
 * also schedules the real-money packs through DelayedStart and sets the static IsLoading flag, so
 * overlapping calls return early until a second delayed callback clears it. Other code reads the
 * catalogue through Items and the singleton through Instance.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class PurchaseService : MonoBehaviour
{
    #region Storage
    public abstract class StoreItem
    {
    }

    /// <summary>
    /// Immutable catalogue entry whose private setters fix every value at construction; here isReal
    /// defaults to true and currencyCode to "USD", while BuildItem defaults isReal to false.
    /// </summary>
    public class PurchaseItem : StoreItem
    {
        public PurchaseItem(string title, string description, string inAppId, float price, PurchaseIcon icon, int order,
                            bool isReal = true, SaleType sale = null, string currencyCode = "USD")
        {
            Title = title;
            Description = description;
            InAppId = inAppId;
            Icon = icon;
            Price = price;
            IsReal = isReal;
            Sale = sale;
            CurrencyCode = currencyCode;
            Order = order;
        }

        public string Title { get; private set; }
        public string CurrencyCode { get; private set; }
        public string Description { get; private set; }
        public string InAppId { get; private set; }
        public PurchaseIcon Icon { get; private set; }
        public float Price { get; private set; }
        public bool IsReal { get; private set; }
        public SaleType Sale { get; private set; }
        /// <summary>
        /// Display rank passed by the caller: LoadPurchases gives the in-game items 1 to 6 directly
        /// and takes the rest from GetOrderById.
        /// </summary>
        public int Order { get; private set; }

    }

    public enum PurchaseIcon
    {
        Default,
        LevelPack,
        Freeze,
        Life,
        Lives,
        Crystal,
        Padlock,
        NoSign
    }

    /// <summary>
    /// Badge text and tint read by Purchase.Init; the fields are mutable, and the same instance
    /// from Sales is shared by every item built for that id.
    /// </summary>
    public class SaleType
    {
        public string Text;
        public Color Label;
    }
    #endregion

    #region Fields
    /// <summary>
    /// Static, so the catalogue outlives any one component and is shared even with duplicates that
    /// Awake destroys.
    /// </summary>
    private static readonly List<PurchaseItem> Purchases = new List<PurchaseItem>();
    private static readonly Color SaleColor = new Color(173/255f, 0/255f, 0/255f);
    private static readonly Color FreePurchaseColor = new Color(0/255f, 173/255f, 0/255f);
    /// <summary>
    /// Replaced with a fresh dictionary on every Awake, including on duplicates that then destroy
    /// themselves.
    /// </summary>
    public static Dictionary<string, SaleType> Sales { get; private set; }
    public static Dictionary<string, PurchaseIcon> Icons { get; private set; }
    #endregion

    #region MonoBehaviour fields
    // ReSharper disable UnusedMember.Local

    private void Awake()
    {
        // The first instance becomes the singleton and survives scene loads. A later one destroys
        // its own GameObject and, if the catalogue is empty, asks the surviving instance to load
        // it; that call runs before this Awake rebuilds Sales and Icons, so it uses the tables
        // from an earlier Awake.
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
            if (Purchases.Count == 0)
            {
                Instance.LoadPurchases();
            }
        }

        // Only ids listed here get a sale badge; BuildItem leaves Sale null for all other ids.
        Sales = new Dictionary<string, SaleType>();
        Sales.Add("com.briritec.crystaltower.crystals3n", new SaleType {Text = "Save 33%", Label = SaleColor});
        Sales.Add("com.briritec.crystaltower.crystals5n", new SaleType {Text = "Save 40%", Label = SaleColor});
        Sales.Add("com.briritec.crystaltower.crystals10n", new SaleType {Text = "Save 60%", Label = SaleColor});
        Sales.Add("com.briritec.crystaltower.lifes5", new SaleType {Text = "Save 10%", Label = SaleColor});
        Sales.Add("com.briritec.crystaltower.lives", new SaleType {Text = "Save 20%", Label = SaleColor});
        Sales.Add("com.briritec.crystaltower.freezes5", new SaleType {Text = "Save 10%", Label = SaleColor});
        Sales.Add("com.briritec.crystaltower.freezes", new SaleType {Text = "Save 20%", Label = SaleColor});

        // Every id used by LoadPurchases appears here; an id missing from this table makes
        // BuildItem throw KeyNotFoundException.
        Icons = new Dictionary<string, PurchaseIcon>();
        Icons.Add("com.briritec.crystaltower.crystalsn", PurchaseIcon.Crystal);
        Icons.Add("com.briritec.crystaltower.crystals3n", PurchaseIcon.Crystal);
        Icons.Add("com.briritec.crystaltower.crystals5n", PurchaseIcon.Crystal);
        Icons.Add("com.briritec.crystaltower.crystals10n", PurchaseIcon.Crystal);
        Icons.Add("com.briritec.crystaltower.unlockall", PurchaseIcon.Padlock);
        Icons.Add("com.briritec.crystaltower.removeads", PurchaseIcon.NoSign);
        Icons.Add("com.briritec.crystaltower.earncrystal", PurchaseIcon.Crystal);
        Icons.Add("com.briritec.crystaltower.freeze", PurchaseIcon.Freeze);
        Icons.Add("com.briritec.crystaltower.freezes5", PurchaseIcon.Freeze);
        Icons.Add("com.briritec.crystaltower.freezes", PurchaseIcon.Freeze);
        Icons.Add("com.briritec.crystaltower.life", PurchaseIcon.Life);
        Icons.Add("com.briritec.crystaltower.lifes5", PurchaseIcon.Life);
        Icons.Add("com.briritec.crystaltower.lives", PurchaseIcon.Life);
    }

    /// <summary>
    /// Runs after Awake, so the lookup tables already exist when the catalogue is built.
    /// </summary>
    private void Start()
    {
        LoadPurchases();
    }

    private void OnDisable()
    {
    }

    // ReSharper restore UnusedMember.Local
    #endregion

    #region Utilities
    private static PurchaseItem BuildItem(string title, string description, string id, float price, int order, bool isReal = false,
                                          string currencyCode = "USD")
    {
        // Sale is optional and stays null without an entry, but the icon lookup throws for an
        // unknown id; e.g. freezes5 gets the "Save 10%" badge and the Freeze icon, while freeze
        // gets the Freeze icon and no sale.
        SaleType sale = null;
        if (Sales.ContainsKey(id))
        {
            sale = Sales[id];
        }

        PurchaseIcon icon = Icons[id];

        return new PurchaseItem(title, description, id, price, icon, order,
                                isReal, sale, currencyCode);
    }

    public static void ClearPurchases()
    {
        // Empties the shared list in place; Items returns this same list, so anyone holding it
        // sees it empty.
        Purchases.Clear();
    }

    public void LoadPurchases(bool clear = false)
    {
        // Re-entry guard: returns while a delayed load is pending. Otherwise an already filled
        // list is kept unless clear is true, in which case the list is emptied and rebuilt.
        if (IsLoading)
        {
            return;
        }

        if (Purchases.Count > 0)
        {
            if (clear)
            {
                IsLoading = true;
                ClearPurchases();
            }
            else
            {
                return;
            }
        }

        // In-game items: BuildItem's isReal default of false applies, so Purchase.Init shows these
        // prices with invariant formatting next to the crystal icon.
        Purchases.Add(BuildItem("1 Life", "Get 1 Life Item", "com.briritec.crystaltower.life", 10f, 1));
        Purchases.Add(BuildItem("5 Lives", "Get 5 Life Item", "com.briritec.crystaltower.lifes5", 45f, 2));
        Purchases.Add(BuildItem("10 Lives", "Get 10 Life Items", "com.briritec.crystaltower.lives", 80f, 3));
        Purchases.Add(BuildItem("1 Freeze", "Get 1 Freeze Item", "com.briritec.crystaltower.freeze", 20f, 4));
        Purchases.Add(BuildItem("5 Freezes", "Get 5 Freeze Items", "com.briritec.crystaltower.freezes5", 90f, 5));
        Purchases.Add(BuildItem("10 Freezes", "Get 10 Freeze Items", "com.briritec.crystaltower.freezes", 160f, 6));
        // A free offer marked real with price 0; GetOrderById has no case for its id and returns
        // 0.
        Purchases.Add(BuildItem("Earn 100 Crystals", "Recommend the Game to your friends and get 100 Crystals",
                                "com.briritec.crystaltower.earncrystal", 0f, GetOrderById("com.briritec.crystaltower.earncrystal"), true));

        // Real-money packs are added only when StoreSwitch.Enabled, inside a DelayedStart with
        // argument 1f. IsLoading stays set from here until the callback with argument 2 clears it,
        // so LoadPurchases calls in between return at once.
        if (StoreSwitch.Enabled)
        {
            IsLoading = true;
            this.DelayedStart(() =>
                {
                    // List position doesn't follow Order: crystals3n is appended first but ranks
                    // 2, and crystalsn is appended second but ranks 1.
                    Purchases.Add(BuildItem("Pack of 600 Crystals", "Add 600 Crystals to the Game",
                                            "com.briritec.crystaltower.crystals3n", 1.99f, GetOrderById("com.briritec.crystaltower.crystals3n"), true));
                    Purchases.Add(BuildItem("Pack of 200 Crystals", "Add 200 Crystals to the Game",
                                            "com.briritec.crystaltower.crystalsn", 0.99f, GetOrderById("com.briritec.crystaltower.crystalsn"), true));
                    Purchases.Add(BuildItem("Pack of 2000 Crystals", "Add 2000 Crystals to the Game",
                                            "com.briritec.crystaltower.crystals10n", 3.99f, GetOrderById("com.briritec.crystaltower.crystals10n"), true));
                    Purchases.Add(BuildItem("Pack of 1000 Crystals", "Add 1000 Crystals to the Game",
                                            "com.briritec.crystaltower.crystals5n", 2.99f, GetOrderById("com.briritec.crystaltower.crystals5n"), true));
                    Purchases.Add(BuildItem("Remove Ads", "Remove All Ads from the Game forever",
                                            "com.briritec.crystaltower.removeads", 0.99f, GetOrderById("com.briritec.crystaltower.removeads"), true));
                    Purchases.Add(BuildItem("Unlock All Level Packs and Levels",
                                            "Unlock all level packs and levels and all new level packs in the future updates of the Game",
                                            "com.briritec.crystaltower.unlockall", 0.99f, GetOrderById("com.briritec.crystaltower.unlockall"), true));
                }, 1f);

            this.DelayedStart(() => IsLoading = false, 2);
        }
    }

    /// <summary>
    /// Set here by LoadPurchases and its delayed callback; the public setter also lets other code
    /// change it.
    /// </summary>
    public static bool IsLoading { get; set; }

    public static bool IsPurchasesAvailable
    {
        // Returns false whatever the catalogue or store state.
        get { return false; }
    }

    /// <summary>
    /// Packs of 200, 600, 1000 and 2000 crystals rank 1 to 4, unlock-all ranks 5 and remove-ads
    /// ranks 6, e.g. crystals10n gives 4; any other id, including earncrystal, gives 0.
    /// </summary>
    private int GetOrderById(string id)
    {
        switch (id)
        {
            case "com.briritec.crystaltower.crystals3n":
                return 2;
            case "com.briritec.crystaltower.crystalsn":
                return 1;
            case "com.briritec.crystaltower.crystals10n":
                return 4;
            case "com.briritec.crystaltower.crystals5n":
                return 3;
            case "com.briritec.crystaltower.removeads":
                return 6;
            case "com.briritec.crystaltower.unlockall":
                return 5;

            default:
                return 0;
        }
    }

    public static List<PurchaseItem> Items
    {
        // Returns the live static list rather than a copy, so changes made through it alter the
        // shared catalogue.
        get { return Purchases; }
    }

    /// <summary>
    /// Set by the first Awake and null before that.
    /// </summary>
    public static PurchaseService Instance { get; set; }

    #endregion
}
