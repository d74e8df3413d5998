/*
 * Lazy, locked lookup of the T in the scene. When none exists, one is created on a persistent
 * GameObject named after the type in brackets.
 */
using UnityEngine;

namespace WelviDor.UI
{
    public class SingletonUI<T> : UIBehaviour where T : UIBehaviour
    {
        protected static T _instance;
        private static readonly object _lock = new object();

        public static T Instance
        {
            get
            {
                lock (_lock)
                {
                    // Because T is a Unity object, a destroyed cached instance compares equal to
                    // null and triggers a fresh search.
                    if (_instance != null)
                        return _instance;

                    _instance = (T)FindObjectOfType(typeof(T));

                    // When several exist, the first one found is kept and nothing is created.
                    if (FindObjectsOfType(typeof(T)).Length > 1)
                    {
                        return _instance;
                    }

                    if (_instance != null)
                        return _instance;

                    var singletonObject = new GameObject();
                    _instance = singletonObject.AddComponent<T>();
                    singletonObject.name = string.Format("[{0}]", typeof(T));

                    DontDestroyOnLoad(singletonObject);

                    return _instance;
                }
            }
        }
    }
}
