/*
 * Measures how loud a SoundData sounds. Each channel is passed through a high-shelf BiquadFilter
 * and then a high-pass one. The squared filtered samples are averaged, those means are summed over
 * the channels, and the total becomes a log value. getTargetVolumeRate turns the gap between two
 * such loudness values into a linear gain. Each BiquadFilter keeps its own input and output
 * history, and its setter clears that history, so a fresh pair is built for each channel and
 * configured before doFilter is called.
 */
using System;

namespace LibSoundBasic
{
	// ITU-R BS.1770規格に基づいて音声データの音量を算出する	
    public class LoudnessChecker
    {
		// ITU-R BS.1770規格に基づいて音声データの音量を算出する
        public double calcLoundness(SoundData data)
        {
			// Sum of the per-channel mean squares, with every channel weighted 1. Silence leaves
			// it at 0, and Log10(0) gives -Infinity below. Zero Samples makes the per-channel
			// division 0/0, so the result is NaN.
			double _totalMeanSquare = 0;
			
			for(int ch = 0; ch < data.ChannelNum; ch++)
			{
				// New filters for each channel, so the previous channel's x1/x2/y1/y2 history does
				// not carry over into this one.
				BiquadFilter _hs = new BiquadFilter();
				BiquadFilter _hp = new BiquadFilter();
			
				// スピーカー正面にいるように聞こえるように、少し高域を持ち上げる
				_hs.setHishelf(1500, 1.25, 4, data.SampleRate);
				// 低域方向のみ、人間に聞こえにくいので相対的に小さく扱う
				_hp.setHipass(50, 0.5, data.SampleRate);
				
				double[] _inData = new double[data.Samples];
				// Half the integer range of the sample width. For 16 bits, 256^2 / 2 = 32768, so a
				// raw value of -32768 maps to -1.0. Bit / 8 is integer division.
				double _bitConv = Math.Pow(256, data.Bit / 8) / 2;
                
				for (int i = 0; i < _inData.Length; i++)
				{
					// データを-1.0から1.0の値にしておく
					_inData[i] = (double)(data[ch][i] / _bitConv);
				}

				double[] _tmp = new double[data.Samples];
				double[] _result = new double[data.Samples];
				double _sumOfSquare = 0;
                
				for (int i = 0; i < _result.Length; i++)
				{
					_tmp[i] = 0;
					_result[i] = 0;
                    
					// The order matters: the shelf output feeds the high-pass, and each call moves
					// that filter's history on by one sample.
					_tmp[i] = _hs.doFilter(_inData[i]);
					_result[i] = _hp.doFilter(_tmp[i]);
                    
					// 補正したデータを2乗したものを足しこむ
					double _st = _result[i];
					_sumOfSquare += _st * _st;
				}
				
				// 全サンプル分で割る
				_totalMeanSquare += _sumOfSquare / _result.Length;
			}
			
			// 最終的な聴感音量を出す
			double _loundness = -0.691 + 10.0 * Math.Log10(_totalMeanSquare);
			
            return _loundness;
        }
		
		// 音量を取得する
		public double getTargetVolumeRate(double inputLoudness, double targetLoudness)
		{
			// 目標音量値を増幅係数に変換する
			double _diff = targetLoudness - inputLoudness;
			// Converts a decibel difference to an amplitude ratio. Target -23 and input -29 give a
			// diff of 6, and 10^(6/20) ≈ 1.995. An input louder than the target gives a rate below
			// 1.
			double _volRate = Math.Pow(10.0, _diff / 20.0);
			
			return _volRate;
		}
    }

	// Biquadフィルタのクラス
	public class BiquadFilter
	{
		/// <summary>
		/// With b0 = 1 and every other coefficient 0, a filter that has not been configured passes
		/// its input through unchanged.
		/// </summary>
		private double b0 = 1;
		
		/// <summary>
		/// x1 and x2 are the last two inputs, and y1 and y2 the last two outputs, used by the
		/// difference equation in doFilter.
		/// </summary>
		private double x1 = 0;
		private double x2 = 0;
		
		private double y1 = 0;
		private double y2 = 0;
		
		private double b1 = 0;
		private double b2 = 0;
		private double a1 = 0;
		private double a2 = 0;
		
