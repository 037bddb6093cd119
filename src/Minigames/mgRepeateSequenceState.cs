// The states of the repeat-the-sequence minigame: idle, playing the notes, waiting for the player, after a wrong note, after a right round.
namespace Minigames
{
    public enum mgRepeateSequenceState
    {
        None,
        Listen,
        Repeat,
        Error,
        Success
    }
}
