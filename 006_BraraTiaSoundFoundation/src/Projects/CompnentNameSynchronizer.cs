using System;
using System.ComponentModel;

namespace BraraTia.SoundFoundation.Projects
{
    /// <summary>
    /// <see cref=
    /// "ComponentEntry"/>の<see cref="ComponentEntry.Name"/>に<see cref="Component"/>の<see cref="Component.Name"/>を同期させるためのクラスです。
    /// </summary>
    public class CompnentNameSynchronizer : IDisposable
    {
        private ComponentEntry entry;

        private Component component;

        /// <summary>
        /// <see cref=
        /// "CompnentNameSynchronizer"/>クラスのインスタンスを初期化します。
        /// </summary>
        /// <param name="entry">
        /// 名前を同期させるプロジェクトエントリです。</param>
        /// <param name="component">
        /// 名前を同期させるコンポーネントです。</param>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="entry"/>，<paramref name="component"/> のいずれかが null です。</exception>
        public CompnentNameSynchronizer(ComponentEntry entry, Component component)
        {
            if (entry == null) throw new ArgumentNullException(nameof(entry));
            if (component == null) throw new ArgumentNullException(nameof(component));

            this.entry = entry;
            this.component = component;

            // Only the component-to-entry direction is wired; a change to the entry's name is not
            // copied back.
            component.NameChanged += component_NameChanged;
        }

        /// <summary>
        /// 同期元コンポーネントを取得します。
        /// </summary>
        public Component Component
        {
            get { return component; }
        }

        /// <summary>
        /// 同期を解除します。
        /// </summary>
        public void Dispose()
        {
            // Unsubscribing removes the component's reference to this handler, so the entry stops
            // following the component.
            component.NameChanged -= component_NameChanged;

            this.entry = null;
            this.component = null;

            GC.SuppressFinalize(this);
        }

        #region Eventハンドラ

        /// <summary>
        /// <see cref="Component"/> の NameChanged イベントのハンドラです。
        /// </summary>
        private void component_NameChanged(object sender, EventArgs e)
        {
            // The entry takes the component's name only when NameChanged fires. The constructor
            // does not copy the name, so the two can differ until the first change.
            entry.Name = component.Name;
        }

        #endregion
    }
}
