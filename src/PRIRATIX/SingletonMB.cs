using UnityEngine;
using PRIRATIX;

namespace PRIRATIX
{
    /// <summary>
    /// абстрактный Singleton класс на основе наследовании MonoBehaviour.
    /// Нужен для доступа до компонентов не производя запросов типа GetComponents(...)
    /// Если необходимый экземпляр SingletonMB<T> не существует в сцене - он создается и вешается на корень сцены.
    /// Т.о. если по умолчанию необходимо обеспечить доступ до MyClass через MyClass.Instance, и он лежит на сцене - то все работает, если не лежит - он будет создан искустственно
    /// </summary>
    public class SingletonMB<T> : MonoBehaviour where T : MonoBehaviour
    {
        private static object _lock = new object();
        private static bool applicationIsQuitting = false;

        public static T Instance
        {
            get
            {
                CreateSingletoneInstance();
                return _instance;
            }
        }


        protected static void CreateSingletoneInstance()
        {
#if GZ_FINALBUILD || UNITY_EDITOR
            if (applicationIsQuitting)
            {
                Debug.LogWarning("[Singleton] Instance '" + typeof(T) +
                    "' already destroyed on application quit." +
                    " Won't create again - returning null.");
                return;
            }

            lock (_lock)
            {
                if (_instance == null)
                {
                    _instance = (T)FindObjectOfType(typeof(T));

                    //может ли существовать несколько соингтонов какого-то типа
                    Object[] objs = FindObjectsOfType(typeof(T));
                    if (objs.Length > 1)
                    {
                        Debug.LogError("[Singleton type = " + typeof(T).Name + "] Something went really wrong " +
                            " - there should never be more than 1 singleton!" +
                            " Reopenning the scene might fix it.");
                        return;
                    }

                    if (_instance == null)
                    {
                        GameObject singleton = new GameObject();
                        singleton.transform.parent = SceneManager.GetSingletonsRoot().transform;
                        _instance = singleton.AddComponent<T>();
                        singleton.name = "(singleton) " + typeof(T).ToString();
                    }
                    else
                    {
                        Debug.Log("[Singleton] Using instance already created: " +
                            _instance.gameObject.name, Instance.gameObject);
                    }
                }
            }
#endif
        }

        private static T _instance;

        public void OnDestroy()
        {
            // A scene's instance may go with its scene while the game runs; the next Instance
            // call then finds or creates another.
        }

        public void OnApplicationQuit()
        {
            applicationIsQuitting = true;
        }
    }

}
