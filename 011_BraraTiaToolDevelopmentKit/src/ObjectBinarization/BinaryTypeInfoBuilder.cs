/*
 * Arranges registered types into a forest by inheritance and gives each one a 32-bit value made of
 * bits. Add puts each new type under the nearest registered type it inherits from, or at the level
 * where it belongs, and moves any registered types that inherit from it underneath it. The
 * dictionary keeps one item per Type, so adding a type again does nothing. MakeTypeInfoValue then
 * gives each list of siblings its own bits, and ORs the parent's value into each child, so an
 * item's value holds the bits of all its ancestors. Call MakeTypeInfoValue only after every Add.
 */
using System;
using System.Collections.Generic;

namespace BraraTia.ToolDevelopmentKit.ObjectBinarization
{
    /// <summary>
    ///  バイナリから型クラスへのキャストで用いる値を生成するクラスです。
    /// </summary>
    public class BinaryTypeInfoBuilder
    {
        /// <summary>
        /// Forest roots: types that inherit from no other registered type; each root's Children
        /// list holds its subclasses.
        /// </summary>
        private readonly TypeInfoItemList _topItemList = new TypeInfoItemList();
        /// <summary>
        /// Lookup from Type to its item, used by GetItem and to skip duplicate Add calls.
        /// </summary>
        private readonly Dictionary<Type, TypeInfoItem> _typeInfoMap =
            new Dictionary<Type, TypeInfoItem>();

        /// <summary>
        /// コンストラクタです。
        /// </summary>
       public BinaryTypeInfoBuilder()
        {
            _topItemList.Parent = null;
        }

        /// <summary>
        /// Walks each root's tree level by level. The queue is empty when one root is done, so the
        /// Clear does nothing. The walk is lazy, so changing the tree while enumerating will make
        /// List throw.
        /// </summary>
        public IEnumerable<TypeInfoItem> BreadthFirstAllItems
        {
            get
            {
                var items = new Queue<TypeInfoItem>();

                foreach (var topItem in _topItemList)
                {
                    items.Enqueue(topItem);

                    while (0 < items.Count)
                    {
                        var item = items.Dequeue();

                        yield return item;

                        foreach (var child in item.Children)
                        {
                            items.Enqueue(child);
                        }
                    }

                    items.Clear();
                }
            }
        }

        /// <summary>
        /// When an item is first reached, all of its direct children are yielded in list order. The
        /// walk then goes down into the first child before the later ones. For example, R with
        /// children A and B, and A with children A1 and A2, gives R, A, B, A1, A2.
        /// </summary>
        public IEnumerable<TypeInfoItem> DepthFirstAllItems
        {
            get
            {
                var retrievals = new Stack<TypeInfoItem>();

                foreach (var topItem in _topItemList)
                {
                    yield return topItem;

                    var children = new Stack<TypeInfoItem>();

                    foreach (var child in topItem.Children)
                    {
                        yield return child;

                        children.Push(child);
                    }

                    // Reading a Stack gives its items newest first, so pushing them again puts the
                    // first child on top of retrievals.
                    foreach (var child in children)
                    {
                        retrievals.Push(child);
                    }

                    children.Clear();

                    while (0 < retrievals.Count)
                    {
                        var item = retrievals.Pop();

                        foreach (var retrieval in item.Children)
                        {
                            yield return retrieval;

                            children.Push(retrieval);
                        }

                        foreach (var retrieval in children)
                        {
                            retrievals.Push(retrieval);
                        }

                        children.Clear();
                    }
                }
            }
        }

        /// <summary>
        /// Returns null for a type that was never passed to Add.
        /// </summary>
        public TypeInfoItem GetItem(Type type)
        {
            if (!_typeInfoMap.ContainsKey(type))
            {
                return null;
            }

            return _typeInfoMap[type];
        }

        /// <summary>
        /// A type that is already registered is ignored, so its place in the tree never changes.
        /// </summary>
        public void Add(Type typeinfo)
        {
            if (_typeInfoMap.ContainsKey(typeinfo))
            {
                return;
            }

            var typeInfoItem = new TypeInfoItem(new ClassAccessor(typeinfo));

            _typeInfoMap.Add(typeinfo, typeInfoItem);

            _topItemList.AddRecursively(typeInfoItem);
        }

        /// <summary>
        /// Roots keep value 0. Their direct children get single high bits starting at bit 31 and
        /// going down. Deeper levels use low bits starting at bit 0.
        /// </summary>
        public void MakeTypeInfoValue()
        {
            foreach (var item in _topItemList)
            {
                item.TypeInfoValue = 0;

                item.Children.MakeTypeInfoValueUpperBit();
            }
        }

        /// <summary>
        /// 指定したパックシーンのカテゴリのクラス情報を列挙します。
        /// </summary>
        public IEnumerable<TypeInfoItem> EnumerateCategoryItems(BinaryInheritAttribute.Category category)
        {
            // Items come in DepthFirstAllItems order, and the BinaryInheritAttribute is read on
            // every registered type.
            foreach (var item in DepthFirstAllItems)
            {
                if (item.ClassAccessor.GetAttribute<BinaryInheritAttribute>().BinaryCategory == category)
                {
                    yield return item;
                }
            }
        }

        /// <summary>
        /// A node in the tree. Its Children list has this item as Parent, so moving the item to
        /// another list needs no link update.
        /// </summary>
        public class TypeInfoItem
        {
            private readonly ClassAccessor _classAccessor;
            private readonly TypeInfoItemList _childList = new TypeInfoItemList();
            private uint _info; // ビットパターンが設定される

            public TypeInfoItem(ClassAccessor classAccessor)
            {
                _classAccessor = classAccessor;
                _info = 0;
                Children.Parent = this;
            }

