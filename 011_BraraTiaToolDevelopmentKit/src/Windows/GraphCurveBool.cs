/*
 * Adapts the generic graph curve to boolean values. Moves of selected keys snap vertically to
 * steps of 1, keys added through AddKey are rebuilt as boolean keys, and requests to change the
 * key type are ignored. Hit testing converts the curve to an animation boolean curve and samples
 * it across the selection rectangle.
 */
namespace BraraTia.ToolDevelopmentKit.Windows
{
    using System;

    using BraraTia.ToolDevelopmentKit.Animation.Curve;

    internal class GraphCurveBool : GraphCurve
    {
        public override void MoveSelection(GraphArgsMove args)
        {
            GraphArgsMove argsM = new GraphArgsMove(args);

            if (argsM.Snap != null)
            {
                // A vertical snap of 1 keeps dragged keys on whole values, which matches the
                // heights of 1 and 0 that HitCheck tests against.
                argsM.Snap.Y = 1;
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

        public override void AddKey(GraphKey key)
        {
            // Only X and Y of the incoming key are kept, so every key added this way is a
            // GraphKeyBool whatever type was passed in.
            GraphKeyBool keyBool = new GraphKeyBool(key.X, key.Y);
            base.AddKey(keyBool);
        }

        public override void ChangeSelectedKeyType(Type type)
        {
        }

        protected override bool HitCheck(GraphArgsSelect args)
        {
            IBoolCurve curve = GraphConverterCurve.ToAnimBoolCurve(this);

            // Takes 1000 samples, starting at MinX and stepping by one thousandth of
            // args.Rectangle.WX each time.
            int iterations = 1000;
            for (int i = 0; i < iterations; i++)
            {
                float normalized = i / (float)iterations;
                float x = args.Rectangle.MinX + (args.Rectangle.WX * normalized);

                // Samples outside the span from the first key to the last key are skipped, so the
                // curve can only be hit between its keys.
                if (x < FirstKey.X)
                {
                    continue;
                }

                if (LastKey.X < x)
                {
                    continue;
                }

                bool value = curve.Evaluate(x);

                // True is placed at height 1 and false at 0. The curve counts as hit as soon as
                // one sample's height lies within the rectangle's Y range, bounds included.
                float y = 0;
                y = value ? 1 : 0;

                if (!(args.Rectangle.MinY <= y))
                {
                    continue;
                }

                if (!(y <= args.Rectangle.MaxY))
                {
                    continue;
                }

                return true;
            }

            return false;
        }
    }
}
