/*
 * Builds a paged walkthrough from a language-specific XML resource. Start collects placeholders,
 * loads chapter names and page items, sets up PageChange with the page count and saved page, fills
 * the chapter buttons, and shows either the chapter list or the pages according to the saved
 * "Pages" flag. On each page change, every placeholder is cleared and then filled with the items
 * for that page, and the page number is saved. Clicking a chapter jumps to that chapter's first
 * page and shows the pages; ContentClick shows the chapter list again. All state is saved under
 * the profile scene "lorvozaWalkthrough".
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;
using PRIRATIX;

namespace PRIRATIX
{
	public class lorvozaWalkthrough : MonoBehaviour
	{	
		public GameObject Content;
		public GameObject Pages;
		public PageChange PageChanger;
		public List<lorvozaWalkthroughItemPlace> Placeholders = new List<lorvozaWalkthroughItemPlace>();
		
		protected List<string> Chapters					= new List<string>();
		protected List<lorvozaWalkthroughItem> Items 		= new List<lorvozaWalkthroughItem>();
		
		void Start ()
		{
			// A list filled in the Inspector is kept. Only an empty list is filled from the child
			// objects.
			if(Placeholders.Count == 0)
				Placeholders.AddRange(gameObject.GetComponentsInChildren<lorvozaWalkthroughItemPlace>());
			

			// XML must load first, because the page count is derived from Items.
			LoadFromXML();
			InitializePageChanger();

			// With no saved flag, the chapter list is shown.
			bool showPages = Profile.IsLocalVarExist("Pages", "lorvozaWalkthrough") &&
				Profile.LoadLocalVar<bool>("Pages", "lorvozaWalkthrough");
			
			if(Content != null)
			{
				lorvozaWalkthroughChapterButton[] chapters = Content.GetComponentsInChildren<lorvozaWalkthroughChapterButton>();
				foreach(var it in chapters)
				{
					// For example, with 3 chapters, buttons 0–2 are shown with their names and a
					// button numbered 3 is hidden.
					if(it.Chapter < Chapters.Count && it.Chapter >= 0 && Chapters.Count > 0)
					{
						it.gameObject.SetActive(true);
						if(it.Label)
						{
							UILabel label = it.Label.GetComponent<UILabel>();
							if(label)
							{
								label.text = Chapters[it.Chapter];
							}
						}
					}
					else
					{
						it.gameObject.SetActive(false);
					}
				}

				// The chapter list and the pages are always shown in opposite states.
				Content.SetActive(!showPages);
			}
			
			if(Pages != null)
			{
				Pages.SetActive(showPages);
			}
		}

		void OnDestroy()
		{
			if(PageChanger != null)
				PageChanger.OnPageChange -= OnPageChange;
		}

		void LoadFromXML()
		{
			// For example, the language "English" gives "Walkthrough/walkthrough_ENGLISH", a
			// Resources path without extension.
			string path = "Walkthrough/walkthrough_" + I2.Loc.LocalizationManager.CurrentLanguage.ToUpper();
			TextAsset xml_text = Resources.Load(path) as TextAsset;
			// A missing file leaves both lists empty, so the page count becomes 0 and every
			// chapter button is hidden.
			if (xml_text == null)
			{
				Debug.LogError("Error loading " + path);
				return;
			}
			XmlDocument doc = new XmlDocument();
			doc.LoadXml(xml_text.text);
			
			XmlNodeList toc_list = doc.GetElementsByTagName("toc");
			// Only the first toc element and its first ul child are read. Each child's text
			// becomes one chapter name, in order.
			if (toc_list.Count > 0)
			{
				XmlNodeList child_list = toc_list[0].ChildNodes ;
				foreach(XmlNode child in child_list)
				{
					if(child.Name == "ul")
					{
						XmlNodeList children = child.ChildNodes;
						foreach(XmlNode chapterNode in children)
						{
							Chapters.Add(chapterNode.InnerText);
						}		
						break;
					}
				}
			}
			
			XmlNodeList guide_list = doc.GetElementsByTagName("guide");
			if (guide_list.Count > 0)
			{
				XmlNodeList child_list = guide_list[0].ChildNodes;
				foreach(XmlNode child in child_list)
				{
					// The chapter name resets for each guide child, so a page before any h2 gets
					// an empty ChapterName.
					string curChapter = string.Empty;
					XmlNodeList children = child.ChildNodes;
					foreach(XmlNode curNode in children)
					{
						if(curNode.Name == "h2")
						{
							curChapter = curNode.InnerText;
						}
						else
						if(curNode.Name == "page")
						{
							lorvozaWalkthroughItem item = new lorvozaWalkthroughItem();
							item.ChapterName = curChapter;
							
							XmlNodeList nodes = curNode.ChildNodes;
							foreach(XmlNode ndChild in nodes)
							{
								if(ndChild.Name == "img")
								{
									// If a page has several img elements, the last one wins.
									item.ImageName = ndChild.Attributes["src"].Value;
								}
								else
								if(ndChild.Name == "ul")
								{
									XmlNodeList lines = ndChild.ChildNodes;
									foreach( XmlNode ln in lines )
									{
										// Each child of the ul becomes one description line.
										item.Descriptions.Add(ln.InnerText);
									}
								}
							}
							Items.Add(item);
						}
					}
				}
			}
		}

		void InitializePageChanger()
		{
			if(PageChanger == null)
				PageChanger = GetComponent<PageChange>();
		
			if(PageChanger == null)
			{
				Debug.LogError("PageChanger == null!");
				return;
			}

			// The handler is subscribed before CurrentPage is set below.
			if(PageChanger != null)
				PageChanger.OnPageChange += OnPageChange;

			if(Placeholders.Count <= 0)
			{
				PageChanger.NumPages = 0;
			}
			else
			{
				// For example, 10 items and 4 placeholders give 10 / 4 = 2 pages, plus one for the
				// remainder of 2: 3 pages.
				PageChanger.NumPages = Items.Count / Placeholders.Count;
				if(Items.Count % Placeholders.Count > 0)
					PageChanger.NumPages++;
			}

			int numPage = 0;
			if(Profile.IsLocalVarExist("_CurrentPage_", "lorvozaWalkthrough"))
			{
				numPage = Profile.LoadLocalVar<int>("_CurrentPage_", "lorvozaWalkthrough");
			}
			
			Debug.Log("InitializePageChanger: " + numPage);
			PageChanger.CurrentPage = numPage;
		}

		/// <summary>
		/// события при изменении страницы
		/// </summary>
		/// <param name="OldPage">Old page.</param>
		/// <param name="NewPage">New page.</param>
		void OnPageChange(int OldPage, int NewPage)
		{
			// Clearing first keeps slots past the last item hidden on the final page.
			ClearPage();
			
			ShowPage(NewPage);

			Profile.SaveLocalVar<int>("_CurrentPage_", NewPage, "lorvozaWalkthrough");
		}

		/// <summary>
		/// очистить плейсхолдеры страницы
		/// </summary>
		void ClearPage()
		{
			for(int i=0; i < Placeholders.Count; i++)
			{
				if(Placeholders[i].ImagePlace != null)
					Placeholders[i].ImagePlace.SetActive(false);
				
				if(Placeholders[i].DescriptionPlace != null)
					Placeholders[i].DescriptionPlace.SetActive(false);
			}	
		}

		/// <summary>
		/// загрузить страницу в плейсхолдеры
		/// </summary>
		/// <param name="numPage">Page number.</param>
		void ShowPage(int numPage)
		{
			for(int i=0; i < Placeholders.Count; i++)
			{
				lorvozaWalkthroughItemPlace placeholder = Placeholders[i];
				lorvozaWalkthroughItem item = null;
				// For example, page 2, slot 1, with 4 placeholders gives item 1 + 2 * 4 = 9.
				int itemIndex = i + numPage * Placeholders.Count;
				if(itemIndex >= 0 && itemIndex  < Items.Count)
				{
					item = Items[itemIndex];
				}
				
				if(item != null)
				{
					string allDescription = string.Empty;
					foreach(string desc in item.Descriptions)
					{
						// Description lines are joined with no separator.
						allDescription += desc;
					}
					
					if(placeholder.DescriptionPlace != null)
					{
						placeholder.DescriptionPlace.SetActive(true);
						SetText(placeholder.DescriptionPlace, allDescription);
					}
					
					if(placeholder.ImagePlace != null)
					{
						placeholder.ImagePlace.SetActive(true);
						SetTexture(placeholder.ImagePlace, item.ImageName);
					}
				}
			}
		}

		/// <summary>
		/// установить текстуру в плейсхолдер (если есть UITexture).
		/// </summary>
		/// <param name="obj">Object.</param>
		/// <param name="textureName">Texture name.</param>
		void SetTexture(GameObject obj, string textureName)
		{
			if(obj != null)
			{
				obj.SetActive(true);
				
				UITexture uitex = obj.GetComponent<UITexture>();
				if(uitex != null)
				{
					// Drops the last four characters (a ".png"-style extension), since
					// Resources.Load takes names without an extension; names shorter than four
					// characters are used as they are.
					if(textureName.Length >= 4)
						textureName = textureName.Substring(0, textureName.Length - 4);
					// A texture that is not found leaves mainTexture null.
					uitex.mainTexture = Resources.Load("Walkthrough/screens/" + textureName) as Texture;
				}
			}
		}

		/// <summary>
		/// Sets the text (если есть UILabel).
		/// </summary>
		/// <param name="obj">Object.</param>
		/// <param name="text">Text.</param>
		void SetText(GameObject obj, string text)
		{
			if(obj != null)
			{
				UILabel fld = obj.GetComponent<UILabel>();
				if(fld != null)
				{
					fld.text = text;
				}
			}
		}

		/// <summary>
		/// Обработчик нажатия на кнопку с главой.
		/// </summary>
		/// <param name="chapter">Chapter.</param>
		public void ChapterClick(lorvozaWalkthroughChapterButton chapter)
		{
			// An out-of-range chapter leaves the page unchanged but still switches to the page
			// view.
			if(PageChanger != null && chapter.Chapter < Chapters.Count && chapter.Chapter >= 0 && Chapters.Count > 0)
			{
				PageChanger.CurrentPage = GetChapterFirstPage(Chapters[chapter.Chapter]);
			}
			
			if(Content != null)
			{
				Content.SetActive(false);
			}
			
			if(Pages != null)
			{
				Pages.SetActive(true);
			}
			
			Profile.SaveLocalVar<bool> ("Pages", true, "lorvozaWalkthrough");
		}

		/// <summary>
		/// Возвращает номер первой страницы, на которой расположена глава.
		/// </summary>
		/// <returns>The chapter first page.</returns>
		/// <param name="chapterName">Chapter name.</param>
		int GetChapterFirstPage(string chapterName)
		{
			int res = 0;
			if(Placeholders.Count > 0)
			{
				for(int i=0; i < Items.Count; i++)
				{
					if(chapterName == Items[i].ChapterName)
					{
						// For example, a chapter whose first item is index 9, with 4 placeholders,
						// starts on page 9 / 4 = 2. An unknown chapter name gives page 0.
						res = i / Placeholders.Count;
						break;
					}
				}
			}
			return res;
		}

		/// <summary>
		/// кнопка "содержание"
		/// </summary>
		public void ContentClick()
		{
			if(Content != null)
			{
				Content.SetActive(true);
			}
			
			if(Pages != null)
			{
				Pages.SetActive(false);
			}
			
			// Saved so that the next Start opens on the chapter list.
			Profile.SaveLocalVar<bool> ("Pages", false, "lorvozaWalkthrough");
		}
	}
}
