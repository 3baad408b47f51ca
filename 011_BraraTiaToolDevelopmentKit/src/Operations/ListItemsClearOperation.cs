/*
 * Undoable clearing of a list. Each Execute copies the target's contents into a private store and
 * the store's earlier contents into the target. The store is empty at first, so it supplies what
 * the target receives on the first Execute.
 */
using System;
using System.Collections.Generic;
using BraraTia.ToolDevelopmentKit.Collections;

namespace BraraTia.ToolDevelopmentKit.Operations
{
    public class ListItemsClearOperation<TObject> : IOperation
    {
        private readonly IList<TObject> _target;

        private readonly IList<TObject> _list;

        public ListItemsClearOperation(IList<TObject> target)
        {
            _target = target;
            _list = new List<TObject>();
        }

        /* ------------------------------------------------------------ */
        /* Public methods - [IOperation] Members                        */
        /* ------------------------------------------------------------ */
        public virtual IOperation Execute()
        {
            // The target is snapshotted first because the next copy writes into it. The snapshot
            // then goes into _list, ready for the following Execute.
            IList<TObject> swap = new List<TObject>();
            ListUtility.Copy(source: _target, destination: swap);

            ListUtility.Copy(source: _list, destination: _target);
            ListUtility.Copy(source: swap, destination: _list);

            return this;
        }

        public bool CanIntegrate(IOperation other)
        {
            return false;
        }

        public IOperation Integrate(IOperation other)
        {
            throw new NotImplementedException();
        }
    }
}
