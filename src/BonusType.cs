/// <summary>
/// Bonus kinds; Random and Crystal have no same-named BonusEffecting value.
/// </summary>
public enum BonusType
{
    Plus1Life,
    Plus2Lives,
    Freeze,
    Magnet,
    ScoreX2,
    Random,
    Shuffle,
    Crystal
}
