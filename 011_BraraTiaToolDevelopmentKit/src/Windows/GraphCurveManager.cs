/*
 * Keeps a list of graph curves, each paired with the graph item it was converted from, and passes
 * editing, drawing and selection calls on to those curves. Set converts items into curves and
 * fills the list. RefreshCurrentCurve reloads the items from their original data and builds new
 * curves from them. GetToUpdateCurvePairs writes edited curves back into the items' animation
 * curves and collects cloned primitive animations keyed by curve parameter. Some operations act
 * only on curves whose IsSelected is true, while drawing, hit selection, handle adjustment,
 * rebuild and sorting go to every curve; on an empty list, calls do nothing or return empty or
 * default results.
 */
using System.Collections.Generic;
using BraraTia.ToolDevelopmentKit.Animation.AnimationObject;
using BraraTia.ToolDevelopmentKit.Animation.Primitive;

namespace BraraTia.ToolDevelopmentKit.Windows {
    internal class GraphCurveManager {
        public GraphOption Option {
            get {
                return m_Option;
            }
            set {
                m_Option = value;
            }
        }

        /// <summary>
        /// Returns the first selected curve in list order, which is the order the items were given
        /// to Set, or null when no curve is selected.
        /// </summary>
        public GraphCurve FirstSelectedCurve {
            get {
                foreach (CurvePairs pair in m_Pairs) {
                    if (pair.Curve.IsSelected) {
                        return pair.Curve;
                    }
                }

                return null;
            }
        }

        /// <summary>
        /// Never returns null: a fresh default GraphKey stands in when there is no selected curve
        /// or the selected curve has no selected key, so callers can read it without a null check.
        /// </summary>
        public GraphKey FirstSelectedKey () {
            GraphCurve curve = FirstSelectedCurve;

            if (curve != null) {
                GraphKey key = curve.GetFirstSelectedKey ();

                if (key == null) {
                    key = new GraphKey ();
                }

                return key;
            }
            else {
                return new GraphKey ();
            }
        }

        /// <summary>
        /// Replaces the whole list. Items whose conversion yields null are skipped, so the list can
        /// end up shorter than items. Each kept curve starts selected and is rebuilt before it is
        /// stored.
        /// </summary>
        public void Set (IList<IGraphItem> items) {
            Clear ();

            if (items == null || items.Count == 0) {
                return;
            }

            foreach (IGraphItem item in items) {
                GraphCurve curve = GraphConverterCurve.ToGraphCurve (item);

                if (curve == null) {
                    continue;
                }

                curve.IsSelected = true;
                curve.Rebuild ();

                m_Pairs.Add (new CurvePairs (curve, item));
            }
        }

        public void Clear () {
            m_Pairs.Clear ();
        }

        /// <summary>
        /// Item references are collected before Clear, because Clear drops the pairs that hold
        /// them. The new curves are stored as converted; this method does not set IsSelected or
        /// call Rebuild on them.
        /// </summary>
        public void RefreshCurrentCurve () {
            var items = new List<IGraphItem> ();

            foreach (CurvePairs curvePair in m_Pairs) {
                curvePair.Item.UpdateFromOriginalData ();
                curvePair.Item.NotifyAnimationChanged ();
                items.Add (curvePair.Item);
            }

            Clear ();

            foreach (IGraphItem item in items) {
                GraphCurve curve = GraphConverterCurve.ToGraphCurve (item);
                m_Pairs.Add (new CurvePairs (curve, item));
            }
        }

