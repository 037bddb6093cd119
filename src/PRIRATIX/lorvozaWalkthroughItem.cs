/*
 * Data for one walkthrough page: image file name, description lines and chapter name. The
 * Descriptions setter copies the given lines into the existing list, so the list the getter
 * returns stays the same object.
 */
using System;
using System.Collections.Generic;

namespace PRIRATIX
{
	public class lorvozaWalkthroughItem{
		public string _imageName=String.Empty;
		protected List<string> _descriptions = new List<string>();
		public string _chapterName=String.Empty;

		public string ImageName{
			get{ return _imageName;}
			set{_imageName = value;}
		}

		public List<string> Descriptions{
			get{ return _descriptions;}
			set{ 
				_descriptions.Clear ();
				_descriptions.AddRange (value);
			}
		}
		
		public string ChapterName{
			get{ return _chapterName;}
			set{_chapterName = value;}
		}

	}
	
}
