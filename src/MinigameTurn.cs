// Whose turn it is in the noughts-and-crosses minigame (mgHrestikNolikController).
public enum MinigameTurn
{
    None = 0,
    Computer,
    User
}
