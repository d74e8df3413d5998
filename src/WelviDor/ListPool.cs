/*
 * Pool of reusable List<T> instances for GenericPool: new lists on demand, emptied before going
 * back and when the pool clears, tolerating null.
 */
using System.Collections.Generic;

namespace WelviDor
{
    public class ListPool<T> : GenericPool<List<T>>
    {
        protected override List<T> CreateInstance()
        {
            return new List<T>();
        }

        protected override void OnBeforeReturn(List<T> instance)
        {
            instance?.Clear();
        }

        protected override void OnClear(List<T> instance)
        {
            instance?.Clear();
        }
    }
}
