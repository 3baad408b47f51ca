/*
 * Holds one graph entry: its GraphInfo, its curve parameter, a name, and an IsUpdated flag. Info
 * is created in the constructor and has a private setter. The other three values are plain
 * read-write properties; nothing in this class reads them or changes them itself.
 */
using BraraTia.ToolDevelopmentKit.Animation.AnimationObject;

namespace BraraTia.ToolDevelopmentKit.Windows
{
    public class GraphObject : IGraphObject
    {
        #region field

        private IGraphInfo _info;

        private ICurveParameter _curveParameter;

        private string _name;

        private bool _isUpdated;

        #endregion field

        #region implicit


        public GraphObject()
        {
            // Info is assigned here and nowhere else, so it is never null after construction.
            Info = new GraphInfo();
        }

        #endregion implicit

        public IGraphInfo Info
        {
            get { return _info; }
            private set { _info = value; }
        }

        public ICurveParameter CurveParameter
        {
            get { return _curveParameter; }
            set { _curveParameter = value; }
        }

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        public bool IsUpdated
        {
            get { return _isUpdated; }
            // Nothing in this class sets or clears the flag; only callers change it.
            set { _isUpdated = value; }
        }
    }
}
