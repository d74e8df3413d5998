// Stand-in for UniRx's CompositeDisposable.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UniRx
{
    /// <summary>
    /// A bag of disposables. Clear disposes and forgets them but stays usable; Dispose does the same
    /// and then disposes anything added later at once.
    /// </summary>
    public sealed class CompositeDisposable : ICollection<IDisposable>, IDisposable
    {
        private readonly List<IDisposable> items = new List<IDisposable>();
        private bool disposed;

        public CompositeDisposable()
        {
        }

        public void Add(IDisposable item)
        {
            if (item == null)
            {
                throw new ArgumentNullException(nameof(item));
            }

            if (disposed)
            {
                item.Dispose();
                return;
            }

            items.Add(item);
        }

        public void Clear()
        {
            DisposeAll();
        }

        public void Dispose()
        {
            if (disposed)
            {
                return;
            }

            disposed = true;
            DisposeAll();
        }

        private void DisposeAll()
        {
            // Snapshot first: a disposal may add to or clear this bag again.
            var current = items.ToArray();
            items.Clear();
            foreach (var item in current)
            {
                item.Dispose();
            }
        }

        int ICollection<IDisposable>.Count => items.Count;

        bool ICollection<IDisposable>.IsReadOnly => false;

        bool ICollection<IDisposable>.Contains(IDisposable item) => items.Contains(item);

        void ICollection<IDisposable>.CopyTo(IDisposable[] array, int arrayIndex) => items.CopyTo(array, arrayIndex);

        /// <summary>Removes the item and disposes it.</summary>
        bool ICollection<IDisposable>.Remove(IDisposable item)
        {
            if (item == null || !items.Remove(item))
            {
                return false;
            }

            item.Dispose();
            return true;
        }

        IEnumerator<IDisposable> IEnumerable<IDisposable>.GetEnumerator() => ((IEnumerable<IDisposable>)items.ToArray()).GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => items.ToArray().GetEnumerator();
    }
}
