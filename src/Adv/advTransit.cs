/*
 * One edge of the location graph: from, to, and its action.
 */
using System;

namespace Adv
{
	public class advTransit {

		public advLocation LocationFrom = null;
		public advLocation LocationTo = null;
		
		public advAction Action = null;
		
	}
}
