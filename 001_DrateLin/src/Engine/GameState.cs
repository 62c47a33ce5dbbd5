
/*
 * Top-level game modes, from play and pause through loading, video and level score.
 */
namespace DrateLin.Engine
{
    public enum GameState
    {
        GAME,
        PAUSE,
        LOADING_GAME,
        LOADING_ENDED,
        VIDEO,
        SCORE_LEVEL
    }
}
