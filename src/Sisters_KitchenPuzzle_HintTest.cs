/*
 * Watches the puzzle pieces of a PuzzleController and executes BlockAction once all but one moving
 * object are placed, unless BlockAction or PlaceAction has already run. Start subscribes to each
 * piece's placed event and then checks once immediately, so pieces placed before Start also count.
 */
using UnityEngine;
using Adv;
using Minigames;
using PRIRATIX;

public class Sisters_KitchenPuzzle_HintTest : MonoBehaviour {
    public advActionMB PlaceAction;
    public advActionMB BlockAction;
    public PuzzleController controller;
    
	void Start () 
    {
        if (BlockAction.Action.IsExecuted() || PlaceAction.Action.IsExecuted())
            return;
        foreach (MovingObject o in controller.MovingObjects)
        {
            PuzzlePiece piece = o as PuzzlePiece;
            if (piece)
            {
                piece.OnPuzzlePiecePlaced += piece_OnPuzzlePiecePlaced;
            }
        }
        CheckPuzzlePieces();
	}

    private void CheckPuzzlePieces()
    {
        int placedCount = 0;
        // Every moving object is counted, not just pieces, so a non-piece counts as unplaced. With
        // 5 objects and 4 placed, 4 == 5 - 1 and the action fires.
        int allCount = 0;
        foreach (MovingObject o in controller.MovingObjects)
        {
            PuzzlePiece piece = o as PuzzlePiece;
            if (piece && piece.isPlaced)
            {
                placedCount++;
            }
            allCount++;
        }
        if (placedCount == allCount - 1 && !PlaceAction.Action.IsExecuted() && !BlockAction.Action.IsExecuted())
            BlockAction.Execute();
    }

    void piece_OnPuzzlePiecePlaced(PuzzlePiece piece)
    {
        CheckPuzzlePieces();
    }
}
