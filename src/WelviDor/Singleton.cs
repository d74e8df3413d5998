/*
 * Lazy per-type access point for a MonoBehaviour: Instance reuses the cached object, else finds
 * one in the scene, else creates a persistent GameObject named after the type. Statics are per
 * closed generic type, so each T gets its own cache and lock.
 */
using UnityEngine;

namespace WelviDor
{
    public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        protected static T _instance;
        private static readonly object _lock = new object();

        public static T Instance
        {
            get
            {
                lock (_lock)
                {
                    if (_instance != null)
                        return _instance;

                    _instance = (T)FindObjectOfType(typeof(T));

                    if (FindObjectsOfType(typeof(T)).Length > 1)
                    {
                        return _instance;
                    }

                    if (_instance != null)
                        return _instance;

                    GameObject singleton = new GameObject();
                    _instance = singleton.AddComponent<T>();
                    // typeof(T) formats with its namespace, giving names such as [WelviDor.Foo].
                    singleton.name = string.Format("[{0}]", typeof(T));
                    DontDestroyOnLoad(singleton);

                    return _instance;
                }
            }
        }
    }
}
