/*
 * Converts animation curves into graph curves for display, and graph curves back into animation
 * curves. Float and int segment curves are flattened into one key list, and bool curves are copied
 * key by key. On the way back, ToAnimCurve splits the key list into runs of keys of one runtime
 * type with SeparateSegmentsKey, then builds one segment per run from the type of its first key.
 * ToGraphCurve(IGraphItem) picks a converter from the item's curve type and falls back to an empty
 * curve of the matching kind. Each graph curve built here gets Rebuild once all its keys are in
 * place.
 */
namespace BraraTia.ToolDevelopmentKit.Windows
{
    using System;
    using System.Collections.Generic;
    using BraraTia.ToolDevelopmentKit.Animation.Curve;
    using BraraTia.ToolDevelopmentKit.Animation.Primitive;

    /// <summary>
    ///  グラフ上のカーブ表現とアニメーションのカーブ表現の相互変換を提供します。
    /// </summary>
    internal static class GraphConverterCurve
    {
        /// <summary>
        ///  アニメーションのフロートカーブをグラフ表現のカーブに変換します。
        /// </summary>
        /// <param name="source">変換元カーブ情報</param>
        /// <param name="option">オプション情報</param>
        /// <returns>グラフ表現に変換されたカーブ情報</returns>
        /// <exception cref="ArgumentNullException">引数が不正です。</exception>
        public static GraphCurve ToGraphCurve(ISegmentsFloatCurve source, GraphOption option)
        {
            // Both are checked before any work, because the same option is handed to ToGraphKey
            // for every key.
            Ensure.Argument.NotNull(option);
            Ensure.Argument.NotNull(option.DisplayScale);

            // セグメントが無い場合は表示に必要なキーを取得する方法がないのでnull。
            if (!HasSegments(source))
            {
                // A null source, or a null Segments list, gives null rather than an empty curve.
                // The IGraphItem overload replaces that null with an empty curve.
                return null;
            }

            var curve = new GraphCurve();

            // These stay null until a segment with keys has been read. A nullable compared with a
            // float is false while null, so the very first key can never be merged.
            float? prevKeyFrame = null;
            float? prevValue = null;
            var segmentIndex = 0;
            while (segmentIndex < source.Segments.Count)
            {
                var segments = source.Segments[segmentIndex].Keys;
                // Limits the merge test to the first key of each segment. Later keys in a segment
                // are always appended.
                var isFirstKey = true;
                foreach (var key in segments)
                {
                    var graphKey = GraphConverterKey.ToGraphKey(key, option);

                    // セグメント先頭のキーが前のセグメントの終端キーと重なる場合は置き換える。
                    if (isFirstKey && prevKeyFrame == key.Frame && prevValue == key.Value)
                    {
                        // A last key always exists here, because the previous values are only set
                        // after a segment whose keys were all added or merged into the list.
                        var prevKey = curve.Keys[curve.Keys.Count - 1];
                        // A Hermite key at the join keeps the in-slope of the key it replaces, which
                        // ends the previous segment; its own out-slope starts the next segment.
                        if (prevKey is GraphKeyHermite)
                        {
                            graphKey.InSlope = prevKey.InSlope;
                        }

                        // Replacing the key in place keeps the key count, so the keys stay in
                        // frame order.
                        curve.Keys[curve.Keys.Count - 1] = graphKey;
                    }
                    else
                    {
                        curve.Keys.Add(graphKey);
                    }

                    isFirstKey = false;
                }

                // An empty segment leaves the previous values as they were. The next segment's
                // first key can then merge with the last key of an earlier, non-empty segment.
                if (segments.Count > 0)
                {
                    var lastKey = segments[segments.Count - 1];
                    prevKeyFrame = lastKey.Frame;
                    prevValue = lastKey.Value;
                }

                ++segmentIndex;
            }

            curve.Rebuild();
            return curve;
        }


