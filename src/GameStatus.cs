/// <summary>
/// Game state, kept as an int in UserManager.GameStatus.
/// </summary>
public enum GameStatus
{
    Playing,
    Paused
}
