/*
 * Carries a single ContentCompilerState value as the payload of a compiler state-change event. The
 * state is fixed at construction and exposed read-only through State, so handlers cannot change
 * what other subscribers see.
 */
using System;

namespace BraraTia.SoundFoundation.Conversion
{
    /// <summary>
    /// ContentCompilerStateChangedイベントに関するデータを提供します。
    /// </summary>
    public class ContentCompilerStateEventArgs
        : EventArgs
    {
        #region フィールド

        /// <summary>
        /// Set once in the constructor; there is no setter.
        /// </summary>
        private ContentCompilerState state;

        #endregion

        #region コンストラクター

        /// <summary>
        /// ContentCompilerStateEventArgsクラスのインスタンスを初期化します。
        /// </summary>
        /// <param name="state">新しいコンパイラの状態</param>
        public ContentCompilerStateEventArgs( ContentCompilerState state)
        {
            this.state = state;
        }

        #endregion

        #region プロパティー

        /// <summary>
        /// 新しいコンパイラの状態を取得します。
        /// </summary>
        public ContentCompilerState State
        {
            get
            {
                return this.state;
            }
        }

        #endregion
    }
}
