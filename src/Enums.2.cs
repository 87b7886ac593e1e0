public enum SkyboxType
{
    Random,
    BlueBlocks,
    RedFlower,
    BlackAndWhite,
    Green,
    Violet
}

public enum BannerNetwork { Millenial, Admob, Inneractive, Jumptap }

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
    /// Numbering starts at 1, so Twitter is 2 and All is 3; a default value of 0 names no member.
    /// </summary>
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
