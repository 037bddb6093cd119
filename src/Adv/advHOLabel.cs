/*
 * Sets a hidden-object label's caption and colour. Captions go through I2 localization by term ID,
 * and the colour is set on the UILabel of the same GameObject.
 */
using UnityEngine;

namespace Adv
{	
	[RequireComponent(typeof(I2.Loc.Localize))]
	public class advHOLabel : MonoBehaviour 
	{
		private advHOItemBase item = null;
		public advHOItemBase Item
		{ 
			get{ return item; }
			set{ item = value; }
		}

		public void SetCaption(string textID)
		{
			// An empty ID skips localization and writes the empty text straight to the UILabel.
			if (textID == string.Empty)
			{
				UILabel lab = gameObject.GetComponent<UILabel>();
				lab.text = textID;
			}
			else
			{
				I2.Loc.Localize loc = gameObject.GetComponent<I2.Loc.Localize>();
				loc.SetTerm(textID, null);
				// Applies the new term right away.
				loc.OnLocalize(true);
			}
		}

		public void SetColor(Color color)
		{
			UILabel lab = gameObject.GetComponent<UILabel>();
			lab.color = color;
		}
	}
}
