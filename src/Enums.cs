public enum SkyboxType
{
    Random,
    BlueBlocks,
    RedFlower,
    BlackAndWhite,
    Green,
    Violet
}

public enum BannerNetwork { Millenial, Admob, Inneractive, Jumptap, MyDas }

public enum LevelPack
{
    [EnumDescription("Crystal Towers")]
    General,
    [EnumDescription("US Towers")]
    USATowers,
    [EnumDescription("World Towers")]
    WorldTowers,
    MoreLevels,
    FullVersion
}

public enum Platform
{
    Desktop,
    IOS,
    Android
}

public enum SocialNetwork
{
    /// <summary>
    /// Undefined (0) names no network; Facebook starts at 1, so Twitter is 2 and All is 3.
    /// </summary>
    Undefined = 0,
    Facebook=1,
    Twitter,
    All
}

public enum TwitterPhase
{
    NonAutorized,
    PinRequested,
    Autorized
}

public enum Results
{
    Yes,
    No
}
