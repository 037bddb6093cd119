/*
 * Base step of the loading queue. By default each step reports ready and finished at once and
 * reads nothing from its XML node.
 */
using UnityEngine;
using System.Xml;

namespace PRIRATIX
{
	public class LoadingAction
	{
        public virtual void Clean()
        {
        }

        public virtual bool Ready ()
		{
			return true;
		}

		public virtual bool Execute ()
		{
			return true;
		}

        public virtual void Parse(XmlNode node)
        {
        }
	}   
  
}
