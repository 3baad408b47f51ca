/*
 * Undoable replacement of a list's contents: Execute copies the target into a temporary list, the
 * supplied data into the target, and the temporary copy into the stored list, ready for the next
 * Execute.
 */
using System;
using System.Collections.Generic;
using BraraTia.ToolDevelopmentKit.Collections;

namespace BraraTia.ToolDevelopmentKit.Operations
{
    public class ListItemsSetOperation<TObject> : IOperation
    {
        private readonly IList<TObject> _target;

        private readonly IList<TObject> _list;

        public ListItemsSetOperation(IList<TObject> target, IList<TObject> data)
        {
            _target = target;
            // Keeps the caller's list object itself, not a copy. Execute writes the target's
            // earlier contents into it, so the caller sees that list change.
            _list = data;
        }

        /* ------------------------------------------------------------ */
        /* Public methods - [IOperation] Members                        */
        /* ------------------------------------------------------------ */
        public virtual IOperation Execute()
        {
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
