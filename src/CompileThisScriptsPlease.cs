using UnityEngine;

/// <summary>
/// Скрипты внутри которых используется define, не компилируются перед билдом.
/// Добавим любой скрипт сюда, чтобы он компилировался всегда.
/// </summary>
public class CompileThisScriptsPlease : MonoBehaviour 
{
	void Start () 
    {
	}
}
