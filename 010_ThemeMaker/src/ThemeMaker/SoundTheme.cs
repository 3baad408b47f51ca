/*
 * Validates and exports the sound part of a theme: one background track and nine effect sounds,
 * each held as a SoundContent in mData and indexed by SoundType. CheckData runs the BGM loudness
 * and format checks, then the effect checks. It shows a message box and returns false at the first
 * problem it finds. Convert stores the output folder and runs each changed effect WAV through an
 * external converter. It then packs the results, together with the scroll and playback settings,
 * into one archive file and deletes the per-effect intermediate files. Bgm_Convert handles the
 * background track on its own, making a looped temporary copy when needed before handing it to
 * ThemeBgmConverter.
 */
using System;
using System.Windows;
using System.Windows.Media.Effects;
using System.IO;
using Microsoft.Win32;

namespace ThemeMaker
{
    public class SoundTheme
    {
        // =======================================================================
        // ● サウンドのパラメータ
        // =======================================================================
        // サウンドの種類
        public enum SoundType
        {
            /// <summary>
            /// BGM is 0 and the nine effect sounds follow it, so every loop over effects starts at
            /// 1. MAX is the count of real entries: it sizes mData and mDataSize and matches the
            /// ten entries of OUTPUT_NAME.
            /// </summary>
            BGM = 0,
            ICON_SELECT,
            ICON_DECIDE,
            BTN_OK,
            BTN_CANCEL,
            SCROLL,
            ANIM1,
            ANIM2,
            ANIM3,
            WAKEUP,
            MAX
        }
        
        /// <summary>
        /// Settings for one sound slot: the source path, the export volume that is written to the
        /// archive, and whether the slot was changed. Volume 100 is the default and is the 0 dB
        /// reference in Bgm_Check.
        /// </summary>
        public class SoundContent
        {
            // 元ファイルのパス
            public string filePath
            {
                get;
                set;
            }
            
            // エクスポート時の音量 
            public uint volume
            {
                get;
                set;
            }
            
            // 変更があったか
            public bool? isChange
            {
                // isChange is nullable. The check and conversion loops skip an entry only when it
                // equals false, so null is processed there as if changed. The archive appends data
                // only when it equals true.
                get;
                set;
            }
            
            /// <summary>
            /// A new entry starts cleared: empty path, volume 100 and isChange false. The checks
            /// and the export therefore skip it until it is marked as changed.
            /// </summary>
            public SoundContent()
            {
                this.clear();
            }
            
            public void clear()
            {
                this.filePath = "";
                this.volume = 100;
                this.isChange = false;
            }
        }
        
        /// <summary>
        /// Holds one SoundContent per SoundType. The constructor fills every slot, and all other
        /// members index into it without null tests.
        /// </summary>
        public SoundContent[] mData = new SoundContent[(int) SoundType.MAX];
        /// <summary>
        /// Set only by Convert. Se_Convert, DeleteSoundTmpFile and DeleteArchive build their paths
        /// from it, and it stays null until Convert has been called.
        /// </summary>
        private string mOutputFolder = null;
        /// <summary>
        /// Per-effect byte size of the converted output. Se_Convert fills it and writes it into the
        /// archive header, and entries that were not converted stay 0.
        /// </summary>
        private int[] mDataSize = new int[(int) SoundType.MAX];
        
        // Bgmチェック定数
        private const int MAX_BGM_SIZE = 11521000;  // サウンドは11.52M（だが余裕をもたせて11.521M）    
        /// <summary>
        /// Path that Bgm_Convert hands to the converter: either the chosen file itself or a looped
        /// copy of it in the temp folder.
        /// </summary>
        public string bgmResourceFile = "";
        
        // Seチェック定数
        private const int MAX_SE_SIZE = 641000;    // 641kbyte(641000)
        /// <summary>
        /// Output file names, indexed by SoundType. Each starts with a backslash because it is
        /// appended directly to mOutputFolder. Index 0 is empty because Se_Convert does not convert
        /// the BGM.
        /// </summary>
        private string[] OUTPUT_NAME = {
            "",                     // BGM
            @"\knySe_IconSelect.bcwav",
            @"\knySe_IconDecide.bcwav",
            @"\knySe_BtnOk.bcwav",
            @"\knySe_BtnCancel.bcwav",
            @"\knySe_Scroll.bcwav",
            @"\knySe_Anim1.bcwav",
            @"\knySe_Anim2.bcwav",
            @"\knySe_Anim3.bcwav",
            @"\knySe_Wakeup.bcwav",
        };
        
        // 決定音の定数
        private const int MAX_DECIDE_MSEC = 3000;
        
