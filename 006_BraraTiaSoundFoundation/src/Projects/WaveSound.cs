/*
 * Defines a wave-data sound item whose settings live in the inherited parameter store under string
 * keys. Each typed property reads or writes its own key. InitializeParameters registers every key
 * with its default and, where given, its range. Sends is stored as one parameter object. Its
 * individual send entries are also registered under slash-separated path keys, taken from the
 * Sends object's own parameters.
 */
using System.Text;
using BraraTia.SoundFoundation.Core;
using BraraTia.SoundFoundation.Core.Parameters;

namespace BraraTia.SoundFoundation.Projects
{
    /// <summary>
    ///  WaveSound クラスは、Wave データを使用する SoundProject のアイテムを表します。
    /// </summary>
    public class WaveSound : Sound
    {
        /// <summary>
        /// Keys of the individual sends inside the Sends object's parameters. InitializeParameters
        /// uses them to register the path-key aliases.
        /// </summary>
        public const string ParameterNameOfAuxASend = "AuxASend";
        public const string ParameterNameOfAuxBSend = "AuxBSend";
        public const string ParameterNameOfAuxCSend = "AuxCSend";
        public const string ParameterNameOfMainSend = "MainSend";
        public const string ParameterNameOfDataSize = "DataSize";

        #region プロパティ
        /// <summary>
        /// チャンネル優先度を取得・設定します。
        /// </summary>
        public int ChannelPriority
        {
            // Each property uses the same string key that InitializeParameters registers for it.
            get { return GetIntValue("ChannelPriority"); }
            set { SetIntValue("ChannelPriority", value); }
        }

        /// <summary>
        /// パンを取得・設定します。
        /// </summary>
        public int Pan
        {
            get { return GetIntValue("Pan"); }
            set { SetIntValue("Pan", value); }
        }

        /// <summary>
        /// サラウンドパンを取得・設定します。
        /// </summary>
        public int SurroundPan
        {
            get { return GetIntValue("SurroundPan"); }
            set { SetIntValue("SurroundPan", value); }
        }

        /// <summary>
        /// ピッチを取得・設定します。
        /// </summary>
        public float Pitch
        {
            get { return GetValue<float>("Pitch"); }
            set { SetValue("Pitch", value); }
        }

        /// <summary>
        /// リリースのエンベロープ値を取得・設定します。
        /// </summary>
        public int ReleaseEnvelope
        {
            // The property name differs from its key: ReleaseEnvelope is stored under
            // EnvelopeRelease.
            get { return GetIntValue("EnvelopeRelease"); }
            set { SetIntValue("EnvelopeRelease", value); }
        }

        /// <summary>
        /// センドを取得・設定します。
        /// </summary>
        public Sends Sends
        {
            // Reads the registered Sends parameter as a StaticParameterProvider<Sends>. The getter
            // unwraps its value, and the setter replaces the wrapped value on the existing
            // provider instead of registering a new parameter.
            get { return GetValue< StaticParameterProvider<Sends> >("Sends").Value; }
            set { GetValue< StaticParameterProvider<Sends> >("Sends").Value = value; }
        }

        /// <summary>
        /// リリース時の優先度を固定するかどうかを取得・設定します。
        /// </summary>
        public bool ReleasePriorityFixed
        {
            get { return GetBoolValue("ReleasePriorityFixed"); }
            set { SetBoolValue("ReleasePriorityFixed", value); }
        }

        /// <summary>
        /// 生データのエンコードのタイプを取得・設定します。
        /// </summary>
        public WaveEncoding Encoding
        {
            get { return GetWaveEncodingValue("WaveEncoding"); }
            set { SetWaveEncodingValue("WaveEncoding", value); }
        }

        /// <summary>
        /// パンの演算方式を取得・設定します。
        /// </summary>
        public PanMode PanMode
        {
            get { return GetPanModeValue("PanMode"); }
            set { SetPanModeValue("PanMode", value); }
        }

        /// <summary>
        /// パンのカーブを取得・設定します。
        /// </summary>
        public PanCurve PanCurve
        {
            get { return GetPanCurveValue("PanCurve"); }
            set { SetPanCurveValue("PanCurve", value); }
        }

        /// <summary>
        /// データサイズを取得・設定します。
        /// 初期値は -1 です。
        /// </summary>
        public int DataSize
        {
            // Goes through the shared constant so the key matches the one registered with the -1
            // initial value.
            get { return GetIntValue(ParameterNameOfDataSize); }
            set { SetIntValue(ParameterNameOfDataSize, value); }
        }
        #endregion

        #region メソッド
        /// <summary>
        /// Registers defaults and limits for every key the properties read. Pitch is bounded below
        /// by 1e-05 and above by float.MaxValue, so it cannot be zero or negative.
        /// </summary>
        override protected void InitializeParameters()
        {
            // Base parameters are registered first, and the keys below are added on top of them.
            base.InitializeParameters();

            #region 生データエンコードタイプ
            // 生データのエンコードタイプ（既定は ADPCM）。
            SetInstanceWaveEncodingValue("WaveEncoding", WaveEncoding.Adpcm);
            #endregion

            // チャンネル優先度（0～127）。
            SetInstanceIntValue("ChannelPriority", 64, 0, 127);

            // パン（0～127）。
            SetInstanceIntValue("Pan", 64, 0, 127);

            // サラウンドパン（0～127）。
            SetInstanceIntValue("SurroundPan", 0, 0, 127);

            // ピッチ（既定 1.0）。
            this.Parameters.AddValue("Pitch", new FloatParameterValue(1.0f, 1e-05f, float.MaxValue));

            // リリースのエンベロープ値（0～127）。
            SetInstanceIntValue("EnvelopeRelease", 127, 0, 127);

            // リリース時の優先度を固定するかどうか。
            SetInstanceBoolValue("ReleasePriorityFixed", false);

            #region パン演算モード設定
            // デフォルトのパンモード。
            SetInstancePanModeValue("PanMode", PanMode.Dual);
            #endregion

            #region パンカーブ設定
            // デフォルトのパンカーブ。
            SetInstancePanCurveValue("PanCurve", PanCurve.Sqrt);
            #endregion

            #region センド
            // センドパラメータ。
            SendsParameterValue value = new SendsParameterValue(new Sends());
            // The whole Sends object is registered once under "Sends", before its inner entries
            // are added again under path keys.
            this.Parameters.AddValue("Sends", value);

            // 下位互換
            this.Parameters.AddValue("Sends/MainSend", value.Value.Parameters[ParameterNameOfMainSend]);
            // Each alias passes the entry looked up in the Sends object's own parameters by the
            // constants above, rather than a newly built value.
            this.Parameters.AddValue("Sends/AuxASend", value.Value.Parameters[ParameterNameOfAuxASend]);
            this.Parameters.AddValue("Sends/AuxBSend", value.Value.Parameters[ParameterNameOfAuxBSend]);
            this.Parameters.AddValue("Sends/AuxCSend", value.Value.Parameters[ParameterNameOfAuxCSend]);
            #endregion

            // データサイズ（初期値 -1）
            SetInstanceIntValue(ParameterNameOfDataSize, -1);
        }
        #endregion
    }
}
