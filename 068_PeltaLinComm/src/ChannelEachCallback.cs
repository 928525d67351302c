/*
 * Per-item callback whose item can remove itself, insert neighbours or stop the loop.
 */
namespace PeltaLin.Comm {
    public delegate void ChannelEachCallback<T>(IEachItem<T> item, object state);

    public interface IEachItem<T> {
        T Current { get; }
        void Remove();
        void InsertPrev(T item);
        void InsertNext(T item);
        void BreakLoop();
    }
}