        // コンバーターツールパス名
        private const string BGM_CONVERTER = @"\tools\BgmConverter\ThemeBgmConverter.exe";
        /// <summary>
        /// Se_Convert appends ADPCM_CONVERTER to App.tmakeRootPath to locate the effect converter.
        /// </summary>
        private const string ADPCM_CONVERTER = @"\tools\WaveConverter\ctr_WaveConverter32.exe";
        
        // ファイル名
        private const string SE_ARCHIVE_NAME = "SoundTheme.knysnd";    
        
        // =======================================================================
        // ● スクロール音 パラメータ
        // =======================================================================
        // スクロールループ再生の有無
        public uint mIsScrollLoop = 0;
        
        // ループストップまでの待機フレーム
        public uint mScrollWaitFrame = 0;
        
        // ボリュームの変化の有無
        public bool? mIsScrollVolume = false;
        
        // ボリューム最低しきい値 
        public uint mScrollVolumeMin = 100;
        
        // ボリューム最高しきい値 
        public uint mScrollVolumeMax = 100;
        
        // ピッチの変化の有無
        public bool? mIsScrollPitch = false;
        
        // ピッチ最低しきい値 
        public uint mScrollPitchMin = 100;
        
        // ピッチ最高しきい値 
        public uint mScrollPitchMax = 100;
        
        // 待機フレームを使用するか 
        public bool? mIsScrollWait = false;
        
        // =======================================================================
        // ● パラパラアニメーション パラメータ
        // =======================================================================
        // パラパラアニメーションの有効化
        public bool? mIsEnableParapara = false;
        
        // =======================================================================
        // ● BGMループ パラメータ
        // =======================================================================
        // BGM再生 チャンネル数 
        public uint mBgmChannel = 2;
        
        // =======================================================================
        // ● 関数
        // =======================================================================
        
        /**
         *  クリア
         */
        public void clear()
        {
            // Resets every entry, including the BGM, along with the scroll volume, pitch and wait
            // settings. mIsScrollLoop, mIsEnableParapara and mBgmChannel keep their current
            // values.
            for (int i=0; i<(int) SoundType.MAX; i++)
            {
                this.mData[i].clear();
            }
                
            this.mIsScrollWait = false;
            this.mIsScrollVolume = false;
            this.mIsScrollPitch = false;
            this.mScrollWaitFrame = 0;
            this.mScrollVolumeMin = 100;
            this.mScrollVolumeMax = 100;
            this.mScrollPitchMin = 100;
            this.mScrollPitchMax = 100;
        }
        
        /**
         *  コンストラクタ
         */
         public SoundTheme()
         {
            // Every slot must be filled here, since clear, the checks and the export all call
            // members on mData entries directly.
            for (int i=0; i<(int) SoundType.MAX; i++)
            {
                this.mData[i] = new SoundContent();
            }            
         }
        
        /**
         *  エクスポート実行
         */ 
        public void Convert(string outputFolder)
        {
            // The folder is kept in a field because Se_Convert, DeleteSoundTmpFile and
            // DeleteArchive build their paths from it. The BGM is not converted here; Bgm_Convert
            // takes its own folder argument.
            this.mOutputFolder = outputFolder;
            Se_Convert();
        }
        
        /**
         *  データチェック
         */
        public bool CheckData()
        {
            // The BGM is checked first, and the effect check runs only if it passes. Each check
            // has already shown its own message, so callers need only the boolean.
            if (!Bgm_Check())
                return false;
            
            if (!Se_Check())
                return false;

            return true;
        }
        
