using UnityEngine;
using PRIRATIX;

//Вешается на объект в первую загружаемую сцену для тестов отдельной сцены с одним уровнем. 
public class SingleLevelModeChanger : MonoBehaviour
{
    public bool IsSingleLevelMode = false;

    /// <summary>
    /// Runs in Awake so the mode is set before other Start calls read it.
    /// </summary>
    void Awake()
    {
        SingletonMB<GameManager>.Instance.IsSingleLevelMode = IsSingleLevelMode;
    }
}
