/*
 * Tints the brush sprite with the chosen paint colour; GetColor reads that tint back, or white
 * when no sprite is set.
 */
using UnityEngine;


namespace Minigames
{
    public class PaintingBrush : MonoBehaviour
    {
        [Tooltip("Спрайт который красится в банках")]
        public tk2dSprite BrushSprite = null;




        public void SetColor(Color _color)
        {
            if (BrushSprite == null)
                return;
            
            BrushSprite.color = _color;
        }

        public Color GetColor()
        {
            Color ret = Color.white;
            
            if (BrushSprite != null)
                ret = BrushSprite.color;

            return ret;
        }


    }
}
