// Stand-in for 2D Toolkit's sprites (Unity plug-in, not in the repo): keep the colour, sorting order and
// size the game sets and reads back; draw nothing.
using UnityEngine;

public class tk2dBaseSprite : MonoBehaviour
{
    [SerializeField] Color _color = Color.white;
    [SerializeField] int _sortingOrder;
    // The sprite's size in local units; the real plug-in takes it from the sprite collection.
    public Vector3 spriteSize = Vector3.zero;

    public Color color
    {
        get { return _color; }
        set { _color = value; }
    }

    public int SortingOrder
    {
        get { return _sortingOrder; }
        set { _sortingOrder = value; }
    }

    // Local-space bounds, centred on the object.
    public Bounds GetBounds()
    {
        return new Bounds(Vector3.zero, spriteSize);
    }
}

public class tk2dSprite : tk2dBaseSprite { }

public class tk2dSlicedSprite : tk2dBaseSprite { }