        /// <summary>
        /// Pushes each curve's edits into its item's AnimationCurve, then returns one cloned
        /// primitive animation per distinct graph object, keyed by that object's CurveParameter.
        /// </summary>
        public Dictionary<ICurveParameter, IPrimitiveAnimation> GetToUpdateCurvePairs () {
            var updatedCurvePairs = new Dictionary<ICurveParameter, IPrimitiveAnimation> ();
            var items = new List<IGraphObject> ();

            foreach (CurvePairs pair in m_Pairs) {
                GraphCurve curve = pair.Curve;
                IGraphItem item = pair.Item;

                if (curve == null || item == null || item.AnimationCurve == null) {
                    continue;
                }

                // Items with no AnimationCurve were skipped above, so from here every item must
                // have a graph object.
                Ensure.Operation.ObjectNotNull (item.GraphObject);

                if (item.GraphObject.Info.PrimitiveAnimation == null) {
                    continue;
                }

                GraphElemConverter.UpdateGraphToCurve (curve, item.AnimationCurve);
                item.NotifyAnimationChanged ();
                // Several items can share one graph object, so this list can hold the same object
                // more than once.
                items.Add (item.GraphObject);
            }

            // IsUpdated marks objects already handled in this pass. For example, if items A and B
            // share object O, O appears twice; the first visit clones and adds it, and the second
            // is skipped, which keeps Dictionary.Add from throwing on a repeated key.
            foreach (IGraphObject graphObject in items) {
                if (graphObject.IsUpdated) {
                    continue;
                }

                // The clone keeps the returned data apart from the object's own
                // PrimitiveAnimation, which SetNullEmptyMember then changes through the ref.
                IPrimitiveAnimation primitive = (IPrimitiveAnimation) graphObject.Info.PrimitiveAnimation.Clone ();

                GraphPrimitiveUtility.SetNullEmptyMember (ref primitive);
                updatedCurvePairs.Add (graphObject.CurveParameter, primitive);

                graphObject.IsUpdated = true;
            }

            // Resets the flags so the next call starts with every object unhandled.
            foreach (IGraphObject graphObject in items) {
                graphObject.IsUpdated = false;
            }

            return updatedCurvePairs;
        }

        public void TryToSelect (GraphArgsSelect args) {
            foreach (CurvePairs pair in m_Pairs) {
                pair.Curve.TryToSelect (args);
            }
        }

        public void Draw (GraphArgsDraw args) {
            foreach (CurvePairs pair in m_Pairs) {
                pair.Curve.Draw (args);
            }
        }

        public void ChangeSelectedKeyType (System.Type type) {
            foreach (CurvePairs pair in m_Pairs) {
                pair.Curve.ChangeSelectedKeyType (type);
            }
        }

        public void MoveSelection (GraphArgsMove args) {
            foreach (CurvePairs pair in m_Pairs) {
                if (!pair.Curve.IsSelected) {
                    continue;
                }

                pair.Curve.MoveSelection (args);
            }
        }

        public void OnEndMove (GraphArgsMove args) {
            foreach (CurvePairs pair in m_Pairs) {
                if (!pair.Curve.IsSelected) {
                    continue;
                }

                pair.Curve.OnEndMove (args);
            }
        }

        public void AdjustHandlePosition (GraphArgsDraw args) {
            foreach (CurvePairs pair in m_Pairs) {
                pair.Curve.AdjustHandlePosition (args);
            }
        }

        /// <summary>
        /// With exactly one curve, the key goes to it even when it is not selected. With several
        /// curves, only selected ones get it, and each of them receives the same key instance.
        /// </summary>
        public void AddKey (GraphKeyHermite key) {
            if (m_Pairs.Count == 1) {
                foreach (var pair in m_Pairs) {
                    pair.Curve.AddKey (key);
                }

                return;
            }

            foreach (CurvePairs pair in m_Pairs) {
                if (!pair.Curve.IsSelected) {
                    continue;
                }

                pair.Curve.AddKey (key);
            }
        }

        public void RemoveSelection () {
            foreach (CurvePairs pair in m_Pairs) {
                pair.Curve.RemoveSelection ();
            }
        }

        /// <summary>
        /// Curves without keys are skipped. With no keys at all, the result is a default
        /// GraphRectangle.
        /// </summary>
        public GraphRectangle GetSelectedBoundingBox () {
            GraphRectangle rect = new GraphRectangle ();

            foreach (CurvePairs pair in m_Pairs) {
                if (pair.Curve.Keys.Count == 0) {
                    continue;
                }

                rect.Merge (pair.Curve.GetSelectedBoundingBox ());
            }

            return rect;
        }

