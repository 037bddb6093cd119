/*
 * Runs a jigsaw-style minigame on top of MovingObjectsController. When a PuzzlePiece raises its
 * placed event, the piece is pushed to the back, the win state is rechecked and PiecePlacedEffect
 * is shown. The game is won once every moving object reports isPlaced.
 */
using UnityEngine;

namespace Minigames {
public class PuzzleController : MovingObjectsController {

    public PRIRATIX.gzEffect PiecePlacedEffect;
    
    protected void Start() {
        foreach (var obj in MovingObjects) {
            var piece = obj as PuzzlePiece;
            if (piece) {
                piece.OnPuzzlePiecePlaced += PuzzlePiecePlaced;
                // Pieces already placed at start are pushed back without the effect or a win
                // check.
                if (piece.isPlaced) {
                    MoveObjectToBack(piece);
                }
            }
        }
        base.Start();
    }

    public int PositionPrecision = 30;
    
    protected override void OnObjectMoved(MovingObject obj) {
        var piece = obj as PuzzlePiece;
        // Placed pieces skip the base move handling.
        if (piece && piece.isPlaced) return;
        base.OnObjectMoved(obj);
    }

    private void PuzzlePiecePlaced(PuzzlePiece piece) {
        OnPuzzlePiecePlaced(piece);
    }

    protected virtual void OnPuzzlePiecePlaced(PuzzlePiece piece) {
        MoveObjectToBack(piece);
        CheckWinState();
        piece.ShowEffect(PiecePlacedEffect);
    }

    protected override void CheckWinState() {
        if (!IsActive()) {
            return;
        }
        var rightCount = 0;
        var count = 0;
        foreach (var obj in MovingObjects) {
            var piece = obj as PuzzlePiece;
            if (piece.isPlaced)
                rightCount++;
            count++;
        }
        // An empty MovingObjects list gives 0 == 0 and counts as a win.
        SetWinState(rightCount == count);
    }
}

}
