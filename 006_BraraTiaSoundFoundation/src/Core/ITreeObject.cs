/*
 * Interfaces for a tree. Each node has a settable Parent and a Children collection. That
 * collection adds indexed access, insertion by index or beside a target item, and RemoveAt, and
 * raises INotifyCollectionChanged events that can be suspended and resumed. INamedTreeObject adds
 * a read-only Name.
 */
using System.Collections.Generic;
using System.Collections.Specialized;

namespace BraraTia.SoundFoundation.Core
{
    /// <summary>
    /// ツリーを構成するオブジェクトです。
    /// </summary>
    public interface ITreeObject
    {
        ITreeObject Parent { get; set; }

        ITreeObjectCollection Children { get; }
    }

    /// <summary>
    /// 名前を持つツリーオブジェクトです。
    /// </summary>
    public interface INamedTreeObject : ITreeObject
    {
        string Name { get; }
    }

    /// <summary>
    /// ツリーオブジェクトの子のコレクションです。
    /// </summary>
    public interface ITreeObjectCollection : ICollection<ITreeObject>, INotifyCollectionChanged
    {
        ITreeObject this[int index] { get; }

        int IndexOf(ITreeObject item);

        void Insert(int index, ITreeObject item);

        void Insert(ITreeObject targetItem, ITreeObject item);

        void RemoveAt(int index);

        void SuspendEvent();

        void ResumeEvent();

        void ResumeEvent(bool raiseEvent);
    }
}
