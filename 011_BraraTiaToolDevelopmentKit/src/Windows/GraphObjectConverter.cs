/*
 * Turns a graph object, and any child objects it holds, into a matching tree of graph items for
 * the graph view. ToGraphViewItems wraps the recursive ToGraphViewItem. For each object,
 * CreateGraphItem names a new item, and Convert attaches curves chosen by the primitive animation
 * type in the object's Info. ToGraphViewItem then recurses into IGraphTree children and pushes
 * display options downward. Vector, color and transform animations become one child item per float
 * component, while int and bool animations put their curve on the item itself. A missing component
 * curve is replaced by a new empty one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using BraraTia.ToolDevelopmentKit.Animation.Curve;
using BraraTia.ToolDevelopmentKit.Animation.Primitive;

namespace BraraTia.ToolDevelopmentKit.Windows
{
    /// <summary>
    /// <see cref="GraphObject"/>から<see cref="GraphItem"/>へ変換を行うクラス
    /// </summary>
    public static class GraphObjectConverter
    {
        #region パブリック メソッド

        /// <summary>
        /// グラフ表示エリアに表示するアイテムを構築します。
        /// </summary>
        /// <param name="graphObject">対象となるグラフオブジェクト</param>
        public static IList<IGraphItem> ToGraphViewItems(IGraphObject graphObject)
        {
            // The list always holds exactly one element, the root item; the rest of the hierarchy
            // hangs off its children.
            return new List<IGraphItem>() { ToGraphViewItem(graphObject) };
        }

        /// <summary>
        /// マテリアル名部分を抜き出します
        /// </summary>
        /// <param name="name">構築物の持つ名前</param>
        public static String GetMaterialName(String name)
        {
            // Joins the text between the first pair of double quotes with the name minus its first
            // dot-separated part. For example, a"b"c.d gives b plus "." plus d, which is b.d. A
            // name with no quote gives an empty first part, so the result starts with a dot. A
            // null name throws at Split.
            String materialName = String.Empty;
            String[] sep = new String[] { "\"" };
            String[] splitted = name.Split(sep, StringSplitOptions.None);
            List<String> resultList = new List<string>();

            // Only index 1 is kept, which is the text between the first and second quote. With no
            // quote, Split returns one element and nothing is added.
            for (int i = 0; i < splitted.Length; ++i)
            {
                if (i == 1)
                {
                    resultList.Add(splitted[i]);
                }
            }
            // The list holds at most one element, so the separator never appears here; an empty
            // list joins to an empty string.
            materialName = String.Join(".", resultList.ToArray());
            materialName += ".";
            materialName += GetAdjustedMaterialName(name);
            return materialName;
        }

        /// <summary>
        /// マテリアル名・アニメーション名部分を抜き出します
        /// </summary>
        /// <param name="name">構築物の持つ名前</param>
        public static String GetAdjustedMaterialName(String name)
        {
            // Drops everything up to and including the first dot. For example, A.B.C gives B.C,
            // and a name with no dot gives an empty string.
            String[] sep = new String[] { "." };
            String[] splitted = name.Split(sep, StringSplitOptions.None);
            List<String> resultList = new List<string>();

            for (int i = 0; i < splitted.Length; ++i)
            {
                if (i != 0)
                {
                    resultList.Add(splitted[i]);
                }
            }
            name = String.Join(".", resultList.ToArray());
            return name;
        }

        #endregion

        #region プライベート メソッド

        /// <summary>
        /// グラフ表示エリアに表示するアイテムを構築します。
        /// </summary>
        /// <param name="graphObject">対象となるグラフオブジェクト</param>
        private static IGraphItem ToGraphViewItem(IGraphObject graphObject)
        {
            // The item starts with the trimmed name but no curve; Convert fills it in.
            GraphItem item = CreateGraphItem(graphObject);

            // Runs before the tree children are added, so component items such as X, Y and Z come
            // first in item's children, followed by child objects.
            Convert(graphObject, item);

            var graphTree = graphObject as IGraphTree;
            if (graphTree != null)
            {
                // Recursion goes as deep as the object tree. The root item itself never receives
                // its Info option or the rotation scale; only children get them here.
                foreach (var obj in graphTree.Objects)
                {
                    var childItem = ToGraphViewItem(obj);
                    if (obj.Info != null)
                    {
                        // This overwrites every field of the child's option, including the
                        // DisplayScale that ConvertTransform set on rotation components.
                        childItem.Option.Set(obj.Info.Option);
                    }

                    // Checks the name after CreateGraphItem trimmed it. It runs after the Info
                    // option copy, so the rotation scale is not overwritten by that copy.
                    if (IsVisibilityPath(childItem.Name))
                    {
                        childItem.Option.DisplayScale.Set(GraphSettings.RotationScale);
                    }

                    // Copies the child's whole option onto each of its direct children, one level
                    // down. This replaces any option those items received in the recursive call.
                    foreach (IGraphItem grandChildItem in childItem.Children)
                    {
                        grandChildItem.Option.Set(childItem.Option);
                    }

                    item.Add(childItem);
                }
            }

            return item;
        }

        /// <summary>
        /// グラフを構築するボディの処理
        /// </summary>
        /// <param name="graphObject">グラフの内容</param>
        /// <param name="graph">構築するグラフ</param>
        private static void Convert(IGraphObject graphObject, IGraphItem graph)
        {
            // With no Info, the item keeps the null curve and null curve type from CreateGraphItem
            // and gets no component children.
            if (graphObject.Info == null)
            {
                return;
            }
            else if (graphObject.Info.PrimitiveAnimationType == typeof(IBoolAnimation))
            {
                ConvertBool(graphObject, graph);
            }
            else if (graphObject.Info.PrimitiveAnimationType == typeof(IIntAnimation))
            {
                ConvertInt(graphObject, graph);
            }
            else if (graphObject.Info.PrimitiveAnimationType == typeof(IFloatAnimation))
            {
                ConvertFloat(graphObject, graph);
            }
            else if (graphObject.Info.PrimitiveAnimationType == typeof(IVector2Animation))
            {
                ConvertVector2(graphObject, graph);
            }
            else if (graphObject.Info.PrimitiveAnimationType == typeof(IVector3Animation))
            {
                ConvertVector3(graphObject, graph);
            }
            else if (graphObject.Info.PrimitiveAnimationType == typeof(IRgbaColorAnimation))
            {
                ConvertRgba(graphObject, graph);
            }
            else if (graphObject.Info.PrimitiveAnimationType == typeof(ITransformAnimation))
            {
                ConvertTransform(graphObject, graph);
            }
        }

        #region Color
        /// <summary>
        /// Colorアニメーションの変換処理
        /// </summary>
        /// <param name="graphObject">グラフの内容</param>
        /// <param name="graph">構築するグラフ</param>
        private static void ConvertRgba(IGraphObject graphObject, IGraphItem graph)
        {
            IGraphInfo info = graphObject.Info;
            IAnimationCurve curveR = null;
            IAnimationCurve curveG = null;
            IAnimationCurve curveB = null;
            IAnimationCurve curveA = null;

            if (info != null)
            {
                // as yields null when the stored animation is not an RGBA animation; all four
                // curves then become new empty float curves below.
                IRgbaColorAnimation colorAnimation = info.PrimitiveAnimation as IRgbaColorAnimation;
                if (colorAnimation != null)
                {
                    curveR = colorAnimation.RCurve;
                    curveG = colorAnimation.GCurve;
                    curveB = colorAnimation.BCurve;
                    curveA = colorAnimation.ACurve;
                }
            }
            curveR = CreateOrGetFloatCurve(curveR);
            curveG = CreateOrGetFloatCurve(curveG);
            curveB = CreateOrGetFloatCurve(curveB);
            curveA = CreateOrGetFloatCurve(curveA);

            var type = typeof(IFloatCurve);
            // The last argument is the component index: R, G, B and A take 0 to 3 in that order,
            // which is also the order they are added.
            var childR = new GraphItem(curveR, "R", GraphItem.DefaultColor, type, graphObject, 0);    // 赤
            var childG = new GraphItem(curveG, "G", GraphItem.DefaultColor, type, graphObject, 1);  // 緑
            var childB = new GraphItem(curveB, "B", GraphItem.DefaultColor, type, graphObject, 2);   // 青
            var childA = new GraphItem(curveA, "A", GraphItem.DefaultColor, type, graphObject, 3);   // 透過

            graph.Add(childR);
            graph.Add(childG);
            graph.Add(childB);
            graph.Add(childA);
        }
        #endregion

        #region Transform
        /// <summary>
        /// Transformアニメーションの変換処理
        /// </summary>
        /// <param name="graphObject">グラフの内容</param>
        /// <param name="graph">構築するグラフ</param>
        private static void ConvertTransform(IGraphObject graphObject, IGraphItem graph)
        {
            IGraphInfo info = graphObject.Info;
            IAnimationCurve tCurveX = null;
            IAnimationCurve tCurveY = null;
            IAnimationCurve tCurveZ = null;
            IAnimationCurve sCurveX = null;
            IAnimationCurve sCurveY = null;
            IAnimationCurve sCurveZ = null;
            IAnimationCurve rCurveX = null;
            IAnimationCurve rCurveY = null;
            IAnimationCurve rCurveZ = null;

            if (info != null)
            {
                // Nine curves are read, three each from the Translate, Scale and Rotate parts.
                ITransformAnimation transformAnimation = info.PrimitiveAnimation as ITransformAnimation;
                if (transformAnimation != null)
                {
                    tCurveX = transformAnimation.Translate.XCurve;
                    tCurveY = transformAnimation.Translate.YCurve;
                    tCurveZ = transformAnimation.Translate.ZCurve;
                    sCurveX = transformAnimation.Scale.XCurve;
                    sCurveY = transformAnimation.Scale.YCurve;
                    sCurveZ = transformAnimation.Scale.ZCurve;
                    rCurveX = transformAnimation.Rotate.XCurve;
                    rCurveY = transformAnimation.Rotate.YCurve;
                    rCurveZ = transformAnimation.Rotate.ZCurve;
                }
            }

            tCurveX = CreateOrGetFloatCurve(tCurveX);
            tCurveY = CreateOrGetFloatCurve(tCurveY);
            tCurveZ = CreateOrGetFloatCurve(tCurveZ);
            sCurveX = CreateOrGetFloatCurve(sCurveX);
            sCurveY = CreateOrGetFloatCurve(sCurveY);
            sCurveZ = CreateOrGetFloatCurve(sCurveZ);
            rCurveX = CreateOrGetFloatCurve(rCurveX);
            rCurveY = CreateOrGetFloatCurve(rCurveY);
            rCurveZ = CreateOrGetFloatCurve(rCurveZ);

            // Post-increment gives Scale X, Y and Z indices 0 to 2, Rotate 3 to 5 and Translate 6
            // to 8. Children are added in this same order, not the order in which the curves were
            // read.
            int index = 0;
            var type = typeof(IFloatCurve);
            var childSx = new GraphItem(sCurveX, "ScaleX", GraphItem.DefaultColor, type, graphObject, index++);
            var childSy = new GraphItem(sCurveY, "ScaleY", GraphItem.DefaultColor, type, graphObject, index++);
            var childSz = new GraphItem(sCurveZ, "ScaleZ", GraphItem.DefaultColor, type, graphObject, index++);
            var childRx = new GraphItem(rCurveX, "RotateX", GraphItem.DefaultColor, type, graphObject, index++);
            var childRy = new GraphItem(rCurveY, "RotateY", GraphItem.DefaultColor, type, graphObject, index++);
            var childRz = new GraphItem(rCurveZ, "RotateZ", GraphItem.DefaultColor, type, graphObject, index++);
            var childTx = new GraphItem(tCurveX, "TranslateX", GraphItem.DefaultColor, type, graphObject, index++);
            var childTy = new GraphItem(tCurveY, "TranslateY", GraphItem.DefaultColor, type, graphObject, index++);
            var childTz = new GraphItem(tCurveZ, "TranslateZ", GraphItem.DefaultColor, type, graphObject, index++);

            // Only the rotation components get the rotation display scale; a parent
            // option set later by ToGraphViewItem replaces it.
            childRx.Option.DisplayScale.Set(GraphSettings.RotationScale);
            childRy.Option.DisplayScale.Set(GraphSettings.RotationScale);
            childRz.Option.DisplayScale.Set(GraphSettings.RotationScale);
            
            graph.Add(childSx);
            graph.Add(childSy);
            graph.Add(childSz);
            graph.Add(childRx);
            graph.Add(childRy);
            graph.Add(childRz);
            graph.Add(childTx);
            graph.Add(childTy);
            graph.Add(childTz);

        }
        #endregion

        #region Vector3
        /// <summary>
        /// Vector3アニメーションの変換処理
        /// </summary>
        /// <param name="graphObject">グラフの内容</param>
        /// <param name="graph">構築するグラフ</param>
        private static void ConvertVector3(IGraphObject graphObject, IGraphItem graph)
        {
            IGraphInfo info = graphObject.Info;
            IAnimationCurve curveX = null;
            IAnimationCurve curveY = null;
            IAnimationCurve curveZ = null;

            if (info != null)
            {
                // Same pattern as the color case: a mismatched or missing animation leaves all
                // three curves to be created empty.
                IVector3Animation vector3Animation = info.PrimitiveAnimation as IVector3Animation;
                if (vector3Animation != null)
                {
                    curveX = vector3Animation.XCurve;
                    curveY = vector3Animation.YCurve;
                    curveZ = vector3Animation.ZCurve;
                }
            }

            curveX = CreateOrGetFloatCurve(curveX);
            curveY = CreateOrGetFloatCurve(curveY);
            curveZ = CreateOrGetFloatCurve(curveZ);

            // Each component child is typed as a float curve and indexed X=0, Y=1, Z=2.
            var type = typeof(IFloatCurve);
            var childX = new GraphItem(curveX, "X", GraphItem.DefaultColor, type, graphObject, 0);
            var childY = new GraphItem(curveY, "Y", GraphItem.DefaultColor, type, graphObject, 1);
            var childZ = new GraphItem(curveZ, "Z", GraphItem.DefaultColor, type, graphObject, 2);

            graph.Add(childX);
            graph.Add(childY);
            graph.Add(childZ);
        }
        #endregion

        #region Vector2
        /// <summary>
        /// Vector2アニメーションの変換処理
        /// </summary>
        /// <param name="graphObject">グラフの内容</param>
        /// <param name="graph">構築するグラフ</param>
        private static void ConvertVector2(IGraphObject graphObject, IGraphItem graph)
        {
            IGraphInfo info = graphObject.Info;
            IAnimationCurve curveX = null;
            IAnimationCurve curveY = null;

            if (info != null)
            {
                IVector2Animation vector2Animation = info.PrimitiveAnimation as IVector2Animation;
                if (vector2Animation != null)
                {
                    curveX = vector2Animation.XCurve;
                    curveY = vector2Animation.YCurve;
                }
            }

            // When the animation is not a Vector2 animation, both components get new empty float
            // curves.
            curveX = CreateOrGetFloatCurve(curveX);
            curveY = CreateOrGetFloatCurve(curveY);

            var type = typeof(IFloatCurve);
            var childX = new GraphItem(curveX, "X", GraphItem.DefaultColor, type, graphObject, 0);
            var childY = new GraphItem(curveY, "Y", GraphItem.DefaultColor, type, graphObject, 1);

            graph.Add(childX);
            graph.Add(childY);
        }
        #endregion

        #region Float
        /// <summary>
        /// Floatアニメーションの変換処理
        /// </summary>
        /// <param name="graphObject">グラフの内容</param>
        /// <param name="graph">構築するグラフ</param>
        private static void ConvertFloat(IGraphObject graphObject, IGraphItem graph)
        {
            IGraphInfo info = graphObject.Info;
            IAnimationCurve curve = null;
            if (info != null)
            {
                IFloatAnimation floatAnimation = info.PrimitiveAnimation as IFloatAnimation;
                if (floatAnimation != null)
                {
                    curve = floatAnimation.Curve;
                }
            }

            // The single float component becomes one child item named Curve with index 0.
            curve = CreateOrGetFloatCurve(curve);

            var type = typeof(IFloatCurve);
            var child = new GraphItem(curve, "Curve", GraphItem.DefaultColor, type, graphObject, 0);

            graph.Add(child);
        }
        #endregion

        #region Int
        /// <summary>
        /// Intアニメーションの変換処理
        /// </summary>
        /// <param name="graphObject">グラフの内容</param>
        /// <param name="graph">構築するグラフ</param>
        private static void ConvertInt(IGraphObject graphObject, IGraphItem graph)
        {
            IGraphInfo info = graphObject.Info;
            IAnimationCurve curve = null;
            if (info != null)
            {
                IIntAnimation intAnimation = info.PrimitiveAnimation as IIntAnimation;
                if (intAnimation != null)
                {
                    curve = intAnimation.Curve;
                }
            }

            // A missing int curve is replaced with a float curve, because CreateOrGetFloatCurve is
            // used here too.
            curve = CreateOrGetFloatCurve(curve);

            // Unlike the other branches, this one adds no child. The curve goes on the item
            // itself, and the recorded type is the int animation interface, not a curve interface.
            var type = typeof(IIntAnimation);
            graph.AnimationCurve = curve;
            graph.AnimationCurveType = type;
            graph.Color = GraphItem.DefaultColor;
        }
        #endregion

        #region Bool
        /// <summary>
        /// Boolアニメーションの変換処理
        /// </summary>
        /// <param name="graphObject">グラフの内容</param>
        /// <param name="graph">構築するグラフ</param>
        private static void ConvertBool(IGraphObject graphObject, IGraphItem graph)
        {
            IGraphInfo info = graphObject.Info;
            IAnimationCurve curve = null;
            if (info != null)
            {
                IBoolAnimation boolAnimation = info.PrimitiveAnimation as IBoolAnimation;
                if (boolAnimation != null)
                {
                    curve = boolAnimation.Curve;
                }
            }
            // No child is added here either; the bool curve and the bool curve type are set on the
            // item itself.
            curve = CreateOrGetBoolCurve(curve);

            var type = typeof(IBoolCurve);
            graph.AnimationCurve = curve;
            graph.AnimationCurveType = type;
            graph.Color = GraphItem.DefaultColor;
        }
        #endregion

        /// <summary>
        /// FloatCurveの生成。インスタンスが存在していたら使いまわす
        /// </summary>
        private static IAnimationCurve CreateOrGetFloatCurve(IAnimationCurve curve)
        {
            // An existing curve is returned as the same reference, so edits made through the graph
            // item reach the animation's own curve. A newly created curve is not stored back into
            // the animation by this method.
            if (curve == null)
            {
                curve = new SegmentsFloatCurve();
            }
            return curve;
        }

        /// <summary>
        /// BoolCurveの生成。インスタンスが存在していたら使いまわす
        /// </summary>
        private static IAnimationCurve CreateOrGetBoolCurve(IAnimationCurve curve)
        {
            if (curve == null)
            {
                // Same rule as CreateOrGetFloatCurve, but an empty BoolCurve is created instead.
                curve = new BoolCurve();
            }
            return curve;
        }

        /// <summary>
        /// グラフアイテムの生成
        /// </summary>
        private static GraphItem CreateGraphItem(IGraphObject graphObject)
        {
            String name = graphObject.Name;
            // The item starts with no curve, no curve type and index 0; Convert may fill in the
            // curve and type later.
            GraphItem graph = new GraphItem(null, name, GraphItem.DefaultColor, null, graphObject, 0);
            if (name != null)
            { 
                String[] splitted = name.Split('.');

                // マテリアル情報に付与されているマテリアル名を除去
                if( splitted.Length > 2)
                { 
                    if (IsMaterialPath(name))
                    {
                        graph.Name = GetAdjustedMaterialName(name); // 先頭の要素を除いてアニメーション名だけにする
                    }
                }
            }
            return graph;
        }

        /// <summary>
        /// 名前に回転系の要素を含むか判定
        /// </summary>
        /// <param name="name">判定対象</param>
        /// <returns></returns>
        private static bool IsVisibilityPath(String name)
        {
            // These are case-sensitive substring tests anywhere in the name. For example, RotateX
            // and CameraFovy return true, and TranslateX returns false.
            if (String.IsNullOrEmpty(name))
            {
                return false;
            }
            else if(name.Contains("Rotate"))
            {
                return true;
            }
            else if (name.Contains("Rotation"))
            {
                return true;
            }
            else if (name.Contains("Fovy"))
            {
                return true;
            }
            else if (name.Contains("Twist"))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// 名前に"Materials["を含んでいるか＝マテリアル情報か
        /// </summary>
        /// <param name="name">判定対象</param>
        /// <returns></returns>
        private static bool IsMaterialPath(String name)
        {
            // Materials[ is exactly 10 characters long. The length guard keeps Substring from
            // throwing on shorter names, and the comparison is case-sensitive.
            if(name == null || name.Length < 10)
            {
                return false;
            }
            String materials = name.Substring(0, 10);
            return ((materials == "Materials[") ? true : false);
        }

        #endregion
    }
}
