/*
 * Declares two enums: a figure kind and whose turn it is.
 */
using UnityEngine;
using Minigames;

public enum HrestikNolikFigure
{
    Unknown = 0,
    Hrestik,
    Nolik
}

public enum MinigameTurn
{
    None = 0,
    Computer,
    User
}
