/*
 * A serializable record pairing a file name with a display title; each new instance starts
 * enabled.
 */
using UnityEngine;

[System.Serializable]
public class ActionType
{
	public string fileName;
	public string title;
	public bool isEnabled;

    public ActionType(string _fileName, string _title)
	{
		this.fileName = _fileName;
		this.title = _title;
		this.isEnabled = true;
	}
}
