/*
 * Represents a sound-set item linked to a wave archive by name. WaveArchiveReference holds the
 * name, defaulting to "(AutoShared)", and TargetWaveArchive caches the resolved archive component.
 * Changing the name drops a cached archive that no longer matches, and bubbles a request to update
 * bindings. The binding update looks the archive up by the current name or the cached archive's
 * name, and writes the found name back with the change callback suppressed. The item also reports
 * itself as bound to its archive, and counts as dirty while the name differs from the one saved at
 * the last reset.
 */
using System;
using System.Linq;
using BraraTia.SoundFoundation.Core;
using BraraTia.SoundFoundation.Core.Parameters;
using BraraTia.SoundFoundation.Operations;

namespace BraraTia.SoundFoundation.Projects
{
    /// <summary>
    ///  WaveSoundSet クラスは、Wave を使用する SoundSet のアイテムを表します。
    /// </summary>
    public class WaveSoundSet : SoundSetItem
    {
        /// <summary>
        /// Name saved at the last dirty reset, compared against the current name when dirtiness is
        /// queried.
        /// </summary>
        private string _lastWaveArchiveReference = string.Empty;
        private WaveArchive _targetWaveArchive;
        /// <summary>
        /// True only while the binding update writes the name back.
        /// </summary>
        private bool _ignoreCallback = false;
        
        public WaveSoundSet() : base()
        {
        	IsListenQueryComponentDirty = true;
            IsListenQuerySoundProjectItemBinding = true;
            IsListenResetComponentDirty = true;
            IsListenUpdateSoundProjectItemBinding = true;
        }

        /// <summary>
        /// 参照している WaveArchive Commponent (逆引き) を取得します。
        /// </summary>
        public WaveArchive TargetWaveArchive
        {
            get { return _targetWaveArchive; }
        }

        /// <summary>
        /// 参照する WaveArchive Commponent (正引き) を取得・設定します。
        /// </summary>
        public string WaveArchiveReference
        {
            get { return GetTextValue("WaveArchiveReference"); }
            set { SetTextValue("WaveArchiveReference", value); }
        }

        /// <summary>
        /// WaveArchive が見つかっているか、AutoShared/AutoIndividual の場合に true を返します。
        /// </summary>
        public bool LinkedWaveArchive
        {
            // Either auto name counts as linked without any resolved archive. Any other name
            // counts only once an archive is resolved.
            get
            {
                if (WaveArchiveReference == "(AutoShared)")
                    return true;
                if (_targetWaveArchive != null)
                    return true;
                return WaveArchiveReference == "(AutoIndividual)";
            }
        }

        /// <summary>
        /// 指定したコンポーネントと正しく参照しているかどうかを返します。
        /// </summary>
        public override bool IsReference(Component component)
        {
            if (base.IsReference(component)) return true;
            
            // Beyond the base check, only the resolved archive counts as referenced. With no
            // archive resolved, the answer is false.
            if (TargetWaveArchive != null)
            {
                // 参照している WaveArchive と一致
                if (TargetWaveArchive == component)
                    return true;
            }
            else
            {
                // 無設定
                return false;
            }

            return false;
        }

        #region 初期化
        protected override void InitializeParameters()
        {
            base.InitializeParameters();
            SetInstanceTextValue("WaveArchiveReference", "(AutoShared)");
        }
        #endregion

        #region イベント
        /// <summary>
        /// プロパティ値の更新に伴うイベントです。
        /// </summary>
        protected override void OnParameterValueChanged(ParameterEventArgs e)
        {
            base.OnParameterValueChanged(e);
            
            // Base handling has already run; only this class's own reaction is skipped.
            if (_ignoreCallback)
                return;

            if (e.Key == "WaveArchiveReference")
            {
                // The cached archive is kept only while its name equals the new reference.
                if (_targetWaveArchive != null && _targetWaveArchive.Name != WaveArchiveReference)
                    _targetWaveArchive = null;

                Router.BubbleEvent(new RoutingEventArgs(new RequestUpdateSoundProjectItemBindingEvent(), this));
            }
        }

        /// <summary>
        /// 依存ファイル最新化要求時に呼ばれるイベントです。
        /// </summary>
        protected override void OnUpdateSoundProjectItemBinding(ComponentManagerEventArgs e)
        {
            base.OnUpdateSoundProjectItemBinding(e);

            // The lookup names are {reference}, or {reference, cached archive's name} when an
            // archive is cached. Whatever is found then decides the stored reference.
            string[] names = (_targetWaveArchive == null) ?
                new string[] { WaveArchiveReference } :
                new string[] { WaveArchiveReference, _targetWaveArchive.Name };

            // The result replaces the cache even when it is null, so a failed lookup clears the
            // link.
            _targetWaveArchive = FindComponent<WaveArchive>(e.ComponentManager, names);

            if (_targetWaveArchive != null)
            {
                // With the callback suppressed, this write neither drops the cache nor bubbles
                // another update request.
                _ignoreCallback = true;
                WaveArchiveReference = _targetWaveArchive.Name;
                _ignoreCallback = false;
            }
        }

        /// <summary>
        /// 依存コンポーネント問い合わせ時に呼ばれるイベントです。
        /// </summary>
        protected override void OnQuerySoundProjectItemBinding(QuerySoundProjectItemBindingEventArgs e)
        {
            base.OnQuerySoundProjectItemBinding(e);

            // 再帰防止
            if (e.BindingComponents.Contains(this))
                return;

            // The item lists itself as bound only when the queried component is its resolved
            // archive.
            if (e.Component == _targetWaveArchive)
                e.BindingComponents.Add(this);
        }

        /// <summary>
        /// 変更状態をリセットする際に呼ばれるイベントです。
        /// </summary>
        protected override void OnResetComponentDirty(RoutingEventArgs e)
        {
            base.OnResetComponentDirty(e);
            // Saves the current name as the baseline for later dirty checks.
            _lastWaveArchiveReference = WaveArchiveReference;
        }
        
        /// <summary>
        /// 変更状態を問い合わせる際に呼ばれるイベントです。
        /// </summary>
        protected override void OnQueryComponentDirty(QueryComponentDirtyEventArgs e)
        {
            base.OnQueryComponentDirty(e);

            if (_lastWaveArchiveReference != WaveArchiveReference)
            {
                // This handler only ever sets Result to true and never clears a true already set.
                e.Result = true;
            }
        }
        #endregion
    }
}