        /**
         *  Bgmデータチェック
         */
        private bool Bgm_Check()
        {
            SoundContent soundContent = this.mData[(int) SoundType.BGM];
            // An unchanged BGM passes without reading the file. A null isChange is not equal to
            // false, so it is checked as if changed.
            if (soundContent.isChange == false)
                return true;
            
            // サウンドデータを取得
            LibSoundBasic.SoundData sound = new LibSoundBasic.SoundData();
            // Loudness is measured on the source file at its original level. The export volume is
            // applied afterwards as a gain in decibels.
            sound.ReadFile(soundContent.filePath);
            
            // 音量を計算
            LibSoundBasic.LoudnessChecker meter = new LibSoundBasic.LoudnessChecker();
            double loudness = meter.calcLoundness(sound);
            
            // エクスポート音量による音量の減算値を計算
            // 最大値100    -0dB
            //        50 -6.02dB
            //        0. -Infinite dB
            double correctValue = 20 * System.Math.Log10(soundContent.volume / 100d);
            
            // ラウドネスとエクスポート音量から、実際のラウドネスを計算
            double correctLoudness = loudness + correctValue;
            
            // Example: a measured loudness of -12 with volume 50 gets a correction of
            // 20·log10(0.5) ≈ -6.02, giving -18.02. That lies between -26 and -16, so it goes
            // straight to the format check. The hard limits (-10 and above, -30 and below) are
            // tested before the warning bands, so a value such as -8 is rejected rather than
            // warned about. A volume of 0 makes the correction negative infinity, which falls into
            // the -30 rejection.
            if (correctLoudness >= -10)
            {
                string mes = ThemeMaker.Properties.Resources.Dialog_Err_Sound_BgmOverVolume;
                string capt = ThemeMaker.Properties.Resources.Dialog_Err_Sound_BgmCaption;
                MessageBox.Show(mes, capt);
                return false;
            }
            else if (correctLoudness <= -30)
            {
                string mes = ThemeMaker.Properties.Resources.Dialog_Err_Sound_BgmLowerVolume;
                string capt = ThemeMaker.Properties.Resources.Dialog_Err_Sound_BgmCaption;
                MessageBox.Show(mes, capt);
                return false;
            }
            else if (correctLoudness >= -16)
            {
                string mes = ThemeMaker.Properties.Resources.Dialog_Err_Sound_BgmOverVolume_Warning;
                string capt = ThemeMaker.Properties.Resources.Dialog_Err_Sound_BgmCaption;
                MessageBoxResult result = MessageBox.Show(mes, capt, MessageBoxButton.YesNo);
                // Answering Yes goes on to Bgm_Format_Check, so the format checks still apply on
                // this path.
                if (result == MessageBoxResult.Yes)
                {
                    return Bgm_Format_Check(soundContent.filePath);
                }
                else {
                    return false;
                }                
            }
            else if (correctLoudness <= -26)
            {
                // Between -30 and -26 the user is likewise asked to accept a quiet track;
                // answering No rejects it.
                string mes = ThemeMaker.Properties.Resources.Dialog_Err_Sound_BgmLowerVolume_Warning;
                string capt = ThemeMaker.Properties.Resources.Dialog_Err_Sound_BgmCaption;
                MessageBoxResult result = MessageBox.Show(mes, capt, MessageBoxButton.YesNo);
                if (result == MessageBoxResult.Yes)
                {
                    return Bgm_Format_Check(soundContent.filePath);
                }
                else
                {
                    return false;
                }                
            }            
            
            // A loudness strictly between -26 and -16 needs no question and goes directly to the
            // format checks.
            return Bgm_Format_Check(soundContent.filePath);
        }
        