		// データをフィルタする
		public double doFilter(double const_in)
		{
			// Biquadフィルタのアルゴリズム
			double _out = b0 * const_in + b1 * x1 + b2 * x2 - a1 * y1 - a2 * y2;
			 
			// The history shifts only after _out is computed. Shifting first would put the current
			// sample into the x1 term.
			x2 = x1;
            x1 = const_in;
             
            y2 = y1;
            y1 = _out;
             
            return _out;
		}
		
		// ハイシェルフ型フィルタを設定
		public void setHishelf(double freq, double q, double gain, double sampleRate)
		{
			// Exact equality: only a rate of exactly 48000 takes the fixed coefficients, and freq,
			// q and gain are then ignored.
			if(sampleRate == 48000)
			{
				// サンプリングレートが48000Hzの場合はあらかじめ一意に求めた係数を利用する
				b0 = 1.53512485958697;
				b1 = -2.69169618940638;
				b2 = 1.19839281085285;
				a1 = -1.69065929318241;
				a2 = 0.73248077421585;
				
				x1 = 0;
				x2 = 0;
				y1 = 0;
				y2 = 0;
				
				return;
			}
			
			// http://www.musicdsp.org/files/Audio-EQ-Cookbook.txt のCookBookを利用して計算する
			double _a = Math.Pow(10, gain / 40.0);
			// Radians per sample for the corner frequency: 1500 Hz at 44100 Hz gives about 0.2137.
			double _w0 = freq2rad(freq, sampleRate);
			
			double _sin = Math.Sin(_w0);
			double _cos = Math.Cos(_w0);
			// With q 1.25, _beta = sqrt(2.5) ≈ 1.581. It scales the sin term in both the numerator
			// and the denominator.
			double _beta = Math.Sqrt(2 * q);
			double _tmp1 = _a + 1.0 - (_a - 1.0) * _cos + _beta * _sin;
			double _tmp2 = _beta * _sin;
			
			// Every coefficient is divided by _tmp1, which makes the leading denominator
			// coefficient 1, so doFilter can leave it out.
			a1 = 2.0 * (_a - 1.0 - (_a + 1.0) * _cos) / _tmp1;
			a2 = (_a + 1.0 - (_a - 1.0) * _cos - _tmp2) / _tmp1;
			
			b0 = _a * (_a + 1.0 + (_a - 1.0) * _cos + _tmp2) / _tmp1;
			b1 = -2.0 * _a * (_a - 1.0 + (_a + 1.0) * _cos) / _tmp1;
			b2 = _a * (_a + 1.0 + (_a - 1.0) * _cos - _tmp2) / _tmp1;
			
			x1 = 0;
			x2 = 0;
			y1 = 0;
			y2 = 0;
		}
		
		// ハイパスフィルタを設定
		public void setHipass(double freq, double q, double sampleRate)
		{
			// Same exact-48000 shortcut as the shelf. freq and q are ignored on this path.
			if(sampleRate == 48000)
			{
				// サンプリングレートが48000Hzの場合はあらかじめ一意に求めた係数を利用する
				b0 = 1;
				b1 = -2;
				b2 = 1;
				a1 = -1.99004745483398;
				a2 = 0.99007225036621;
				
				x1 = 0;
				x2 = 0;
				y1 = 0;
				y2 = 0;
				
				return;
			}
			
			// http://www.musicdsp.org/files/Audio-EQ-Cookbook.txt のCookBookを利用して計算する
			double _w0 = freq2rad(freq, sampleRate);
			
			double _sin = Math.Sin(_w0);
			double _cos = Math.Cos(_w0);
			// alpha sets the resonance from q. With q 0.5, alpha equals sin(w0).
			double _alpha = _sin / (2.0 * q);
			double _tmp = 1.0 + _alpha;
			
			a1 = -2.0 * _cos / _tmp;
			a2 = (1.0 - _alpha) / _tmp;
			
			// b0 and b2 are equal and b1 is -2 * b0, so a constant input sums to zero and DC is
			// removed.
			b0 = (1.0 + _cos) / 2.0 / _tmp;
			b1 = -(_cos + 1.0) / _tmp;
			b2 = (1.0 + _cos) / 2.0 / _tmp;
			
			x1 = 0;
			x2 = 0;
			y1 = 0;
			y2 = 0;
		}
		
		// 周波数から角周波数を計算する
		private double freq2rad(double freq, double sampleRate)
		{
			// Hertz to radians per sample: 2π * freq / sampleRate.
			return 2.0 * Math.PI * freq / sampleRate;
		}
	}
}
