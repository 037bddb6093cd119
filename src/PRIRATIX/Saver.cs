/*
 * Static wrappers over ES2 that address one value inside a file by appending "?tag=" and the
 * variable name. Local values use the tag location::var, so var hp at location level1 in file f
 * becomes f?tag=level1::hp.
 */
using UnityEngine;

namespace PRIRATIX
{
	public class Saver
	{
		public static void SaveGlobalVar<T>(string var, T value, string fileName)
		{
			ES2.Save<T>(value, fileName + "?tag=" + var);
		}
		/// <summary>
		/// A load of an absent tag returns default(T), and a delete of an absent tag or file does
		/// nothing, because each checks ES2.Exists first.
		/// </summary>
		public static T LoadGlobalVar<T>(string var, string fileName)
		{
			if (!ES2.Exists(fileName + "?tag=" + var)) return default(T);

			return ES2.Load<T>(fileName + "?tag=" + var);
		}
		public static void DeleteGlobalVar(string var, string fileName)
		{
			if (!ES2.Exists(fileName + "?tag=" + var)) return;

			ES2.Delete(fileName + "?tag=" + var);
		}

		public static void SaveLocalVar<T>(string var, T value, string location, string fileName)
		{
			ES2.Save<T>(value, fileName + "?tag=" + location + "::" + var);
		}
		public static T LoadLocalVar<T>(string var, string location, string fileName)
		{
			if (!ES2.Exists(fileName + "?tag=" + location + "::" + var)) return default(T);

			return ES2.Load<T>(fileName + "?tag=" + location + "::" + var);
		}
		public static void DeleteLocalVar(string var, string location, string fileName)
		{
			if (!ES2.Exists(fileName + "?tag=" + location + "::" + var)) return;

			ES2.Delete(fileName + "?tag=" + location + "::" + var);
		}

		public static void DeleteFile (string fileName)
		{
			if (!ES2.Exists(fileName)) return;

			ES2.Delete(fileName);
		}

		public static bool IsFileExist (string fileName)
		{
			return ES2.Exists(fileName);
		}

		public static bool IsGlobalVarExist(string var, string fileName)
		{
			return ES2.Exists(fileName + "?tag=" + var);
		}
		public static bool IsLocalVarExist(string var, string location, string fileName)
		{
			return ES2.Exists(fileName + "?tag=" + location + "::" + var);
		}
	}
}