        /**
         *  Bgmフォーマットチェック
         */
        public bool Bgm_Format_Check(string bgmName)
        {
            // 未設定
            if (bgmName.Equals(""))
            {
                // Each check in this method, starting with this empty path, shows a message and
                // returns false at the first failure. Later checks can therefore assume the
                // earlier ones passed. The extension test compares the result of
                // Mo.Common.GetExtension with "wav" exactly.
                string mes = ThemeMaker.Properties.Resources.Dialog_Err_Sound_BgmNotSetPath;
                string capt = ThemeMaker.Properties.Resources.Dialog_Err_Sound_BgmCaption;
                MessageBox.Show(mes, capt);
                return false;
            }

            // WAVファイルではない
            if (!Mo.Common.GetExtension(bgmName).Equals("wav"))
            {
                string mes = ThemeMaker.Properties.Resources.Dialog_Err_Sound_NotWav + " : " + bgmName;
                string capt = ThemeMaker.Properties.Resources.Dialog_Err_Sound_BgmCaption;
                MessageBox.Show(mes, capt);
                return false;
            }
            
            // ファイルがない
            if (!Mo.Common.IsExistFile(bgmName))
            {
                string mes = ThemeMaker.Properties.Resources.Dialog_Err_Sound_BgmNotExistPath + " : " + bgmName;
                string capt = ThemeMaker.Properties.Resources.Dialog_Err_Sound_BgmCaption;
                MessageBox.Show(mes, capt);
                return false;
            }
            
            // サイズチェック
            if(Mo.Common.GetFileSize(bgmName) >= MAX_BGM_SIZE)
            {
                // The limit is inclusive, so a file of exactly 11521000 bytes is rejected. Sizes
                // are shown in thousands of bytes using integer division: 11600500 bytes is shown
                // as "11600>11521kB".
                string fileSize = (Mo.Common.GetFileSize(bgmName) / 1000).ToString();
                string maxSize = (MAX_BGM_SIZE / 1000).ToString();
                string mes = ThemeMaker.Properties.Resources.Dialog_Err_Sound_BgmSizeOver + " (" + fileSize + ">" + maxSize + "kB)";
                string capt = ThemeMaker.Properties.Resources.Dialog_Err_Sound_BgmCaption;
                MessageBox.Show(mes, capt);
                return false;
            }
            
            // 音楽フォーマットチェック
            LibSoundBasic.SoundInfo soundInfo = new LibSoundBasic.SoundInfo();
            // From here on the header is read through SoundInfo, and a file it cannot parse is
            // reported as an unsupported WAV.
            bool result = soundInfo.ReadFile(bgmName);
            if (!result)
            {
                string mes = ThemeMaker.Properties.Resources.Dialog_Err_Sound_NotSupportedWav + " : " + bgmName;
                string capt = ThemeMaker.Properties.Resources.Dialog_Err_Sound_BgmCaption;
                MessageBox.Show(mes, capt);
                return false;
            }
            
            // チャンネル数チェック
            this.mBgmChannel = soundInfo.channel;
            // mBgmChannel is assigned before the range test, so it holds the file's channel count
            // even when the check fails. Se_Convert writes this field as the first value of the
            // archive.
            if (this.mBgmChannel <= 0 || this.mBgmChannel > 2)
            {
                string mes = ThemeMaker.Properties.Resources.Dialog_Err_Sound_OverChannel + " : " + bgmName;
                string capt = ThemeMaker.Properties.Resources.Dialog_Err_Sound_BgmCaption;
                MessageBox.Show(mes, capt);
                return false;
            }
            
            // ビットレートチェック
            if (soundInfo.bit != 16 && soundInfo.bit != 24 && soundInfo.bit != 32)
            {
                string mes = ThemeMaker.Properties.Resources.Dialog_Err_Sound_BitRateError + " : " + bgmName;
                string capt = ThemeMaker.Properties.Resources.Dialog_Err_Sound_BgmCaption;
                MessageBox.Show(mes, capt);
                return false;
            }
            
            // サンプリング周波数チェック
            if (soundInfo.sampleRate < 4000 || soundInfo.sampleRate > 48000)
            {
                // Rates from 4000 to 48000 Hz inclusive pass, for example 44100, while 3999 or
                // 96000 are rejected. The bit depth above must be exactly 16, 24 or 32.
                string mes = ThemeMaker.Properties.Resources.Dialog_Err_Sound_SampleRateError  + " : " + bgmName;
                string capt = ThemeMaker.Properties.Resources.Dialog_Err_Sound_BgmCaption;
                MessageBox.Show(mes, capt);
                return false;
            }

            // ループチェック
            bool isLoop = false;
            if (soundInfo.isLoop)
                isLoop = true;
            
            if (isLoop)
            {
                // ループが存在するが、領域が不正な場合
                uint loopEnd = soundInfo.loopEnd;
                uint sampleNum = soundInfo.sampleNum;
                // A loop end must lie inside the sample range: with 1000 samples, loopEnd 999
                // passes and 1000 is rejected. A file without any loop is accepted here, and
                // Bgm_Convert adds a loop to it later.
                if (loopEnd >= sampleNum)
                {
                    string mes = ThemeMaker.Properties.Resources.Dialog_Err_Sound_NotSupportedWav + " : " + bgmName;
                    string capt = ThemeMaker.Properties.Resources.Dialog_Err_Sound_BgmCaption;
                    MessageBox.Show(mes, capt);
                    return false;
                }
            }
            
            return true;
        }
        
