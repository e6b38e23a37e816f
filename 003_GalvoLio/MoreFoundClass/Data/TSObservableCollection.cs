using System;
using System.Collections.ObjectModel;
using System.Threading;

namespace MoreFoundClass.Data
{
    /// <summary>
    /// An ObservableCollection that background threads may change: each change runs on the
    /// thread that created it (the UI thread under WPF), or under a lock where there is none.
    /// </summary>
    public class TSObservableCollection<T> : ObservableCollection<T>
    {
        readonly SynchronizationContext context = SynchronizationContext.Current;
        readonly object sync = new object();

        void Run(Action action)
        {
            if (context == null)
                lock (sync) action();
            else
                context.Send(_ => action(), null);
        }

        public T[] ToArray()
        {
            T[] items = null;
            Run(() => { items = new T[Count]; CopyTo(items, 0); });
            return items;
        }

        protected override void InsertItem(int index, T item) { Run(() => base.InsertItem(index, item)); }
        protected override void RemoveItem(int index) { Run(() => base.RemoveItem(index)); }
        protected override void SetItem(int index, T item) { Run(() => base.SetItem(index, item)); }
        protected override void MoveItem(int oldIndex, int newIndex) { Run(() => base.MoveItem(oldIndex, newIndex)); }
        protected override void ClearItems() { Run(() => base.ClearItems()); }
    }
}
