namespace BraraTia.CreativeStudio.Foundation.Windows
{
    /// <summary>
    /// グラフの更新状態を保持する <see cref="GraphUpdatingStatus"/> クラスです。
    /// </summary>
    public class GraphUpdatingStatus
    {
        /// <summary>
        /// 現在グラフを更新中であるかを表す値です。
        /// </summary>
        private bool isUpdating = false;

        /// <summary>
        /// グラフ更新処理の開始を通知します。
        /// </summary>
        public void StartUpdating()
        {
            // Only a plain flag: calls do not nest, and one EndUpdating clears any number of
            // starts. There is no locking across threads.
            this.isUpdating = true;
        }

        /// <summary>
        /// グラフ更新処理の終了を通知します。
        /// </summary>
        public void EndUpdating()
        {
            this.isUpdating = false;
        }

        /// <summary>
        /// 現在グラフを更新中であるかを取得します。
        /// </summary>
        /// <returns>
        /// 現在グラフを更新中であるかを表す値です。
        /// True ならグラフを更新中、False なら更新していません。
        /// </returns>
        public bool IsUpdating()
        {
            return this.isUpdating;
        }
    }
}
