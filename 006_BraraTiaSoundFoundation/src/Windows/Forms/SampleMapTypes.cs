/*
 * Declares the contracts the sample map control works against. Key regions each own a collection
 * of velocity regions, and both kinds of region carry a Minimum and Maximum over a project
 * Component. The items source exposes the key regions, raises Updated and offers structural edits
 * (create, divide, copy, swap, resize) alongside BeginTransaction and EndTransaction. Layout infos
 * and drawer interfaces describe how regions are placed and painted.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Drawing;
using BraraTia.SoundFoundation.Projects;

namespace BraraTia.SoundFoundation.Windows.Forms
{
    /// <summary>
    /// A range (key or velocity, 0-127) of the sample map over a project component.
    /// Minimum/Maximum keep touching neighbours contiguous; the *Intact setters set the bound alone.
    /// </summary>
    public interface IRegion
    {
        Component Target { get; set; }
        int Minimum { get; set; }
        int Maximum { get; set; }
        int MinimumIntact { set; }
        int MaximumIntact { set; }
    }

    public interface IKeyRegion : IRegion
    {
        /// <summary>
        /// A key region points back to the source that holds it. Velocity regions point to their
        /// key region through IVelocityRegion.Parent, giving a two-level tree.
        /// </summary>
        ISampleMapItemsSource Parent { get; set; }
        IVelocityRegionCollection Children { get; }
    }

    public interface IVelocityRegion : IRegion
    {
        IKeyRegion Parent { get; set; }
        string FilePath { get; set; }
        int OriginalKey { get; set; }
        WaveEncoding WaveEncoding { get; set; }
    }

    /// <summary>
    /// Key regions are kept in order and reached by IndexOf and Insert; unlike velocity regions
    /// they have no indexer. Changes raise CollectionChanged.
    /// </summary>
    public interface IKeyRegionCollection : IEnumerable<IKeyRegion>, INotifyCollectionChanged
    {
        int Count { get; }
        int IndexOf(IKeyRegion region);
        void Add(IKeyRegion region);
        void Insert(int index, IKeyRegion region);
        bool Remove(IKeyRegion region);
        void Clear();
    }

    public interface IVelocityRegionCollection : IEnumerable<IVelocityRegion>, INotifyCollectionChanged
    {
        int Count { get; }
        /// <summary>
        /// Velocity regions can be read and replaced by position through this indexer.
        /// </summary>
        IVelocityRegion this[int index] { get; set; }
        int IndexOf(IVelocityRegion region);
        bool Contains(IVelocityRegion region);
        void Add(IVelocityRegion region);
        void Insert(int index, IVelocityRegion region);
        bool Remove(IVelocityRegion region);
    }

    /// <summary>
    /// What SampleMapCtrl shows and edits: the key regions of one instrument and the edits on them.
    /// </summary>
    public interface ISampleMapItemsSource
    {
        event EventHandler Updated;
        IKeyRegionCollection Items { get; }
        void BeginTransaction();
        void EndTransaction();
        /// <summary>
        /// Takes the insertion index, the range and the file path for the new region, and returns
        /// the region it made.
        /// </summary>
        IKeyRegion CreateKeyRegion(int index, int minimum, int maximum, string filePath);
        void DivideKeyRegion(IKeyRegion target);
        void DivideVelocityRegion(IVelocityRegion target);
        /// <summary>
        /// Each copy operation has two overloads: one copies onto another region, and one copies
        /// onto a key range given by its bounds.
        /// </summary>
        void CopyKeyRegion(IKeyRegion iKeyRegion0, IKeyRegion iKeyRegion1);
        void CopyKeyRegion(IKeyRegion iKeyRegion0, int keyMin, int keyMax);
        void CopyVelocityRegion(IVelocityRegion iVelRegion0, IVelocityRegion iVelRegion1);
        void CopyVelocityRegion(IVelocityRegion iVelRegion0, int keyMin, int keyMax);
        void SwapKeyRegion(IKeyRegion iKeyRegion0, IKeyRegion iKeyRegion1);
        void SwapVelocityRegion(IVelocityRegion iVelRegion0, IVelocityRegion iVelRegion1);
        void ChangeKeyRegionValue(IKeyRegion iKeyRegion, int min, int max);
        /// <summary>
        /// The velocity region is replaced, not resized: it is removed and a new one is created
        /// over the given key range.
        /// </summary>
        void RemoveAndCreateVelocityRegion(IVelocityRegion iVelRegion, int keyMin, int keyMax);
    }

    /// <summary>
    /// Layout of one region in SampleMapCtrl: bounds, range and its neighbours. Region is null for a blank.
    /// </summary>
    public interface IRegionInfo
    {
        /// <summary>
        /// Prev and Next chain the infos in their order, so a region's neighbours can be reached
        /// without searching the layout.
        /// </summary>
        IRegionInfo Prev { get; set; }
        IRegionInfo Next { get; set; }
        IRegion Region { get; set; }
        int Minimum { get; set; }
        int Maximum { get; set; }
        Rectangle Bounds { get; set; }
    }

    public interface IKeyRegionDrawer
    {
        void Draw(SampleMapDrawDescriptor drawDesc);
    }

    public interface IVelocityRegionDrawer
    {
        void Draw(SampleMapDrawDescriptor drawDesc);
    }
}
