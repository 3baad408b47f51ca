/*
 * Loads a 16-bit PCM WAV file into memory, draws its waveform into a WPF Polyline, and plays files
 * through MediaPlayer. Load reads the format fields and samples from fixed header offsets and sets
 * m_IsLoad once they are stored. Draw and Play rely on that loaded state. Instance playback uses a
 * per-object player, while the static PlayWavFile and StopWavFile share one player for the whole
 * process.
 */
using System;
using System.IO;

using System.Windows.Media;
using System.Windows.Shapes;

namespace Mo
{
    class Wav
    {
        /// <summary>
        /// Each instance has its own player, used by Play and Stop.
        /// </summary>
        MediaPlayer m_Player = new MediaPlayer();

        bool _isLoad;
        public bool m_IsLoad
        {
            get { return _isLoad; }

            set { _isLoad = value; }
        }

        short[] _waveform;
        public short[] m_Waveform
        {
            get { return _waveform; }

            set { _waveform = value; }
        }

        /* サンプル数 */
        int _length;
        public int m_Length
        {
            get { return _length; }

            set { _length = value; }
        }

        /* 標本化周波数 */
        int _fs;
        public int m_Fs
        {
            get { return _fs; }

            set { _fs = value; }
        }

        /* 量子化ビット数 */
        int _bits;
        public int m_Bits
        {
            get { return _bits; }

            set { _bits = value; }
        }

        /* チャンネル数 */
        int _ch;
        public int m_Ch
        {
            get { return _ch; }

            set { _ch = value; }
        }

        string _file;
        public string m_File
        {
            get { return _file; }

            set { _file = value; }
        }

        /* コンストラクタ */
        public Wav()
        {
            m_IsLoad = false;
        }

        /* wavファイルの読み込み */
        public void Load(string filename)
        {
            m_File = filename;

            // The whole file is read into memory at once.
            FileStream fs = new FileStream(filename, FileMode.Open, FileAccess.Read);

            Byte[] buff = new Byte[fs.Length];

            int readSize = fs.Read(buff, 0, (int)fs.Length);

            char[] RIFF = new char[4];
            RIFF[0] = (char)buff[0]; RIFF[1] = (char)buff[1]; RIFF[2] = (char)buff[2]; RIFF[3] = (char)buff[3];

            // Fields are taken from a fixed 44-byte header with fmt at offset 12 and the data
            // chunk header at 36. No chunk search is done, and the tags read into char arrays are
            // not compared.
            int size = BitConverter.ToInt32(buff, 4);

            char[] WAVE = new char[4];
            WAVE[0] = (char)buff[8]; WAVE[1] = (char)buff[9]; WAVE[2] = (char)buff[10]; WAVE[3] = (char)buff[11];

            char[] fmt = new char[4];
            fmt[0] = (char)buff[12]; fmt[1] = (char)buff[13]; fmt[2] = (char)buff[14]; fmt[3] = (char)buff[15];

            int fmtSize = BitConverter.ToInt32(buff, 16);

            short FormatID = BitConverter.ToInt16(buff, 20);
            short Channel = BitConverter.ToInt16(buff, 22);
            int SampleingRate = BitConverter.ToInt32(buff, 24);
            int DataSpeed = BitConverter.ToInt32(buff, 28);
            short BlockSize = BitConverter.ToInt16(buff, 32);
            short BitNum = BitConverter.ToInt16(buff, 34);

            char[] data = new char[4];
            data[0] = (char)buff[36]; data[1] = (char)buff[37]; data[2] = (char)buff[38]; data[3] = (char)buff[39];

            int dataSize = BitConverter.ToInt32(buff, 40);

            m_Ch = Channel;
            m_Fs = SampleingRate;
            m_Bits = BitNum;
            // Counts 16-bit samples across all channels. A data chunk of 88200 bytes gives 44100
            // samples, and stereo frames stay interleaved in m_Waveform.
            m_Length = dataSize / 2;

            m_Waveform = new short[m_Length];

            for (int i = 0; i < m_Length; i++)
            {
                m_Waveform[i] = BitConverter.ToInt16(buff, 44 + i * 2);
            }

            fs.Close();

            // Set only after every sample has been copied, so an exception during parsing leaves
            // it unchanged.
            m_IsLoad = true;
        }

        /// <summary>
        /// Maps each x from 0 to width-1 onto one sample, so width has to be at least 2 because
        /// width - 1 is a divisor.
        /// </summary>
        public void Draw(ref Polyline graph, int width, int height)
        {
            graph.Points.Clear();

            for (int i = 0; i < width; i++)
            {
                // The step is integer-divided before scaling. With 1000 samples and width 101, the
                // step is 10, and the last x asks for 1000, which is clamped to 999.
                int rate = Math.Min(m_Length / (width - 1) * i, m_Length - 1);
                // Zero maps to height/2. With height 200, a sample of 32767 maps to 200 and -32768
                // to 0, so positive samples draw toward the bottom of the canvas.
                int wave = m_Waveform[rate] * height / 2 / 32767 + height / 2;
                graph.Points.Add(new System.Windows.Point(i, wave));
            }
        }

        public void Play()
        {
            if ( Common.IsExistFile( m_File ) ){
                // UriKind.Absolute makes the Uri constructor reject a relative m_File.
                m_Player.Open(new System.Uri(m_File, System.UriKind.Absolute));
                m_Player.Play();
            }
        }

        public void Stop()
        {
            m_Player.Stop();
        }

        /// <summary>
        /// One static player is shared by every PlayWavFile call, so starting a new file replaces
        /// whatever it was playing.
        /// </summary>
        private static MediaPlayer m_PlayerWav = new MediaPlayer();
        public static void PlayWavFile(string file, double volume)
        {
            // Debug builds reject volumes outside 0 to 2.
            System.Diagnostics.Debug.Assert(volume >= 0.0 && volume <= 2.0);

            if (Common.IsExistFile(file))
            {
                m_PlayerWav.Open(new System.Uri(file, System.UriKind.Absolute));
                m_PlayerWav.Volume = volume;
                m_PlayerWav.Play();
            }
        }
        public static void PlayWavFile(string file)
        {
            PlayWavFile( file, 1.0 );
        }

        public static void StopWavFile()
        {
            m_PlayerWav.Stop();
        }
    }
}
