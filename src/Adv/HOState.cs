// The life of a hidden-object stage: New until StartHO, Started while it is played, Finished once it is done.
namespace Adv
{
	public enum HOState
	{
		New,
		Started,
		Finished
	}
}
