// Stand-in for the gamepad selector over the Canvas Keyboard (CanvasKeyboardController, part of the
// keyboard asset, not in the repo): moves a selection over CanvasKeyboardASCII.StandInLayout and presses
// the selected key. Draws no highlight.
using UnityEngine;
using VirtualKeyboard;

public class CanvasKeyboardController : MonoBehaviour
{
    public enum VelPos
    {
        TOP_LEFT,
        LEFT,
        RIGHT,
        UP,
        DOWN,
    }

    private static CanvasKeyboardController instance;

    static CanvasKeyboardController()
    {
        Engine.ResetStatics += () => instance = null;
    }

    // Stand-in only: the selected row and column in CanvasKeyboardASCII.StandInLayout.
    public int StandInRow { get; private set; }
    public int StandInColumn { get; private set; }
    public string StandInSelectedKey { get { return CanvasKeyboardASCII.StandInLayout[StandInRow][StandInColumn]; } }

    public static CanvasKeyboardController Get()
    {
        return instance;
    }

    private void Awake()
    {
        instance = this;
    }

    private void OnDestroy()
    {
        if (instance == this)
            instance = null;
    }

    public void ChangePosSelector(VelPos pos)
    {
        var layout = CanvasKeyboardASCII.StandInLayout;
        int row = StandInRow, col = StandInColumn;
        switch (pos)
        {
            case VelPos.TOP_LEFT: row = 0; col = 0; break;
            case VelPos.LEFT: col--; break;
            case VelPos.RIGHT: col++; break;
            case VelPos.UP: row--; break;
            case VelPos.DOWN: row++; break;
        }
        row = Mathf.Clamp(row, 0, layout.Length - 1);
        col = Mathf.Clamp(col, 0, layout[row].Length - 1);
        StandInRow = row;
        StandInColumn = col;
    }

    public void OnClick(CanvasKeyboardASCII keyboard)
    {
        if (keyboard != null)
            keyboard.StandInPressKey(StandInSelectedKey);
    }
}
