/*
 * Walks an object graph depth first from a root, handing each non-enumerable class or struct
 * object to an IObjectVisitor. Through an out list, the visitor returns the child objects to walk
 * next, so it controls how far the walk goes. Enumerables are never handed to the visitor; only
 * their elements are walked. One ClassAccessorCollection is created per walk and shared by every
 * ClassObjectAccessor built during it.
 */
using System.Collections;
using System.Collections.Generic;

namespace BraraTia.ToolDevelopmentKit.ObjectBinarization
{
    internal class ObjectVisitAccepter
    {
        /// <summary>
        /// ObjectVisitAccepter クラスの新しいインスタンスを初期化します。
        /// </summary>
        public ObjectVisitAccepter()
        {
        }

        /// <summary>
        /// すべてのオブジェクトを走査
        /// </summary>
        public void AcceptObject(object rootObject, IObjectVisitor visitor)
        {
            // Only the root is checked for null here. Null children are skipped in VisitAllObject.
            Ensure.Argument.NotNull(rootObject);

            var classAccessors = new ClassAccessorCollection();

            VisitAllObject(rootObject, visitor, classAccessors);
        }

        /// <summary>
        /// すべてのオブジェクトを走査。ただしユニークな値のみ走査. パフォーマンスがかなり落ちるので使わないように
        /// </summary>
        public void AcceptObjectUnique(object rootObject, IObjectVisitor visitor)
        {
            // The wrapper skips objects it has already seen, comparing by reference, before
            // delegating to visitor.
            IObjectVisitor uniqueVisitor = new UniqueObjectVisitor(visitor);

            AcceptObject(rootObject, uniqueVisitor);
        }

        private void VisitAllObject(object targetObject, IObjectVisitor visitor, ClassAccessorCollection collection)
        {
            if (targetObject == null) return;

            // 走査対象のClassAccessorを取得
            var target = new ClassObjectAccessor(targetObject, collection);

            // Objects that TypeInfo reports as neither enumerable nor class or struct are not
            // visited, and nothing below them is walked.
            if (!target.TypeInfo.IsEnumerable)
            {
                // ClassObjectVisitorパターンの呼び出し
                if (target.TypeInfo.IsClass || target.TypeInfo.IsStruct)
                {
                    System.Collections.Generic.IList<object> nestedObjects;
                    var result = visitor.VisitObject(target, out nestedObjects);

                    // VisitAllObject keeps no record of visited objects itself, so a cyclic
                    // reference keeps recursing until the visitor stops listing it, which is what
                    // UniqueObjectVisitor does.
                    if (nestedObjects != null)
                    {
                        using (var effectedEnumerator = nestedObjects.GetEnumerator())
                        {
                            while (effectedEnumerator.MoveNext())
                            {
                                var childObject = effectedEnumerator.Current;

                                VisitAllObject(childObject, visitor, collection);
                            }
                        }
                    }
                }
            }
            else
            {
                var enumerator = ((IEnumerable)targetObject).GetEnumerator();

                try
                {
                    while (enumerator.MoveNext())
                    {
                        var childObject = enumerator.Current;

                        VisitAllObject(childObject, visitor, collection);
                    }
                }
                finally
                {
                    // The finally block disposes the enumerator if it is IDisposable, even when a
                    // visit throws. A using statement with a null reference does nothing.
                    var disposable = enumerator as System.IDisposable;

                    using (disposable)
                    {
                        // Ensured resource release
                    }
                }
            }
        }

        /// <summary>
        /// 一応作っていいるが。パフォーマンスがかなり落ちるので使わない
        /// </summary>
        private class UniqueObjectVisitor : IObjectVisitor
        {
            #region フィールド

            private List<object> _objects;
            private IObjectVisitor _visitor;

            #endregion

            public UniqueObjectVisitor(IObjectVisitor visitor)
            {
                _objects = new List<object>();
                _visitor = visitor;
            }

            public bool VisitObject(ClassObjectAccessor classObject, out System.Collections.Generic.IList<object> objectsToBeVisited)
            {
                Ensure.Argument.NotNull(classObject);

                // Exists compares with == on object, so matching is by reference. Each visit scans
                // every object seen so far, which makes the walk quadratic in the number of
                // objects.
                var result = _objects.Exists(x => x == classObject.Value);

                if (result)
                {
                    // A repeat returns false without calling the wrapped visitor and lists no
                    // children, so that subtree is not walked again.
                    objectsToBeVisited = null;
                    return false;
                }

                _objects.Add(classObject.Value);

                return _visitor.VisitObject(classObject, out objectsToBeVisited);
            }
        }
    }
}
