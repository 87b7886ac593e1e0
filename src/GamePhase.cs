/// <summary>
/// Тип состояний игры.
/// </summary>
public enum GamePhase
{
    /// <summary>
    /// Play is 0, so a default-initialized GamePhase reads as Play.
    /// </summary>
    Play,
    Pause,
    GameOver,
    Complete,
    Tutorial
}
