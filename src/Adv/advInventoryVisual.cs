/*
 * A concrete inventory view that adds nothing to advInventoryVisual_Base.
 */
namespace Adv
{
	public class advInventoryVisual : advInventoryVisual_Base
	{
	}
}
