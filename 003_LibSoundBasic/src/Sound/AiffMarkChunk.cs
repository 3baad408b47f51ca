namespace LibSoundBasic.Sound
{
	/// <summary>
	/// MARKチャンクの情報を格納するクラス
	/// </summary>
	public class AiffMarkChunk
	{
		private long mMarkerNum;
		private AiffMarker[] mMarkerList;

		private bool mFlag;

		/// <summary>
		/// 読み込んだMarkerの数を返す
		/// </summary>
		public long markerNum { get { return mMarkerNum; } }
		/// <summary>
		/// 読み込みの成功、失敗を返す
		/// </summary>
		public bool flag { get { return mFlag; } }
		/// <summary>
		/// マーカー情報を格納した配列を返す
		/// </summary>
		public AiffMarker[] markerList { get { return mMarkerList; } }

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="buffer">
		/// MARKチャンクから取得したバイナリデータの保管されているバッファ
		/// </param>
		public AiffMarkChunk(byte[] buffer)
		{
			mFlag = false;

			// 1-2:マーカーの数
			this.mMarkerNum = 0;
			// A buffer under 2 bytes yields zero markers rather than an exception.
			if (buffer.Length >= 2)
			{
				this.mMarkerNum = Utility.ConvertByteArrayToLong(
					buffer, 0, 2, Utility.EndianType.BIG_ENDIAN);
			}

			// 3-　:マーカー構造体
			this.mMarkerList = new AiffMarker[mMarkerNum];

			int ofs = 0;
			for (int i = 0; i < mMarkerNum; i++)
			{
				// バッファ内に収まっているマーカーのみを読み込む
				int _pos = 2 + ofs;
				// The marker header (7 bytes) and its text length byte at offset +6 have to fit;
				// the list is cut at the first marker that does not.
				if (_pos + 7 > buffer.Length || _pos + 7 + buffer[_pos + 6] > buffer.Length)
				{
					this.mMarkerNum = i;
					System.Array.Resize(ref this.mMarkerList, i);
					break;
				}
				this.mMarkerList[i] = new AiffMarker(buffer, (2 + ofs));
				// Markers are packed back to back, so each size moves to the next one.
				ofs += (int)mMarkerList[i].markerSize;
			}

			this.mFlag = true;
		}

		/// <summary>
		/// MARKチャンクの各マーカー情報を格納するクラス
		/// </summary>
		public class AiffMarker
		{
			private ushort mId;
			private long mPosition;
			private string mText;
			private long mMarkerSize;

			/// <summary>
			/// マーカーのIDを返す
			/// </summary>
			public ushort id { get { return mId; } }
			/// <summary>
			/// 該当マーカーの存在するポジションを返す
			/// </summary>
			public long position { get { return mPosition; } }
			/// <summary>
			/// 該当マーカーに紐づけられたラベルを返す
			/// </summary>
			public string text { get { return mText; } }
			/// <summary>
			/// マーカー自身のサイズを返す。ファイルの読み取り時に使用
			/// </summary>
			public long markerSize { get { return mMarkerSize; } }

			/// <summary>
			/// コンストラクタ
			/// </summary>
			/// <param name="buffer">
			/// MARKチャンクから取得したバイナリデータの保管されているバッファ
			/// </param>
			/// <param name="offset">
			/// バッファ内でのこのチャンナルの情報の開始オフセット
			/// </param>
			public AiffMarker(byte[] buffer, int offset)
			{
				// 2バイトのmarkerID
				this.mId = (ushort)Utility.ConvertByteArrayToLong(buffer, offset, 2, Utility.EndianType.BIG_ENDIAN);

				// 4バイトのposition
				this.mPosition = Utility.ConvertByteArrayToLong(buffer, (offset + 2), 4, Utility.EndianType.BIG_ENDIAN);

				// ラベルは前半1バイトにサイズが格納されているので取り出しておく
				long _textLength = Utility.ConvertByteArrayToLong(buffer, (offset + 6), 1, Utility.EndianType.BIG_ENDIAN);

				// テキスト部分の切り出し
				Utility.GetByteStringFromChar(buffer, (offset + 7), (int)_textLength, out mText);

				// mMarkerSizeを計算する
				// MarkerのID(2byte) + Positionサイズ(4byte) + MarkerText長の1バイト = 7バイト
				// Markerテキスト＋Null文字で偶数になるようにしながら足していく
				if (_textLength % 2 == 0)
				{
					// Keeps each marker an even size: ID, position, length byte, text and padding,
					// e.g. text length 4 makes 12 bytes.
					this.mMarkerSize = 7 + _textLength + 1;
				}
				else
				{
					// An odd text length plus its length byte is already even, e.g. length 5 makes
					// 6 + 5 + 1 = 12 bytes.
					this.mMarkerSize = 6 + _textLength + 1;
				}
			}
		}
	}
}
