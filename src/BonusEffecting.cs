/// <summary>
/// Lists bonus effects, with None as the default zero value.
/// </summary>
public enum BonusEffecting
{
    None,
    ScoreX2,
    Magnet,
    Freeze,
	Lifes,
    Shuffle
}
