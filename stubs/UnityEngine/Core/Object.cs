// Stand-in for Unity's Object: names, instance ids, fake-null, Destroy, Find and Instantiate.
using System;

namespace UnityEngine
{
    public class Object
    {
        private static int s_nextInstanceId;

        [NonSerialized]
        private int m_instanceId = ++s_nextInstanceId;
        [NonSerialized]
        private string m_name;
        [NonSerialized]
        internal bool m_destroyed;

        public virtual string name
        {
            get { return m_name; }
            set { m_name = value; }
        }

        public int GetInstanceID()
        {
            return m_instanceId;
        }

        public override int GetHashCode()
        {
            return m_instanceId;
        }

        public override bool Equals(object other)
        {
            return other is Object o ? this == o : (other == null && IsNull(this));
        }

        public override string ToString()
        {
            return $"{name} ({GetType().FullName})";
        }

        /// <summary>
        /// A destroyed object is "null" for Unity code, although the reference still exists.
        /// </summary>
        internal static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || o.m_destroyed;
        }

        public static implicit operator bool(Object exists)
        {
            return !IsNull(exists);
        }

        public static bool operator ==(Object x, Object y)
        {
            bool xNull = IsNull(x), yNull = IsNull(y);
            if (xNull || yNull)
                return xNull && yNull;
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y)
        {
            return !(x == y);
        }

        /// <summary>
        /// Destruction happens at the end of the current frame.
        /// </summary>
        public static void Destroy(Object obj)
        {
            EngineLoop.ScheduleDestroy(obj);
        }

        public static void DestroyImmediate(Object obj)
        {
            EngineLoop.DestroyNow(obj);
        }

        /// <summary>
        /// The body is empty, whereas Unity keeps the object alive across scene loads, and
        /// EngineLoop.Reset drops it like any other object.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
        }

        public static Object FindObjectOfType(Type type)
        {
            Object[] found = EngineLoop.FindObjects(type, true);
            return found.Length > 0 ? found[0] : null;
        }

        public static Object[] FindObjectsOfType(Type type)
        {
            return EngineLoop.FindObjects(type, false);
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return Array.ConvertAll(EngineLoop.FindObjects(typeof(T), false), o => (T)o);
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Cloner.Clone(original);
        }

        /// <summary>
        /// Copy of a non-GameObject object for Instantiate; stand-ins holding deep state override it.
        /// </summary>
        internal virtual Object CloneObject()
        {
            Object copy = (Object)MemberwiseClone();
            copy.m_instanceId = ++s_nextInstanceId;
            copy.m_destroyed = false;
            copy.m_name = m_name + "(Clone)";
            return copy;
        }
    }
}
