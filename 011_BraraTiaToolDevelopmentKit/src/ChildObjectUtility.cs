/*
 * Keeps parent–child links between IChildObject instances consistent. CheckCircularReference
 * climbs the Parent chain to spot a loop, RegisterToParent swaps the registered child, and
 * IsReadyToSetParent tells whether a link may be set. RegisterToParent does not run the cycle
 * check itself.
 */
namespace BraraTia.ToolDevelopmentKit
{
    public static class ChildObjectUtility
    {
        /// <summary>
        /// 親子関係が循環していないかチェックします。
        /// </summary>
        public static bool CheckCircularReference<TParent>(
            IChildObject<TParent> parent, IChildObject<TParent> child)
            where TParent : class, IChildObject<TParent>
        {
            // The walk starts at parent itself, so true means child is parent or one of its
            // ancestors. With A the parent of B, checking (B, A) meets B, then A, and returns
            // true.
            var current = parent;

            while (true)
            {
                if (current == null)
                {
                    return false;
                }

                if (current == child)
                {
                    return true;
                }

                current = (IChildObject<TParent>)current.Parent;
            }
        }


        /// <summary>
        /// <paramref name="currentChild" />の「親」フィールドの参照をクリアし、
        /// <paramref name="newChild" />の「親」フィールドに<paramref name="parent" />登録して
        /// <paramref name="newChild" />を登録します。
        /// </summary>
        /// <typeparam name="TParent">親クラスの型</typeparam>
        /// <param name="parent">親クラスのインスタンス</param>
        /// <param name="currentChild">現在保持している子クラスのインスタンス</param>
        /// <param name="newChild">新しく登録する子クラスのインスタンス</param>
        /// <returns>登録した子クラスのインスタンス</returns>
        public static IChildObject<TParent> RegisterToParent<TParent>(
            TParent parent, IChildObject<TParent> currentChild, IChildObject<TParent> newChild)
            where TParent : class
        {
            if (newChild != null)
            {
                // A new child that already has a parent throws ArgumentException before the old
                // child is detached, so a rejected call changes nothing.
                Ensure.Argument.True(newChild.Parent == null);
            }

            if (currentChild != null)
            {
                currentChild.Parent = null;
            }

            if (newChild == null)
            {
                // currentChild is a value parameter, so the caller's field changes only when the
                // caller stores the returned value.
                currentChild = null;
                return currentChild;
            }

            newChild.Parent = parent;
            currentChild = newChild;

            return currentChild;
        }


        /// <summary>
        /// 指定された<paramref name="parent"/>にセットできるか返します。
        /// </summary>
        /// <param name="parent">親インスタンス。</param>
        /// <param name="child">子インスタンス。</param>
        /// <returns>
        /// セットできる場合は true を、それ以外は false を返します。
        /// </returns>
        public static bool IsReadyToSetParent(object parent, IChildObject child)
        {
            // True for an unparented child, or when parent is null, meaning the link is being
            // cleared.
            return child.Parent == null || parent == null;
        }
    }
}
