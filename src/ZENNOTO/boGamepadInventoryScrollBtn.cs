/*
 * A button whose click only raises the static OnInventoryScroll event; with no subscribers the
 * click does nothing.
 */
using PRIRATIX;

namespace ZENNOTO
{
    public class boGamepadInventoryScrollBtn : ButtonBase
    {
        protected override void OnClick()
        {
            if (OnInventoryScroll != null)
                OnInventoryScroll();
        }

        public delegate void ScrollHandler();
        public static event ScrollHandler OnInventoryScroll;
    }
}