        /// <summary>
        ///  アニメーションの整数型カーブをグラフ表現のカーブに変換します。
        /// </summary>
        /// <param name="source">変換元カーブ情報</param>
        /// <param name="option">オプション情報</param>
        /// <returns>グラフ表現に変換されたカーブ情報</returns>
        /// <exception cref="ArgumentNullException">引数が不正です。</exception>
        public static GraphCurve ToGraphCurveInt(ISegmentsFloatCurve source, GraphOption option)
        {
            Ensure.Argument.NotNull(option);
            Ensure.Argument.NotNull(option.DisplayScale);

            // セグメントが無い場合は表示に必要なキーを取得する方法がないのでnull。
            if (!HasSegments(source))
            {
                return null;
            }

            // Same merge loop as the float overload, differing only in the curve class built. The
            // two loops stay consistent only if they are edited together.
            var curve = new GraphCurveInt();

            float? prevKeyFrame = null;
            float? prevValue = null;
            var segmentIndex = 0;
            while (segmentIndex < source.Segments.Count)
            {
                var segments = source.Segments[segmentIndex].Keys;
                var isFirstKey = true;
                foreach (var key in segments)
                {
                    var graphKey = GraphConverterKey.ToGraphKey(key, option);

                    // セグメント先頭のキーが前のセグメントの終端キーと重なる場合は置き換える。
                    if (isFirstKey && prevKeyFrame == key.Frame && prevValue == key.Value)
                    {
                        var prevKey = curve.Keys[curve.Keys.Count - 1];
                        if (prevKey is GraphKeyHermite)
                        {
                            graphKey.InSlope = prevKey.InSlope;
                        }

                        curve.Keys[curve.Keys.Count - 1] = graphKey;
                    }
                    else
                    {
                        curve.Keys.Add(graphKey);
                    }

                    isFirstKey = false;
                }

                if (segments.Count > 0)
                {
                    var lastKey = segments[segments.Count - 1];
                    prevKeyFrame = lastKey.Frame;
                    prevValue = lastKey.Value;
                }

                ++segmentIndex;
            }

            curve.Rebuild();
            return curve;
        }


        /// <summary>
        ///  アニメーションのブールカーブをグラフ表現のカーブに変換します。
        /// </summary>
        /// <param name="source">変換元カーブ情報</param>
        /// <returns>グラフ表現に変換されたカーブ情報</returns>
        public static GraphCurve ToGraphCurve(IBoolCurve source)
        {
            // No null check and no merging. The explicit cast throws InvalidCastException if
            // ToGraphKey returns anything other than a GraphKeyBool.
            var curve = new GraphCurveBool();

            foreach (var key in source.Keys)
            {
                var graphKey = (GraphKeyBool)GraphConverterKey.ToGraphKey(key); 
                curve.Keys.Add(graphKey);
            }

            curve.Rebuild();
            return curve;
        }


        /// <summary>
        ///  グラフ表現のカーブをアニメーションのフロートカーブに変換します。
        /// </summary>
        /// <param name="source">変換元カーブ情報</param>
        /// <returns>アニメーションのカーブ情報</returns>
        /// <exception cref="ArgumentNullException">引数が不正です。</exception>
        public static ISegmentsFloatCurve ToAnimCurve(GraphCurve source)
        {
            // The option and its DisplayScale are checked here, because ToAnimSegments converts
            // every key with source.Option.
            Ensure.Argument.NotNull(source);
            Ensure.Argument.NotNull(source.Option);
            Ensure.Argument.NotNull(source.Option.DisplayScale);

            var curve = new SegmentsFloatCurve();

            // Segments come back in the order their keys appear in the graph's key list, so the
            // animation curve keeps that order.
            var segments = ToAnimSegments(source);
            foreach (var segment in segments)
            {
                curve.Segments.Add(segment);
            }

            return curve;
        }


        /// <summary>
        ///  グラフ表現のカーブをアニメーションのブールカーブに変換します。
        /// </summary>
        /// <param name="source">変換元カーブ情報</param>
        /// <returns>アニメーションのカーブ情報</returns>
        public static IBoolCurve ToAnimBoolCurve(GraphCurve source)
        {
            // Keys map one to one, with no segment split and no option, unlike the float path.
            var curve = new BoolCurve();

            foreach (var key in source.Keys)
            {
                var animKey = GraphConverterKey.ToAnimBoolKey(key);
                curve.Keys.Add(animKey);
            }

            return curve;
        }


        /// <summary>
        /// グラフ表現に変換します。
        /// </summary>
        /// <param name="source">変換元データ</param>
        /// <returns>変換グラフ</returns>
        public static GraphCurve ToGraphCurve(IGraphItem source)
        {
            GraphCurve curve = null;
            // A new GraphOption is filled from the item's options with Set. The same object is
            // passed to the converters and finally set on the resulting curve.
            var option = new GraphOption();
            option.Set(source.Option);

            // This test must come before the ISegmentsFloatCurve test, because an int animation's
            // curve is also read as ISegmentsFloatCurve. If the curve is not that type, the
            // as-cast yields null, ToGraphCurveInt returns null, and the fallback below applies.
            if (source.AnimationCurveType == typeof(IIntAnimation))
            {
                var animation = source.AnimationCurve as ISegmentsFloatCurve;
                curve = ToGraphCurveInt(animation, option);
            }
            else if (source.AnimationCurve is ISegmentsFloatCurve)
            {
                var animation = source.AnimationCurve as ISegmentsFloatCurve;
                curve = ToGraphCurve(animation, option);
            }
            else if (source.AnimationCurve is IBoolCurve)
            {
                var animation = source.AnimationCurve as IBoolCurve;
                curve = ToGraphCurve(animation);
            }

            // The fallback keys on the declared AnimationCurveType, whereas the float conversion
            // above tests the runtime curve object. Only these three declared types receive an
            // empty fallback curve.
            if (curve == null)
            {
                // 変換できなかった場合はカーブの型に応じた空のカーブ。
                if (source.AnimationCurveType == typeof(IFloatCurve))
                {
                    curve = new GraphCurve();
                }
                else if (source.AnimationCurveType == typeof(IIntAnimation))
                {
                    curve = new GraphCurveInt();
                }
                else if (source.AnimationCurveType == typeof(IBoolCurve))
                {
                    curve = new GraphCurveBool();
                }
            }

            // The option is applied to every outcome, including fallback curves and bool curves,
            // which were built without an option.
            curve.Option.Set(option);
            return curve;
        }