        /**
         *  Seファイルデータチェック
         */
        private bool Se_Check()
        {
            // サイズチェック
            int sumFileSize = Check_SeSize();
            // The total counts the source WAV sizes of every changed effect (see Check_SeSize),
            // not the converted output. It is tested before any per-file check, and the limit is
            // inclusive, so exactly 641000 bytes already fails.
            if(sumFileSize >= MAX_SE_SIZE)
            {
                string fileSize = (sumFileSize / 1000).ToString();
                string maxSize = (MAX_SE_SIZE / 1000).ToString();
                string mes = ThemeMaker.Properties.Resources.Dialog_Err_Sound_SeSizeOver + " (" + fileSize + ">" + maxSize + "kB)";
                string capt = ThemeMaker.Properties.Resources.Dialog_Err_Sound_SeCaption;
                MessageBox.Show(mes, capt);
                return false;
            }
            
            // 各SEのチェック
            for (int i=1; i<(int) SoundType.MAX; i++)
            {
                // The loop starts at 1 to skip the BGM. ANIM entries are checked whenever they are
                // changed, whatever mIsEnableParapara holds. Each recorded size is cleared here so
                // Se_Convert can fill it again.
                this.mDataSize[i] = 0;                
                
                // 変更していなければチェック不要
                if (this.mData[i].isChange == false)
                    continue;
                
                // 設定されていない
                if (this.mData[i].filePath.Equals(""))
                {
                    string mes = ThemeMaker.Properties.Resources.Dialog_Err_Sound_SeNotSetPath;
                    string capt = ThemeMaker.Properties.Resources.Dialog_Err_Sound_SeCaption;
                    MessageBox.Show(mes, capt);
                    return false;
                }
            
                // WAVファイルではない
                if (!Mo.Common.GetExtension(this.mData[i].filePath).Equals("wav"))
                {
                    string mes = ThemeMaker.Properties.Resources.Dialog_Err_Sound_NotWav + " : " + this.mData[i].filePath;
                    string capt = ThemeMaker.Properties.Resources.Dialog_Err_Sound_SeCaption;
                    MessageBox.Show(mes, capt);
                    return false;
                }
                
                // ファイルがない
                if (!Mo.Common.IsExistFile(this.mData[i].filePath))
                {
                    string mes = ThemeMaker.Properties.Resources.Dialog_Err_Sound_SeNotExistPath + " : " + this.mData[i].filePath;
                    string capt = ThemeMaker.Properties.Resources.Dialog_Err_Sound_SeCaption;
                    MessageBox.Show(mes, capt);
                    return false;
                }
                
                // 音楽フォーマットチェック
                LibSoundBasic.SoundInfo soundInfo = new LibSoundBasic.SoundInfo();
                bool result = soundInfo.ReadFile(this.mData[i].filePath);
                if (!result)
                {
                    string mes = ThemeMaker.Properties.Resources.Dialog_Err_Sound_NotSupportedWav + " : " + this.mData[i].filePath;
                    string capt = ThemeMaker.Properties.Resources.Dialog_Err_Sound_SeCaption;
                    MessageBox.Show(mes, capt);
                    return false;
                }
                
                // These are the same header rules as for the BGM, except that the channel count
                // goes into a local and mBgmChannel is left untouched.
                int channel = soundInfo.channel;
                if (channel <= 0 || channel > 2)
                {
                    string mes = ThemeMaker.Properties.Resources.Dialog_Err_Sound_OverChannel + " : " + this.mData[i].filePath;
                    string capt = ThemeMaker.Properties.Resources.Dialog_Err_Sound_SeCaption;
                    MessageBox.Show(mes, capt);
                    return false;
                }
                
                // ビットレートチェック
                if (soundInfo.bit != 16 && soundInfo.bit != 24 && soundInfo.bit != 32)
                {
                    string mes = ThemeMaker.Properties.Resources.Dialog_Err_Sound_BitRateError + " : " + this.mData[i].filePath;
                    string capt = ThemeMaker.Properties.Resources.Dialog_Err_Sound_SeCaption;
                    MessageBox.Show(mes, capt);
                    return false;
                }
            
                // サンプリング周波数チェック
                if (soundInfo.sampleRate < 4000 || soundInfo.sampleRate > 48000)
                {
                    string mes = ThemeMaker.Properties.Resources.Dialog_Err_Sound_SampleRateError  + " : " + this.mData[i].filePath;
                    string capt = ThemeMaker.Properties.Resources.Dialog_Err_Sound_SeCaption;
                    MessageBox.Show(mes, capt);
                    return false;
                }
                
                // 音楽ループチェック
                if(i == (int) SoundType.SCROLL)
                {
                    // スクロールは、ループ再生が必須
                    mIsScrollLoop = 0;
                    // The scroll sound is the only effect that must contain a loop. mIsScrollLoop
                    // records the result as 0 or 1, and Se_Convert later writes it after the
                    // scroll settings.
                    if (soundInfo.isLoop)
                        mIsScrollLoop = 1;
                    
                    if (mIsScrollLoop == 0)
                    {
                        string mes = ThemeMaker.Properties.Resources.Dialog_Err_Sound_BgmNotLoop  + " : " + this.mData[i].filePath;
                        string capt = ThemeMaker.Properties.Resources.Dialog_Err_Sound_SeCaption;
                        MessageBox.Show(mes, capt);
                        return false;
                    }
                }
                else
                {
                    // ループ再生時のチェック 
                    if(soundInfo.isLoop)
                    {
                        // Every effect other than the scroll sound is rejected if it carries a
                        // loop.
                        string mes = ThemeMaker.Properties.Resources.Dialog_Err_Sound_SeHasLoop  + " : " + this.mData[i].filePath;
                        string capt = ThemeMaker.Properties.Resources.Dialog_Err_Sound_SeCaption;
                        MessageBox.Show(mes, capt);
                        return false;                        
                    }
                }
                
                // 決定音チェック
                if (i == (int) SoundType.ICON_DECIDE)
                {
                    uint sampleRate = soundInfo.sampleRate;
                    uint sampleNum = soundInfo.sampleNum;
                    // Duration is computed in whole milliseconds with integer division. For
                    // example, 144000 samples at 48000 Hz gives 3000 and passes, while 144048
                    // samples gives 3001 and is rejected. The sample-rate check above guarantees a
                    // divisor of at least 4000.
                    uint msec = (sampleNum * 1000) / sampleRate; 
                    if (msec > MAX_DECIDE_MSEC)
                    {
                        string mes = ThemeMaker.Properties.Resources.Dialog_Err_Sound_DesideSeSecOver  + " : " + this.mData[i].filePath;
                        string capt = ThemeMaker.Properties.Resources.Dialog_Err_Sound_SeCaption;
                        MessageBox.Show(mes, capt);
                        return false;
                    }
                }
            }            
            
            return true;
        }
        
