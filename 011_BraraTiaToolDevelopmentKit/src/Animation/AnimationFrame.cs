/*
 * Holds a pair of float values, the current frame and the previous one, and raises a property
 * change notification whenever either is assigned. Constructors, Set, SetFrame and ResetFrame all
 * write through the Frame and LastFrame setters, so each of them raises those notifications.
 * SetFrame advances the pair by moving the current value into LastFrame. ResetFrame makes both
 * values equal. Delta and IsOrder are computed from the pair on each read. Equality needs the
 * exact same runtime type and equal values in both fields.
 */
using System;
using BraraTia.ToolDevelopmentKit.ComponentModel;

namespace BraraTia.ToolDevelopmentKit.Animation
{
    /// <summary>
    /// アニメーションフレームの抽象クラスを表します。
    /// </summary>
    public class AnimationFrame : ObservableObject, IAnimationFrame
    {
        #region フィールド (2)

        private float frame;
        private float lastFrame;

        #endregion


        #region コンストラクタ (4)

        /// <summary>
        /// <see cref="AnimationFrame"/> クラスの新しいインスタンスを初期化します。
        /// </summary>
        public AnimationFrame()
        {
        }
        /// <summary>
        /// アニメーションフレームの<see cref="AnimationFrame"/> クラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="frame">フレーム</param>
        /// <param name="lastFrame">前のフレーム</param>
        public AnimationFrame(float frame, float lastFrame)
        {
            // Assigning through Set uses the property setters, so construction raises a Frame
            // notification and then a LastFrame notification.
            Set(frame, lastFrame);
        }
        /// <summary>
        /// アニメーションフレームをリセットして、<see cref="AnimationFrame"/> クラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="resetFrame">フレーム</param>
        public AnimationFrame(float resetFrame)
        {
            // Both fields get the same value, so a new instance starts with Delta 0 and IsOrder
            // true.
            ResetFrame(resetFrame);
        }
        /// <summary>
        /// 別のアニメーション フレームで<see cref="AnimationFrame"/> クラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="animationFrame">別のアニメーションフレーム</param>
        public AnimationFrame(IAnimationFrame animationFrame)
        {
            // Copies Frame and LastFrame from the source, which first passes the
            // Ensure.Argument.NotNull check in Set(IAnimationFrame).
            Set(animationFrame);
        }
    
        #endregion


        #region プロパティ (4)

        /// <summary>
        /// フレームの値を取得および設定します。
        /// </summary>
        public float Frame
        {
            get
            {
                return frame;
            }
            set
            {
                frame = value;
                // The notification is raised on every assignment, even when the new value equals
                // the stored one.
                OnPropertyChanged("Frame");
            }
        }
        /// <summary>
        /// 前のフレームの値を取得および設定します。
        /// </summary>
        public float LastFrame
        {
            get
            {
                return lastFrame;
            }
            set
            {
                lastFrame = value;
                OnPropertyChanged("LastFrame");
            }
        }
        /// <summary>
        /// <see cref="Frame"/> と<see cref="LastFrame"/> の<br />
        /// 差を取得します。
        /// </summary>
        public float Delta { get { return this.Frame - this.LastFrame; } }
        /// <summary>
        /// 前のフレームが現在のフレームより以前である場合は true。<br />
        /// 前のフレームが、現在のフレームより後であれば false。
        /// </summary>
        public bool IsOrder { get { return this.Frame >= this.LastFrame; } }

        #endregion


        #region メソッド (9)

        /// <summary>
        /// このインスタンスのコピーを作成します。
        /// </summary>
        public object Clone()
        {
            // The copy constructor always builds a plain AnimationFrame, so cloning a derived
            // instance yields the base type with the same two values.
            return new AnimationFrame(this);
        }


        /// <summary>
        /// 別のアニメーション フレーム（参照型）<br />
        /// &apos;<paramref name="source"/>&apos; からこのインスタンスにプロパティをコピーします。
        /// </summary>
        public void Set(object source)
        {
            // The as cast turns any object that does not implement IAnimationFrame into null, so
            // such input reaches the NotNull check in the typed overload.
            Set(source as IAnimationFrame);
        }
        /// <summary>
        /// 別のアニメーションフレーム&apos;<paramref name="animationFrame"/>&apos;<br />
        /// からこのインスタンスにプロパティをコピーします。
        /// </summary>
        public void Set(IAnimationFrame animationFrame)
        {
            #region Contracts

            Ensure.Argument.NotNull(animationFrame);

            #endregion
            // Frame is copied before LastFrame, so observers see the Frame notification first.
            this.Frame = animationFrame.Frame;
            this.LastFrame = animationFrame.LastFrame;
        }
        /// <summary>
        /// 指定したフレームと前のフレームを、このインスタンスに設定します。
        /// </summary>
        public void Set(float frame, float lastFrame)
        {
            this.Frame = frame;
            this.LastFrame = lastFrame;
        }


        /// <summary>
        /// <paramref name="frame"/> のフレーム数を、このインスタンスに設定します。
        /// </summary>
        public void SetFrame(float frame)
        {
            // The order matters: LastFrame must take the old Frame before Frame is overwritten.
            // For example, with Frame 10, SetFrame(12) leaves LastFrame 10, Frame 12, Delta 2 and
            // IsOrder true.
            this.LastFrame = this.Frame;
            this.Frame = frame;
        }
        /// <summary>
        /// <paramref name="frame"/> のフレーム数を、このインスタンスに設定し、<br />
        /// このインスタンスの前フレームを同じ数で初期化します。
        /// </summary>
        public void ResetFrame(float frame)
        {
            // For example, ResetFrame(5) gives [5 5], so Delta is 0.
            this.Frame = frame;
            this.LastFrame = frame;
        }


        /// <summary>
        /// 現在のオブジェクトを表す文字列を返します。
        /// </summary>
        public override string ToString()
        {
            // Produces text such as "[12 10]", with Frame first; string.Format formats the floats
            // with the current culture.
            return string.Format("[{0} {1}]", this.Frame, this.LastFrame);
        }

        /// <summary>
        /// このインスタンスが、指定したオブジェクトと等しいかどうかを判断します。
        /// </summary>
        public override bool Equals(object other)
        {
            if (other == null) { return false; }
            if (other == this) { return true; }
            // The runtime types must match exactly, so a derived instance never equals a base
            // AnimationFrame, even when both values match.
            if (other.GetType() != GetType()) { return false; }

            // The type check above guarantees that this cast does not produce null.
            return this.Equals(other as AnimationFrame);
        }

        /// <summary>
        /// このインスタンスのハッシュコードを返します。
        /// </summary>
        public override int GetHashCode()
        {
            // XOR is symmetric, so swapped pairs such as [1 2] and [2 1] get the same hash. Equal
            // pairs still always hash alike.
            return this.Frame.GetHashCode() ^ this.LastFrame.GetHashCode();
        }

        /// <summary>
        /// 指定したオブジェクトが、このインスタンスと等しいかどうかを判断します。
        /// </summary>
        protected bool Equals(AnimationFrame other)
        {
            #region Contracts

            Ensure.Argument.NotNull(other);

            #endregion
            // Float == is false for NaN, so two distinct instances holding NaN are unequal. An
            // instance compared with itself is still caught by the reference check in
            // Equals(object).
            if (other.Frame == this.Frame)
            {
                return other.LastFrame == this.LastFrame;
            }
            return false;
        }

        #endregion
    }
}
