/*
 * Two plain data holders for the sample map. A key region keeps an array of velocity regions, and
 * each velocity region keeps a reference back to its key region. Both also carry an IRegion, a
 * Minimum..Maximum range and a pixel Bounds rectangle. Their Prev and Next properties take any
 * IRegionInfo, so key and velocity entries can be chained. Nothing here keeps the array and the
 * back-references in step, so whoever builds them must set both sides.
 */
using System.Drawing;

namespace BraraTia.SoundFoundation.Windows.Forms
{
    public class KeyRegionInfo : IRegionInfo
    {
        private IRegionInfo _Prev;
        private IRegionInfo _Next;
        /// <summary>
        /// The setter stores the caller's array reference, so later edits to that array show
        /// through here; it is null until assigned.
        /// </summary>
        private VelocityRegionInfo[] _VelocityRegionInfos;
        private IRegion _Region;
        /// <summary>
        /// Minimum and Maximum both default to 0, and nothing checks that Minimum &lt;= Maximum.
        /// </summary>
        private int _Minimum;
        private int _Maximum;
        /// <summary>
        /// Pixel area used for drawing; it stays Rectangle.Empty until set.
        /// </summary>
        private Rectangle _Bounds;

        public VelocityRegionInfo[] VelocityRegionInfos
        {
            get { return _VelocityRegionInfos; }
            set { _VelocityRegionInfos = value; }
        }
        public IRegion Region
        {
            get { return _Region; }
            set { _Region = value; }
        }
        public int Minimum
        {
            get { return _Minimum; }
            set { _Minimum = value; }
        }
        public int Maximum
        {
            get { return _Maximum; }
            set { _Maximum = value; }
        }
        public Rectangle Bounds
        {
            get { return _Bounds; }
            set { _Bounds = value; }
        }
        public IRegionInfo Prev
        {
            get { return _Prev; }
            set { _Prev = value; }
        }
        public IRegionInfo Next
        {
            get { return _Next; }
            set { _Next = value; }
        }
    }

    public class VelocityRegionInfo : IRegionInfo
    {
        private IRegionInfo _Prev;
        private IRegionInfo _Next;
        /// <summary>
        /// Back-reference to the owning key region; it is not set automatically when this object is
        /// placed in VelocityRegionInfos.
        /// </summary>
        private KeyRegionInfo _KeyRegionInfo;
        private IRegion _Region;
        private int _Minimum;
        private int _Maximum;
        private Rectangle _Bounds;
        /// <summary>
        /// Null until assigned; nothing here reads or checks the path.
        /// </summary>
        private string _FilePath;

        public KeyRegionInfo KeyRegionInfo
        {
            get { return _KeyRegionInfo; }
            set { _KeyRegionInfo = value; }
        }
        public IRegion Region
        {
            get { return _Region; }
            set { _Region = value; }
        }
        public int Minimum
        {
            get { return _Minimum; }
            set { _Minimum = value; }
        }
        public int Maximum
        {
            get { return _Maximum; }
            set { _Maximum = value; }
        }
        public Rectangle Bounds
        {
            get { return _Bounds; }
            set { _Bounds = value; }
        }
        public string FilePath
        {
            get { return _FilePath; }
            set { _FilePath = value; }
        }
        public IRegionInfo Prev
        {
            get { return _Prev; }
            set { _Prev = value; }
        }
        public IRegionInfo Next
        {
            get { return _Next; }
            set { _Next = value; }
        }
    }
}