        /**
         *  Bgmコンバート実行
         */
        public void Bgm_Convert(string outputFolder)
        {
            SoundContent soundContent = this.mData[(int) SoundType.BGM];
            // An unchanged BGM is skipped. The loudness and format checks are not run here; the
            // header is read again only to decide whether a loop must be added.
            if (soundContent.isChange == false)
                return;            
 
            //　リソースファイルを準備
            //
            // 音楽フォーマットチェック
            string tmp_bgmName = soundContent.filePath;
            LibSoundBasic.SoundInfo soundInfo = new LibSoundBasic.SoundInfo();
            bool result = soundInfo.ReadFile(tmp_bgmName);
            if (!result)
            {
                string mes = ThemeMaker.Properties.Resources.Dialog_Err_Sound_NotSupportedWav + " : " + tmp_bgmName;
                string capt = ThemeMaker.Properties.Resources.Dialog_Err_Sound_SeCaption;
                MessageBox.Show(mes, capt);
                return;
            }
            
            // ループ付きWAVでない場合はコピー作成
            if (!soundInfo.isLoop) {
                // A track without a loop is rewritten with a loop covering the whole sound, from
                // sample 0 to the last sample. For 1000 samples that gives loopStart 0 and loopEnd
                // 999, which also meets the loopEnd below sampleNum rule of Bgm_Format_Check. The
                // format fields are copied from the source header.
                LibSoundBasic.SaveSoundFile.CreateArg arg = new LibSoundBasic.SaveSoundFile.CreateArg();
                arg.sample       = (int)soundInfo.sampleNum;
                arg.offset       = 0;                                
                arg.channel      = soundInfo.channel;
                arg.sampleRate   = (int)soundInfo.sampleRate;
                arg.bits         = soundInfo.bit;
                arg.isLoop       = true;
                arg.loopStart    = 0;
                arg.loopEnd      = soundInfo.sampleNum-1;
            
                LibSoundBasic.SoundData sd = new LibSoundBasic.SoundData();
                sd.ReadFile(tmp_bgmName);
                string tmpPath = System.IO.Path.GetTempPath() + @"\" +  Mo.Common.GetFileNameOnly(tmp_bgmName);
                // sd[0] and sd[1] are passed as the channel data: mono files pass one, all others
                // pass two. Bgm_Format_Check limits the channel count to 1 or 2.
                if (soundInfo.channel == 1) {
                    LibSoundBasic.SaveSoundFile.CreateWaveFile(tmpPath,
                        sd[0], arg);
                }
                else {
                    LibSoundBasic.SaveSoundFile.CreateWaveFile(tmpPath,
                        sd[0], sd[1], arg);
                }
                // The temp copy keeps the source file name, and the chosen file itself is not
                // modified.
                bgmResourceFile = tmpPath;
            }
            else {
                bgmResourceFile = soundContent.filePath;
            }

            string inputFile = this.bgmResourceFile;
            string rootPath = App.tmakeRootPath;            
            ThemeBgmConverter bgmConv = new ThemeBgmConverter();
            // The converter writes into outputFolder. A failure only shows a message box, since
            // this method returns nothing.
            bool isConv = bgmConv.Convert(inputFile, outputFolder);
            if(!isConv)
            {
                string mes = ThemeMaker.Properties.Resources.Dialog_Err_Sound_BgmCaption;
                string capt = ThemeMaker.Properties.Resources.Dialog_Err_Header;
                MessageBox.Show(mes, capt);
            }
        }
        
