/// <summary>
/// Holds one globally shared game state; until assigned, it defaults to playing.
/// </summary>
public static class GameManager
{
    public static GameState gameState;
}