        public GraphRectangle GetBoundingBox () {
            GraphRectangle rect = new GraphRectangle ();

            foreach (CurvePairs pair in m_Pairs) {
                if (pair.Curve.Keys.Count == 0) {
                    continue;
                }

                rect.Merge (pair.Curve.GetBoundingBox ());
            }

            return rect;
        }

        public bool IsKeySelected () {
            foreach (CurvePairs pair in m_Pairs) {
                if (!pair.Curve.IsKeySelected ()) {
                    continue;
                }

                return true;
            }

            return false;
        }

        public bool IsCurveSelected () {
            foreach (CurvePairs pair in m_Pairs) {
                if (!pair.Curve.IsCurveSelected ()) {
                    continue;
                }

                return true;
            }

            return false;
        }

        public void SetHandleUnionedState (bool isUnioned) {
            foreach (CurvePairs pair in m_Pairs) {
                if (!pair.Curve.IsSelected) {
                    continue;
                }

                pair.Curve.SetHandleUnionedState (isUnioned);
            }
        }

        public void SetSlope (GraphArgsCommon args, float slope) {
            foreach (CurvePairs pair in m_Pairs) {
                if (!pair.Curve.IsSelected) {
                    continue;
                }

                pair.Curve.SetSlope (args, slope);
            }
        }

        /// <summary>
        /// Copies references to every key of the first selected curve, not only its selected keys.
        /// When no curve is selected, the list is left as it was.
        /// </summary>
        public void Copy (List<GraphKey> keys) {
            if (FirstSelectedCurve != null) {
                keys.Clear ();

                foreach (GraphKey key in FirstSelectedCurve.Keys) {
                    keys.Add (key);
                }

                return;
            }
        }

        /// <summary>
        /// With no selected curve, every curve's keys are replaced. Otherwise only selected curves
        /// are replaced. All affected curves get the same key objects.
        /// </summary>
        public void Paste (List<GraphKey> keys) {
            if (FirstSelectedCurve == null) {
                foreach (CurvePairs pair in m_Pairs) {
                    pair.Curve.ClearKeys ();
                    pair.Curve.AddKeys (keys);
                }

                return;
            }

            foreach (CurvePairs pair in m_Pairs) {
                if (!pair.Curve.IsSelected) {
                    continue;
                }

                pair.Curve.ClearKeys ();
                pair.Curve.AddKeys (keys);
            }
        }

        public void Rebuild () {
            foreach (CurvePairs pair in m_Pairs) {
                pair.Curve.Rebuild ();
            }
        }

        public void SortKeys () {
            foreach (CurvePairs pair in m_Pairs) {
                pair.Curve.SortKeys ();
            }
        }

        public void RebuildRelation () {
            foreach (CurvePairs pair in m_Pairs) {
                pair.Curve.RebuildRelation ();
            }
        }

        /// <summary>
        /// Couples a converted curve with its source item, so edits can be written back to the item
        /// that produced the curve.
        /// </summary>
        private class CurvePairs {

            public CurvePairs (GraphCurve curve, IGraphItem item) {
                // Both parts must be present, because the manager's methods use Curve and Item
                // without checking them again.
                Ensure.Argument.NotNull (curve);
                Ensure.Argument.NotNull (item);

                m_Curve = curve;
                m_Item = item;
            }

            public GraphCurve Curve {
                get {
                    return m_Curve;
                }
            }

            public IGraphItem Item {
                get {
                    return m_Item;
                }
            }

            private readonly GraphCurve m_Curve;
            private readonly IGraphItem m_Item;
        }

        /// <summary>
        /// Order follows the items passed to Set or kept by RefreshCurrentCurve; FirstSelectedCurve
        /// relies on this order.
        /// </summary>
        private readonly List<CurvePairs> m_Pairs = new List<CurvePairs> ();
        private GraphOption m_Option;
    }
}
