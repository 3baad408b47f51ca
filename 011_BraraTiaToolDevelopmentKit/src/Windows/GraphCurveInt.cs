/*
 * Integer counterpart of the boolean curve. During a move, and again when the move ends, the
 * vertical snap is replaced by GraphSettings.IntCurveYSnap. Keys added through AddKey are rebuilt
 * as integer keys.
 */
namespace BraraTia.ToolDevelopmentKit.Windows
{
    using System;

    internal class GraphCurveInt : GraphCurve
    {
        public override void MoveSelection(GraphArgsMove args)
        {
            GraphArgsMove argsM = new GraphArgsMove(args);

            if (argsM.Snap != null)
            {
                argsM.Snap.Y = GraphSettings.IntCurveYSnap;
            }

            foreach (GraphKey key in Keys)
            {
                if (!key.IsSelected)
                {
                    continue;
                }

                key.MoveSelection(argsM);
            }
        }

        /// <summary>
        /// Unlike MoveSelection, this passes the end of the move to every key, selected or not,
        /// each with the integer snap applied.
        /// </summary>
        public override void OnEndMove(GraphArgsMove args)
        {
            GraphArgsMove argsM = new GraphArgsMove(args);

            if (argsM.Snap != null)
            {
                argsM.Snap.Y = GraphSettings.IntCurveYSnap;
            }

            foreach (GraphKey key in Keys)
            {
                key.OnEndMove(argsM);
            }
        }

        public override void AddKey(GraphKey key)
        {
            // Only X and Y of the given key are kept; the key is replaced by a new GraphKeyInt.
            GraphKeyInt keyInt = new GraphKeyInt(key.X, key.Y);
            base.AddKey(keyInt);
        }

        public override void ChangeSelectedKeyType(Type type)
        {
        }
    }
}
