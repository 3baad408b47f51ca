namespace BraraTia.ToolDevelopmentKit
{
    /// <summary>
    /// GUI 表示用の クラス ベースの IConverter の Equals 関数 を実装するのに利用するユーティリティ です。
    /// </summary>
    public static class CheckClassEqualityUtil<T>
        where T : class
    {
        /// <summary>
        /// クラス ベースの IConverter の Equals 関数の処理の最終部分で呼び出される関数の型
        /// </summary>
        /// <param name="obj">呼び称関数内で自身と比較するオブジェクト</param>
        /// <returns>最終的な比較結果</returns>
        public delegate bool TypeEquals(T obj);


        /// <summary>
        /// GUI 表示用の クラス ベースの IConverter の Equals 関数 を実装するのに利用するユーティリティ メソッド。
        /// </summary>
        /// <param name="selfObj">呼出元のクラスのインスタンス</param>
        /// <param name="otherObj">比較対象</param>
        /// <param name="typeEqualsFunc">
        /// クラス ベースの IConverter の Equals 関数の処理の最終部分で呼び出す関数。
        /// <paramref name="otherObj" /> が同じ型だと判断された時呼び出され、クラスに応じた具体的な比較を行う。
        /// </param>
        /// <returns>比較結果</returns>
        public static bool Equals(T selfObj, object otherObj, TypeEquals typeEqualsFunc)
        {
            // A null comparer throws even when the two objects would be equal by reference.
            Ensure.Argument.NotNull(typeEqualsFunc);

            // Reference equality comes first, so two null arguments give true.
            if (selfObj == otherObj)
            {
                return true;
            }

            if (otherObj == null)
            {
                return false;
            }

            if (selfObj == null)
            {
                return false;
            }

            // The exact run-time types must match, so a derived instance is never equal to its
            // base type.
            if (selfObj.GetType() != otherObj.GetType())
            {
                return false;
            }

            // The cast cannot fail here, because the type check has already passed.
            return typeEqualsFunc(otherObj as T);
        }
    }
}
