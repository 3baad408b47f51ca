/*
 * Switches the culture used by the Resources strings and refreshes the WPF data provider that
 * exposes them to bindings. The provider is looked up lazily in the application resources under
 * "Resources" and cached in a static field. ChangeCultureInfo sets Resources.Culture before
 * calling Refresh, so rebound values are read in the new culture.
 */
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Collections.Generic;
using ThemeMaker.Properties;

namespace ThemeMaker
{
    /// <summary>
    /// カルチャ変更のユーティリティクラス
    /// </summary>
    public class CultureInfoManager
    {
        /// <summary>
        /// カルチャのリスト
        /// </summary>
        private static readonly List<CultureInfo> cultureInfos;

        /// <summary>
        /// データ紐付けの資源の領域
        /// </summary>
        private static ObjectDataProvider provider;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        static CultureInfoManager()
        {
            // カルチャのリストを準備する

            cultureInfos = new List<CultureInfo>();
            cultureInfos.Add(CultureInfo.GetCultureInfo("ja-JP"));
        }

        /// <summary>
        /// データ紐付けの供給元
        /// </summary>
        public static ObjectDataProvider Provider
        {
            // The lookup is retried on later reads until Application.Current exists; until then
            // this returns null, and ChangeCultureInfo would throw on Refresh.
            get
            {
                // データ紐付けの供給元の資源への参照を必要に応じて調べて、変数へ記憶する
                if (provider == null && Application.Current != null)
                    provider = (ObjectDataProvider)Application.Current.FindResource("Resources");

                return provider;
            }
        }

        /// <summary>
        /// テキストのカルチャ情報を切り替える
        /// </summary>
        /// <param name="cultureInfo">カルチャ情報</param>
        public static void ChangeCultureInfo(CultureInfo cultureInfo)
        {
            // テキスト情報を取得するカルチャ情報を指定する
            Resources.Culture = cultureInfo;
            // データ紐付けを更新する
            Provider.Refresh();
        }

        /// <summary>
        /// Each call creates a new Resources instance.
        /// </summary>
        public Resources GetResources() {
            return new Resources();
        }
    }
}