        /// <summary>
        /// 重複しているキーを取り除いたカーブを新しく生成して取得します。
        /// </summary>
        /// <param name="source">変換元グラフ</param>
        /// <returns>変換グラフ</returns>
        public static GraphCurve RemoveOverlappedKeys(GraphCurve source)
        {
            // The work is done on a new GraphCurve built from source, and that new curve is the
            // one returned.
            var returnCurve = new GraphCurve(source);
            var historyKeys = new List<GraphKey>();

            // Each key is compared only with its right-hand neighbour, so the keys are assumed to
            // be in frame order.
            for (int i = 0; i < returnCurve.Keys.Count; i++)
            {
                GraphKey left = returnCurve.Keys[i];

                if (i >= returnCurve.Keys.Count - 1)
                {
                    break;
                }

                GraphKey right = returnCurve.Keys[i + 1];

                // Keys at nearly the same X but with different Y are both kept, which forms a
                // jump.
                if (!FloatUtility.NearlyEqual(left.X, right.X))
                {
                    continue;
                }

                // When two neighbours match in both X and Y, the left key is dropped and the right
                // key inherits its InSlope. For example, three coincident keys k1, k2, k3: k2
                // takes k1's in-slope, then k3 takes k2's, which is now k1's. Only k3 remains,
                // with k1's in-slope and its own out-slope.
                if (FloatUtility.NearlyEqual(left.Y, right.Y))
                {
                    historyKeys.Add(left);
                    right.InSlope = left.InSlope;
                }
            }

            // Removal waits until the scan has finished, so the indices used in the loop stay
            // valid while it runs.
            foreach (var key in historyKeys)
            {
                returnCurve.Keys.Remove(key);
            }

            returnCurve.Rebuild();
            return returnCurve;
        }

        /// <summary>
        ///  グラフ表現のカーブをアニメーションのセグメント集合に変換します。
        /// </summary>
        /// <param name="source">変換元カーブ情報</param>
        /// <returns>アニメーションのセグメント集合</returns>
        /// <exception cref="ArgumentNullException">引数が不正です。</exception>
        private static List<IFloatSegment> ToAnimSegments(GraphCurve source)
        {
            Ensure.Argument.NotNull(source);
            Ensure.Argument.NotNull(source.Option);

            var floatSegments = new List<IFloatSegment>();

            // セグメントごとに分割。
            var segments = SeparateSegmentsKey(source);

            // One option object is shared by every segment's key conversion.
            var localOption = source.Option;

            foreach (var segment in segments)
            {
                var value = ToAnimSegment(segment, localOption);
                floatSegments.Add(value);
            }

            return floatSegments;
        }

        /// <summary>
        ///  グラフ表現のキーフレーム集合をアニメーションのキーフレーム集合に変換します。
        /// </summary>
        /// <param name="source">変換元データ</param>
        /// <param name="option">スケール</param>
        /// <returns>変換されたキーフレーム集合。型が不明な場合はnull。</returns>
        /// <exception cref="ArgumentNullException">引数が不正です。</exception>
        private static IFloatSegment ToAnimSegment(List<GraphKey> source, GraphOption option)
        {
            Ensure.Argument.NotNull(option);

            IFloatSegment curve = null;

            // The first key decides the segment class. Every run from SeparateSegmentsKey holds at
            // least one key of a single type, so source[0] exists and stands for the whole run.
            if (source[0] is GraphKeyStep)
            {
                curve = new StepFloatSegment();
            }
            else if (source[0] is GraphKeyLinear)
            {
                curve = new LinearFloatSegment();
            }
            else if (source[0] is GraphKeyHermite)
            {
                curve = new HermiteFloatSegment();
            }
            else if (source[0] is GraphKeyInt)
            {
                // Int keys are stored as a step segment.
                curve = new StepFloatSegment();
            }

            // For any other first key type, such as GraphKeyBool, curve stays null. ToAnimSegments
            // then adds that null as it is.
            if (curve != null)
            {
                // 収めようとする型が決定したので収めていく。
                foreach (var key in source)
                {
                    var animKey = GraphConverterKey.ToAnimKey(key, option);
                    curve.Keys.Add(animKey);
                }
            }

            return curve;
        }

