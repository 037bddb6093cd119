/*
 * Gives lazy access to a ScriptableObject asset from Resources. On first access, Instace loads the
 * resource named exactly after the type (for example "MySettings" for MySettings) and caches it.
 * If the asset is missing, it logs an error and tries again on each access.
 */
using UnityEngine;

namespace PRIRATIX
{
    public class SingletonScriptable<T> : ScriptableObject where T:ScriptableObject
    {
	
	    private static T _instance;
	    public static T Instace
	    {
		    get
		    {
			    if(!_instance)
			    {
				    _instance = (T)Resources.Load(typeof(T).Name);
                    if (_instance == null)
                    {
                        Debug.LogError("Cann't find Recource: " + typeof(T).Name, AdvGame.GetReferences());
                    }
			    }
			    return _instance;
		    }
	    }
	
    }

}
