/*
 * Typed values as Profile stores them, each able to write itself to an ES2 stream and be rebuilt
 * from one. Write emits the name, the type code and then the value; Read consumes the same fields
 * in order and picks the Variable<T> by the code.
 */
using UnityEngine;

namespace PRIRATIX
{
	public class VariableBase
	{
		public int VarType = 0; //1 - bool, 2 - int, 3 - float, 4 - string, другие типы пока не поддерживаются!
		public string VarName = string.Empty;
		
		public static VariableBase Read (ES2Reader reader)
		{
			VariableBase variable = null; 
			string varName = reader.Read<string>();
			int varType = reader.Read <int> ();
			switch (varType)
			{
				case 1: variable = new Variable<bool>(varName, reader.Read<bool>()); break;
				case 2: variable = new Variable<int>(varName, reader.Read <int> ()); break;
				case 3: variable = new Variable<float>(varName, reader.Read <float> ()); break;
				case 4: variable = new Variable<string>(varName, reader.Read <string> ()); break;
				default: variable = new Variable<int>(varName, reader.Read <int> ()); break;
			}
			
			return variable;
		}

		public
		virtual void Write (ES2Writer writer)
		{
		}
	}

	/// <summary>
	/// The type code is fixed from T at construction; any T other than bool, int, float or string
	/// gets code 0.
	/// </summary>
	public class Variable<T> : VariableBase
	{
		public T VarValue = default(T);

		public Variable (string varName, T varValue)
		{
			VarName = varName;
			if (typeof(T) == typeof(bool))
				VarType = 1;
			else if (typeof(T) == typeof(int))
				VarType = 2;
			else if (typeof(T) == typeof(float))
				VarType = 3;
			else if (typeof(T) == typeof(string))
				VarType = 4;
			else
				VarType = 0;
			VarValue = varValue;
		}

		public override void Write (ES2Writer writer)
		{
			writer.Write(VarName);
			writer.Write (VarType);
			// For code 0 an int 0 is written in place of the value, and Read's default branch
			// reads an int, so the stream stays aligned. Such a value comes back as Variable<int>
			// holding 0.
			if (VarType == 0)
				writer.Write (0);
			else
				writer.Write<T> (VarValue);
		}
	}
}
