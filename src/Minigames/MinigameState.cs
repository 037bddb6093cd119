// The states of a minigame: NotStarted, Started, TryFinish (solved, win not yet confirmed), Finished.
namespace Minigames
{
    public enum MinigameState
    {
        NotStarted,
        Started,
        TryFinish,
        Finished
    }
}
