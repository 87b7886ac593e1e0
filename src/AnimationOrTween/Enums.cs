/*
 * Declares integer-backed enums and delegate types that have no behaviour of their own. Two enums
 * list landmark names, each member carrying a display string through EnumDescription. The
 * AnimationOrTween enums hold playback settings: direction, when to disable or enable, and which
 * input starts play. The Twitter namespace holds callback signatures for token and post requests.
 * The two landmark enums use numeric ranges that do not overlap.
 */
using UnityEngine;
using System.Security.Cryptography;

/// <summary>
/// Members after the first count up by one from 61, so WarrenStreet101 is 62 and the last member,
/// CiticorpCenter, is 81.
/// </summary>
public enum USATowerNames {

    [EnumDescription("The Trump Building")]
    TheTrumpBuilding = 61,
    [EnumDescription("Warren Street 101")]
    WarrenStreet101,
    [EnumDescription("City Spire Center")]
    CitySpireCenter,
    [EnumDescription("The Chrysler Building")]
    TheChryslerBuilding,
    [EnumDescription("One Liberty Place")]
    OneLibertyPlace,
    [EnumDescription("New York Life Building")]
    NewYorkLifeBuilding,
    [EnumDescription("Weston Centre")]
    WestonCentre,
    [EnumDescription("Empire State Building")]
    EmpireStateBuilding,
    [EnumDescription("Park Avenue Plaza")]
    ParkAvenuePlaza,
    [EnumDescription("Delano Hotel")]
    DelanoHotel,
    [EnumDescription("So No West")]
    SoNoWest,
    [EnumDescription("Miami Freedom Tower")]
    MiamiFreedomTower,
    [EnumDescription("Swissotel Hotel")]
    SwissotelHotel,
    [EnumDescription("Transamerica Pyramid")]
    TransamericaPyramid,
    [EnumDescription("Sears Tower")]
    SearsTower,
    [EnumDescription("Statue of Liberty")]
    StatueofLiberty,
    [EnumDescription("Beekman Tower")]
    BeekmanTower,
    [EnumDescription("Washington Monument")]
    WashingtonMonument,
    [EnumDescription("The Woolworth Building")]
    TheWoolworthBuilding,
    [EnumDescription("Bank of America Center")]
    BankofAmericaCenter,
    [EnumDescription("Citicorp Center")]
    CiticorpCenter,

}

/// <summary>
/// Starts at 82, one past the USA list's last value of 81, and runs to 105 for AlFaisaliahCenter,
/// so no integer value is shared between the two enums.
/// </summary>
public enum WorldTowerNames {

    [EnumDescription("Eiffel Tower")]
    EiffelTower = 82,
    [EnumDescription("Burj Al Arab Hotel")]
    BurjAlArabHotel,
    [EnumDescription("The Gherkin")]
    TheGherkin,
    [EnumDescription("Taj Mahal")]
    TajMahal,
    [EnumDescription("Commerz bank Tower")]
    CommerzbankTower,
    [EnumDescription("Puertade Europa")]
    PuertadeEuropa,
    [EnumDescription("Uphill Towers")]
    UphillTowers,
    [EnumDescription("Devon Tower")]
    DevonTower,
    [EnumDescription("Big Ben")]
    BigBen,
    [EnumDescription("Taipei 101")]
    Taipei101,
    [EnumDescription("Cn Tower")]
    CnTower,
    [EnumDescription("Ntt Docomo Yoyogi Building")]
    NttDocomoYoyogiBuilding,
    [EnumDescription("Burj Khalifa")]
    BurjKhalifa,
    [EnumDescription("Leadenhall Tower")]
    LeadenhallTower,
    [EnumDescription("Turning Torso")]
    TurningTorso,
    [EnumDescription("Torre Latinoamericana")]
    TorreLatinoamericana,
    [EnumDescription("Gateway of India")]
    GatewayofIndia,
    [EnumDescription("Petronas Towers")]
    PetronasTowers,
    [EnumDescription("Temple of Portunus")]
    TempleofPortunus,
    [EnumDescription("Tuntex 85 Sky Tower")]
    Tuntex85SkyTower,
    [EnumDescription("Brandenburg Gate")]
    BrandenburgGate,
    [EnumDescription("Two International Finance Centre")]
    TwoInternationalFinanceCentre,
    [EnumDescription("Arc de Triomphe")]
    ArcdeTriomphe,
    [EnumDescription("Al Faisaliah Center")]
    AlFaisaliahCenter,

};




namespace AnimationOrTween
{
    /// <summary>
    /// The sign carries the meaning: Reverse is negative, Forward is positive, and Toggle sits at
    /// zero between them.
    /// </summary>
    public enum Direction
    {  

        Reverse = -1,  
        Toggle = 0,  
        Forward = 1, 
    }
    


    /// <summary>
    /// Values line up with Direction, so DisableAfterReverse is -1 like Reverse and
    /// DisableAfterForward is 1 like Forward, with zero meaning no disabling.
    /// </summary>
    public enum DisableCondition
    {  

        DisableAfterReverse = -1,  
        DoNotDisable = 0,  
        DisableAfterForward = 1, 
    }
    
    

    public enum EnableCondition
    {  
       
        DoNothing = 0,  
        EnableThenPlay = 1, 

    }

    /// <summary>
    /// Each member has an explicit number, so stored integers keep their meaning even if the
    /// declarations are reordered; the True and False members split Hover, Press, Activate and
    /// Select into their two states.
    /// </summary>
    public enum Trigger
    {  
       
        OnClick = 0,  
        OnHover = 1,  
        OnPress = 2,  
        OnHoverTrue = 3,  
        OnHoverFalse = 4,  
        OnPressTrue = 5,  
        OnPressFalse = 6,  
        OnActivate = 7,  
        OnActivateTrue = 8,  
        OnActivateFalse = 9,  
        OnDoubleClick = 10,  
        OnSelect = 11,  
        OnSelectTrue = 12,  
        OnSelectFalse = 13,
    
    }

}


namespace Twitter
{


	
	/// <summary>
	/// Each token callback receives a success flag alongside its response object.
	/// </summary>
	public delegate void AccessTokenCallback(bool success,AccessTokenResponse response);
	public delegate void RequestTokenCallback(bool success,RequestTokenResponse response);
	/// <summary>
	/// Unlike the token callbacks, posting reports only a success flag and no response object.
	/// </summary>
	public delegate void PostTweetCallback(bool success);
}
