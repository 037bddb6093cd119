// The other half of advHOControllerBase: the cheat that plays part of a hidden-object stage; the base stage has nothing to do.
namespace Adv
{
	public partial class advHOControllerBase
	{
		public virtual void CheatUse()
		{
		}
	}
}