        /// <summary>
        ///  キーフレーム集合をキーの型ごとのセグメントに分割します。
        /// </summary>
        /// <param name="curve">分割対象のキーフレーム集合</param>
        /// <returns>分割後のキーフレーム集合の集合</returns>
        private static List<List<GraphKey>> SeparateSegmentsKey(GraphCurve curve)
        {
            // Runs are split on each change of exact runtime type (GetType), so subclasses count
            // as distinct types. An empty key list gives no runs.
            var result = new List<List<GraphKey>>();

            GraphKey beforeKey = null;
            GraphKey metaKey = null;

            Type beforeValueType = null;
            Type currentValueType = null;

            var i = 0;
            while (i < curve.Keys.Count)
            {
                metaKey = curve.Keys[i];
                currentValueType = metaKey.GetType();

                if (i == 0)
                {
                    result.Add(new List<GraphKey>());
                    result[0].Add(metaKey);
                }
                else if (beforeValueType == currentValueType)
                {
                    result[result.Count - 1].Add(metaKey);
                }
                else
                {
                    // 追加しようとしている型と以前追加された型が異なる場合、新しいセグメントを作る。
                    result.Add(new List<GraphKey>());

                    // Example: Linear@0, Linear@10, Hermite@20, Hermite@30 gives [L0, L10, L20']
                    // and [H20, H30]. Here L20' is a Linear copy of H20, so the linear run ends
                    // where the Hermite run starts. If a Linear key already sits at frame 20,
                    // nothing is added. This mirrors the shared join key that ToGraphCurve merges.
                    if (!IsSameFrame(metaKey, beforeKey))
                    {
                        // 同フレームに中間キーが無い場合は、前のセグメントの終端に以前の型でキーを補う。
                        var shavedKey = ShaveOffKey(beforeValueType, metaKey);
                        result[result.Count - 2].Add(shavedKey);
                    }

                    result[result.Count - 1].Add(metaKey);
                }

                beforeKey = metaKey;
                beforeValueType = currentValueType;
                ++i;
            }

            return result;
        }

        /// <summary>
        ///  対象のキーが一致するフレームに打たれているか。
        /// </summary>
        /// <param name="left">左のキー</param>
        /// <param name="right">右のキー</param>
        /// <returns>一致しているか否か。</returns>
        private static bool IsSameFrame(GraphKey left, GraphKey right)
        {
            // Uses a tolerance, unlike the exact frame comparison used when merging in
            // ToGraphCurve.
            return FloatUtility.NearlyEqual(left.X, right.X);
        }

        /// <summary>
        ///  型からキーを生成し、値を写す。
        /// </summary>
        /// <param name="type">型</param>
        /// <param name="burry">オブジェクト</param>
        /// <returns>生成されたオブジェクト。型が不明な場合はnull。</returns>
        private static GraphKey ShaveOffKey(Type type, GraphKey burry)
        {
            // Matches the exact type and fills a new key of that type from burry with Set. Types
            // other than the five listed here give null.
            if (type == typeof(GraphKeyHermite))
            {
                var hermiteKey = new GraphKeyHermite();
                hermiteKey.Set(burry);
                return hermiteKey;
            }
            else if (type == typeof(GraphKeyInt))
            {
                GraphKeyInt intKey = new GraphKeyInt();
                intKey.Set(burry);
                return intKey;
            }
            else if (type == typeof(GraphKeyLinear))
            {
                var linearKey = new GraphKeyLinear();
                linearKey.Set(burry);
                return linearKey;
            }
            else if (type == typeof(GraphKeyBool))
            {
                GraphKeyBool boolKey = new GraphKeyBool();
                boolKey.Set(burry);
                return boolKey;
            }
            else if (type == typeof(GraphKeyStep))
            {
                GraphKeyStep stepKey = new GraphKeyStep();
                stepKey.Set(burry);
                return stepKey;
            }

            return null;
        }

        /// <summary>
        /// カーブとそのセグメント集合が存在する場合はtrue
        /// </summary>
        /// <param name="curve">検査対象</param>
        /// <returns>カーブとセグメント集合が存在するか否か</returns>
        private static bool HasSegments(ISegmentsFloatCurve curve)
        {
            // An empty but non-null Segments list still counts as present, so the converters
            // return an empty curve instead of null.
            if (curve == null)
            {
                return false;
            }

            if (curve.Segments == null)
            {
                return false;
            }

            return true;
        }
    }
}
