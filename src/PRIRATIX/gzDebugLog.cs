/*
 * Log adds strings to a static list, and Start writes all entries collected so far into the
 * TextMesh, one per line; entries logged later appear only after another Start.
 */
using UnityEngine;
using System.Collections.Generic;

namespace PRIRATIX {
	[RequireComponent(typeof(TextMesh))]
	public class gzDebugLog : MonoBehaviour {
		// Use this for initialization
		void Start () {
			TextMesh mesh = GetComponent<TextMesh>();
			mesh.text = string.Empty;
			foreach (string text in strings)
				mesh.text += text + "\n";
		}
		
		[System.NonSerialized]
		private static List<string> strings = new List<string>();
		public static void Log(string log_str)
		{
			strings.Add(log_str);

		}
	}
}