        /**
         *  Seコンバート実行
         */
        private void Se_Convert()
        {
            // Starts at 1 because the BGM is handled by Bgm_Convert. Sizes are cleared first, so
            // every skipped entry is written to the archive with size 0.
            for (int i=1; i<(int) SoundType.MAX; i++)
            {
                this.mDataSize[i] = 0;                
                
                // 変更していなければ変換不要
                if (this.mData[i].isChange == false)
                    continue;
                
                // Animation sounds are converted only while mIsEnableParapara is not false; a null
                // value counts as enabled.
                if ( (i == (int) SoundType.ANIM1) ||
                     (i == (int) SoundType.ANIM2) ||
                     (i == (int) SoundType.ANIM3))
                {
                    // パラパラアニメが無効化されている場合はスキップ
                    if (this.mIsEnableParapara == false)
                        continue;
                }
                
                // 変換実行
                string inputFile = this.mData[i].filePath;
                // The output name comes from OUTPUT_NAME at the same index, so the archive step
                // and DeleteSoundTmpFile can find the file again. Both paths are quoted in the
                // argument, producing -o "<folder>\knySe_Scroll.bcwav" "<source>" for the scroll
                // sound.
                string outputFile = this.mOutputFolder + this.OUTPUT_NAME[i];
                string arg = "-o \"" + outputFile + "\" \"" + inputFile + "\"";
                string rootPath = App.tmakeRootPath;
                Mo.Common.Execute(rootPath + ADPCM_CONVERTER, arg, true, false);
                
                // 出力サイズチェック
                this.mDataSize[i] = Mo.Common.GetFileSize(outputFile);
            }
            
            // データを集約 
            string outputPath = this.mOutputFolder + "\\" + SE_ARCHIVE_NAME;
            // Archive layout, with every value a little-endian 4-byte field from BinaryWriter. It
            // begins with the BGM channel count and the BGM volume. Each effect then follows in
            // enum order: its size and volume, then its converted bytes if it was changed. The
            // scroll entry adds, before its bytes: volume-change flag, min, max, pitch-change
            // flag, min, max, wait flag, wait frames and loop flag. FileMode.Create replaces an
            // existing archive.
            FileStream fs = new FileStream(outputPath, FileMode.Create, FileAccess.Write);
            BinaryWriter writer = new BinaryWriter (fs);

            // サウンド再生チャンネル数を取得
            writer.Write(this.mBgmChannel);            
            
            // 出力先に取り込み
            writer.Write(this.mData[(int)SoundType.BGM].volume);  // BGM音量
            
            // 各サウンドを取り込み
            int index;
            // Header values go through writer, while the sound bytes go straight into fs. Both
            // target the same stream, so the file is the sequence of these writes in call order.
            index = (int) SoundType.ICON_SELECT;
            writer.Write(this.mDataSize[index]);                 // カーソル音サイズ
            writer.Write(this.mData[index].volume);               // カーソル音量
            // Only an isChange of true appends data. An unchanged entry contributes just its zero
            // size and its volume.
            if (this.mData[index].isChange == true)
            {
                string outputFile = this.mOutputFolder + this.OUTPUT_NAME[index];
                SetSoundData(outputFile, fs);
            }
            
            index = (int) SoundType.ICON_DECIDE;
            writer.Write(this.mDataSize[index]);                 // 決定音サイズ
            writer.Write(this.mData[index].volume);               // 決定音量
            if (this.mData[index].isChange == true)
            {
                string outputFile = this.mOutputFolder + this.OUTPUT_NAME[index];
                SetSoundData(outputFile, fs);
            }

            index = (int) SoundType.BTN_OK;
            writer.Write(this.mDataSize[index]);                 // ボタン決定音サイズ
            writer.Write(this.mData[index].volume);               // ボタン決定音量
            if (this.mData[index].isChange == true)
            {
                string outputFile = this.mOutputFolder + this.OUTPUT_NAME[index];
                SetSoundData(outputFile, fs);
            }
            
            index = (int) SoundType.BTN_CANCEL;
            writer.Write(this.mDataSize[index]);                 // ボタンキャンセル音サイズ
            writer.Write(this.mData[index].volume);               // ボタンキャンセル音量
            if (this.mData[index].isChange == true)
            {
                string outputFile = this.mOutputFolder + this.OUTPUT_NAME[index];
                SetSoundData(outputFile, fs);
            }

            index = (int) SoundType.SCROLL;
            writer.Write(this.mDataSize[index]);                             // スクロール音サイズ
            writer.Write(this.mData[index].volume);                           // スクロール音量
            // The nullable flags are written as int 1 or 0, and null is written as 0.
            int scrollVolumeChange = 0;
            if (this.mIsScrollVolume == true)
                scrollVolumeChange = 1;
            writer.Write(scrollVolumeChange);               // スクロール音ボリューム変更の有無
            writer.Write(this.mScrollVolumeMin);            // スクロール音ボリューム最低しきい値
            writer.Write(this.mScrollVolumeMax);            // スクロール音ボリューム最高しきい値
            
            int scrollPitchChange = 0;
            if (this.mIsScrollPitch == true)
                scrollPitchChange = 1;            
            writer.Write(scrollPitchChange);                   // スクロール音ピッチ変更の有無
            writer.Write(this.mScrollPitchMin);                // スクロール音ピッチ最低しきい値
            writer.Write(this.mScrollPitchMax);                // スクロール音ピッチ最高しきい値
    
            int scrollWaitChange = 0;
            if (this.mIsScrollWait == true)
                scrollWaitChange = 1;
            writer.Write(scrollWaitChange);                       // ループ時間を使用するか
            writer.Write(this.mScrollWaitFrame);                  // ループストップまでの待機時間
            // mIsScrollLoop is the value Se_Check set from the scroll file. It keeps its earlier
            // value whenever Se_Check did not examine the scroll sound.
            writer.Write(this.mIsScrollLoop);
            if (this.mData[index].isChange == true)
            {
                string outputFile = this.mOutputFolder + this.OUTPUT_NAME[index];
                SetSoundData(outputFile, fs);
            }
            
            index = (int) SoundType.ANIM1;
            writer.Write(this.mDataSize[index]);                 // 任意音1サイズ
            writer.Write(this.mData[index].volume);               // 任意音1量
            // Animation bytes are appended under the same parapara condition used in the
            // conversion loop, so a disabled animation has size 0 and no data.
            if (this.mData[index].isChange == true && this.mIsEnableParapara != false)
            {
                string outputFile = this.mOutputFolder + this.OUTPUT_NAME[index];
                SetSoundData(outputFile, fs);
            }
            
            index = (int) SoundType.ANIM2;
            writer.Write(this.mDataSize[index]);                 // 任意音2サイズ
            writer.Write(this.mData[index].volume);               // 任意音2量
            if (this.mData[index].isChange == true && this.mIsEnableParapara != false)
            {
                string outputFile = this.mOutputFolder + this.OUTPUT_NAME[index];
                SetSoundData(outputFile, fs);
            }
           
            index = (int) SoundType.ANIM3;
            writer.Write(this.mDataSize[index]);                 // 任意音3サイズ
            writer.Write(this.mData[index].volume);               // 任意音3量
            if (this.mData[index].isChange == true && this.mIsEnableParapara != false)
            {
                string outputFile = this.mOutputFolder + this.OUTPUT_NAME[index];
                SetSoundData(outputFile, fs);
            }
            
            index = (int) SoundType.WAKEUP;
            writer.Write(this.mDataSize[index]);                 // Wakeupモード音1サイズ
            writer.Write(this.mData[index].volume);               // Wakeupモード音1量
            if (this.mData[index].isChange == true)
            {
                string outputFile = this.mOutputFolder + this.OUTPUT_NAME[index];
                SetSoundData(outputFile, fs);
            }
             
            // Closing fs completes the archive. DeleteSoundTmpFile then removes the per-effect
            // .bcwav files so they do not remain beside it.
            fs.Close();
            writer.Close();
            
            // コンバート中に生成した tmpファイルを削除
            DeleteSoundTmpFile();           
        }
        