            public uint TypeInfoValue
            {
                get { return _info; }
                set { _info = value; }
            }

            public ClassAccessor ClassAccessor
            {
                get { return _classAccessor; }
            }

            public TypeInfoItemList Children
            {
                get { return _childList; }
            }
        }

        /// <summary>
        /// Sibling list. Parent is the owning item; for the root list it is null and never read.
        /// </summary>
        public class TypeInfoItemList : List<TypeInfoItem>
        {
            private TypeInfoItem _parent;

            public TypeInfoItemList()
            {
            }

            /// <summary>
            /// 所属するクラス情報を取得または設定します。
            /// </summary>
            public TypeInfoItem Parent
            {
                get { return _parent; }
                set { _parent = value; }
            }


            /// <summary>
            /// 再帰的にクラス情報を追加していきます。
            /// </summary>
            /// <param name="newTypeInfo">追加するクラス情報。</param>
            public void AddRecursively(TypeInfoItem newTypeInfo)
            {
                var takeovers = new List<TypeInfoItem>();

                foreach (var item in this)
                {
                    // Goes down into the first sibling that the new type inherits from, and
                    // returns at once. Siblings already marked as takeovers stay where they are.
                    if (newTypeInfo.ClassAccessor.IsInheritFrom(item.ClassAccessor))
                    {
                        item.Children.AddRecursively(newTypeInfo);

                        return;
                    }

                    // Siblings that inherit from the new type will be moved under it. For example,
                    // if Derived is registered first and Base second, Base takes Derived as a
                    // child.
                    if (item.ClassAccessor.IsInheritFrom(newTypeInfo.ClassAccessor))
                    {
                        takeovers.Add(item);
                    }
                }

                Add(newTypeInfo);

                foreach (var takeover in takeovers)
                {
                    Remove(takeover);

                    newTypeInfo.Children.Add(takeover);
                }
            }

            /// <summary>
            /// クラス属性を生成します。
            /// </summary>
            public void MakeTypeInfoValue(int baseShift, int maxBitSize)
            {
                // All siblings get consecutive bits from baseShift up. Their children then start
                // at the shift after the last sibling, so children of different siblings reuse the
                // same bit positions and differ only by their parent's bits.
                var shift = baseShift;

                // 兄弟要素を設定する順番によって、クラス属性が変わる可能性がある。
                Sort(Compare);

                foreach (var item in this)
                {
                    // Example: a parent with value 0x80000000 and baseShift 0 gives its children
                    // 0x80000001 and 0x80000002.
                    item.TypeInfoValue = (uint)(1 << shift) | Parent.TypeInfoValue;

                    shift++;

                    // The check runs after the increment, so it tests the next free bit against
                    // maxBitSize.
                    Ensure.Operation.True(shift < maxBitSize);
                }

                foreach (var item in this)
                {
                    item.Children.MakeTypeInfoValue(shift, maxBitSize);
                }
            }

            /// <summary>
            /// クラス情報を生成します。
            /// </summary>
            public void MakeTypeInfoValueUpperBit()
            {
                // Bits go downward from 31. Under a root, children A and B get 0x80000000 and
                // 0x40000000, and shift ends at 30.
                var shift = 32; // ビットは逆順で設定する。

                // 兄弟要素を設定する順番によって、クラス属性が変わる可能性がある。
                Sort(Compare);

                foreach (var item in this)
                {
                    shift--;

                    item.TypeInfoValue = (uint)(1 << shift) | Parent.TypeInfoValue;

                    Ensure.Operation.True(shift >= 0);
                }

                foreach (var item in this)
                {
                    // Lower levels get maxBitSize equal to the lowest upper bit used here, so
                    // their bits stay below it.
                    item.Children.MakeTypeInfoValue(0, shift);
                }
            }

            /// <summary>
            /// 指定・兄弟の要素で優先する要素を比較します。
            /// </summary>
            private int Compare(TypeInfoItem left, TypeInfoItem right)
            {
                var attributeLeft = left.ClassAccessor.GetAttribute<BinaryTypeOrderAttribute>();
                var attributeRight = right.ClassAccessor.GetAttribute<BinaryTypeOrderAttribute>();

                ushort orderLeft;
                ushort orderRight;

                // An item without the attribute counts as DefaultOrder, unless neither item has
                // one; then their current positions in the list decide the order.
                if (attributeRight == null)
                {
                    if (attributeLeft == null)
                    {
                        // 同じ兄弟要素同士を指定の優先順位で並び替えるための属性が
                        // 両方とも設定されていない場合は、クラス情報を登録した順番を（IndexOf）で並び替える。
                        return IndexOf(left) - IndexOf(right);
                    }
                    else
                    {
                        orderRight = BinaryTypeOrderAttribute.DefaultOrder;

                        orderLeft = attributeLeft.Order;
                    }
                }
                else
                {
                    if (attributeLeft == null)
                    {
                        orderRight = attributeRight.Order;

                        orderLeft = BinaryTypeOrderAttribute.DefaultOrder;
                    }
                    else
                    {
                        orderRight = attributeRight.Order;

                        orderLeft = attributeLeft.Order;
                    }
                }

                // Both values are ushort widened to int, so the difference cannot overflow.
                // Smaller orders sort first and so get the earlier bits.
                return orderLeft - orderRight;
            }

            /// <summary>
            /// Looks only at this level: it returns the first sibling that keyClass inherits from,
            /// or null if there is none.
            /// </summary>
            public TypeInfoItem SearchParent(ClassAccessor keyClass)
            {
                foreach (TypeInfoItem item in this)
                {
                    if (keyClass.IsInheritFrom(item.ClassAccessor))
                    {
                        return item;
                    }
                }

                return null;
            }
        }
    }
}