        /**
         * サウンドファイルを生成する過程で作成された tmpファイルを削除
         */
        private void DeleteSoundTmpFile()
        {
            // Builds each path from OUTPUT_NAME the same way Se_Convert did, and deletes whichever
            // converted effect files exist; entries never converted are simply not found.
            for (int i=0; i<(int) SoundType.MAX; i++)
            {
                string tmpFilePath = this.mOutputFolder + this.OUTPUT_NAME[i];
                if (Mo.Common.IsExistFile(tmpFilePath))
                {
                    Mo.Common.DeleteFile(this.mOutputFolder + this.OUTPUT_NAME[i]);
                }
            }         
        }

        /**
         *  アーカイブ削除
         */
        public void DeleteArchive()
        {
            // Uses the folder stored by Convert. Until Convert has run, mOutputFolder is null and
            // the path is just a backslash followed by the archive name.
            string tmpFilePath = this.mOutputFolder + "\\" + SE_ARCHIVE_NAME;
            if (Mo.Common.IsExistFile(tmpFilePath))
            {
                Mo.Common.DeleteFile(tmpFilePath);
            }        
        }
        
        /**
         *  ファイルをつなげる
         */
        private void SetSoundData(string outputFile, FileStream outputStream)
        {
            // ファイルを開く
            FileStream infs = new FileStream(outputFile, FileMode.Open, FileAccess.Read);
            
            // Reads the whole converted file into memory. The next step appends it to the archive
            // at the stream's current position, right after the size and volume just written for
            // it.
            int filesize = (int)infs.Length;
            byte[] data = new byte [filesize];
            infs.Read(data, 0, filesize);
            
            System.Console.WriteLine (outputFile + "(Size) " + filesize);
            
            outputStream.Write(data, 0, filesize);

            infs.Close();
        }
        
        /**
         * サウンドファイルの処理後のファイルサイズをチェック 
         */
        public int Check_SeSize()
        {
            int sumFileSize = 0;
            // Sums the source file sizes (filePath) of every effect whose isChange is true,
            // skipping index 0, the BGM. This is the total that Se_Check compares with
            // MAX_SE_SIZE.
            for (int i=1; i<(int) SoundType.MAX; i++)
            {
                // 変更していなければチェック不要
                if (this.mData[i].isChange == true)
                {
                    sumFileSize += Mo.Common.GetFileSize(this.mData[i].filePath);
                }
            }
            
            return sumFileSize;
        }
    }
}
