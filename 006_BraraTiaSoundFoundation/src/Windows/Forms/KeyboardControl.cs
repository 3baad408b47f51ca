/*
 * Draws a horizontal piano keyboard for a range of keys and turns left-button presses and drags
 * into KeyOn and KeyOff events. A static table gives each of the 12 keys of an octave two layouts
 * in abstract units: an upper band where every key has the same width, and a lower band where only
 * white keys have width. CalcUnitsInRect scales both layouts to the client width and caches the
 * results, and painting and ClipHorizontal hit testing both walk those cached widths. Painting
 * highlights SelectedKey, which a press also updates, while activeKey tracks the sounding key so
 * one KeyOff follows each KeyOn.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace BraraTia.SoundFoundation.Windows.Forms
{
	public class KeyboardControl : UserControl
	{
        #region static members

        /// <summary>
        /// Horizontal extent of one key within an octave: Upper fields for the band where black
        /// keys are drawn, Lower fields for the band below it.
        /// </summary>
        private struct KeyShape
        {
            public int UpperX;
            public int UpperW;
            public int LowerX;
            public int LowerW;

            public KeyShape(int upperX, int upperW, int lowerX, int lowerW)
            {
                this.UpperX = upperX;
                this.UpperW = upperW;
                this.LowerX = lowerX;
                this.LowerW = lowerW;
            }
        };

        private static readonly KeyShape[] KeyboardShape;
        private static readonly int Unit;

        static KeyboardControl()
		{
            // Both layouts span 144 units per octave: twelve upper widths of 12, and lower widths
            // 20+20+20+21+21+21+21 over the seven white keys. Black keys get lower width 0 and
            // share the lower origin of the following white key, so any key's lower origin can
            // serve as the end boundary of the key before it.
            KeyboardShape = new KeyShape[12];
            KeyboardShape[0] = new KeyShape(0, 12, 0, 20);      //C
            KeyboardShape[1] = new KeyShape(12, 12, 20, 0);     //D flat
            KeyboardShape[2] = new KeyShape(24, 12, 20, 20);    //D
            KeyboardShape[3] = new KeyShape(36, 12, 40, 0);     //E flat
            KeyboardShape[4] = new KeyShape(48, 12, 40, 20);    //E
            KeyboardShape[5] = new KeyShape(60, 12, 60, 21);    //F
            KeyboardShape[6] = new KeyShape(72, 12, 81, 0);     //G flat
            KeyboardShape[7] = new KeyShape(84, 12, 81, 21);    //G
            KeyboardShape[8] = new KeyShape(96, 12, 102, 0);    //A flat
            KeyboardShape[9] = new KeyShape(108, 12, 102, 21);  //A
            KeyboardShape[10] = new KeyShape(120, 12, 123, 0);  //B flat
            KeyboardShape[11] = new KeyShape(132, 12, 123, 21); //B
            // Octave width in units, added once per octave by the origin getters.
            Unit = 12 * 12;
        }
        #endregion

        #region public members

        public KeyboardControl()
            : this(0, 128)
		{
		}

		/// <summary>
		/// keyMin is the first key and keyLen the count; keys run up to but not including m_keyLim.
		/// The default constructor covers keys 0 to 127.
		/// </summary>
		public KeyboardControl(
            int keyMin,
            int keyLen)
		{
			this.m_keyMin= keyMin;
			this.m_keyLen= keyLen;
			this.m_keyLim= this.m_keyMin + this.m_keyLen;

			// Collects the white keys of the range in ascending order; blkKeyIndex holds these,
			// and blkKeyWidth is indexed in step with it.
			System.Collections.ArrayList wba= new System.Collections.ArrayList();

			for(int k= this.m_keyMin; k < this.m_keyLim; ++k)
			{
				if(!IsWhiteKey(k)) continue;
				wba.Add(k);
			}
			this.blkKeyIndex = (int[])wba.ToArray(typeof(int));

			InitializeComponent();

			SetStyle(ControlStyles.AllPaintingInWmPaint,true);
			SetStyle(ControlStyles.DoubleBuffer, true);
		}

		/// <summary>
		/// Returns the per-key upper-band widths for the current client width. The array is the
		/// field itself and is replaced, not updated, when the width changes.
		/// </summary>
		public int[] GetKeyboardWidthArray()
		{
			CalcUnitsInRect(this.ClientRectangle.Width);
			return this.whtKeyWidth;
		}

        public event KeyboardEventHandler KeyOn;
        public void OnKeyOn(KeyboardEventArgs e)
        {
            if (KeyOn != null)
            {
                KeyOn(this, e);
            }
        }

        public event KeyboardEventHandler KeyOff;
        public void OnKeyOff(KeyboardEventArgs e)
        {
            if (KeyOff != null)
            {
                KeyOff(this, e);
            }
        }

        #endregion

        #region private members

        private void InitializeComponent()
		{
			
			// 
			// KeyboardControl
			// 
			this.Name = "KeyboardControl";
			this.MouseUp += new System.Windows.Forms.MouseEventHandler( this.KeyboardControl_MouseUp );
			this.Paint += new System.Windows.Forms.PaintEventHandler(this.KeyboardControl_Paint);
			this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.KeyboardControl_MouseMove);
			this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.KeyboardControl_MouseDown);

		}


		/// <summary>
		/// Pitch classes 1, 3, 6, 8 and 10 are the black keys. A negative key leaves a negative
		/// remainder and so counts as white.
		/// </summary>
		private bool IsWhiteKey(int k)
		{
			k %= 12;
			switch(k)
			{
				case	1:
				case	3:
				case	6:
				case	8:
				case	10:
					return false;
			}
			return true;
		}

		private int GetUpperBlackOrigin(int key)
		{
			// Example: key 61 gives 61/12 = 5 octaves, 5*144 = 720, plus UpperX 12 = 732.
			return key / 12 * KeyboardControl.Unit + KeyboardControl.KeyboardShape[key % 12].UpperX;
		}

		private int GetUpperBlackWidth(int key)
		{
			return KeyboardControl.KeyboardShape[key % 12].UpperW;
		}

		private int GetLowerBlackOrigin(int key)
		{
			return key / 12 * KeyboardControl.Unit + KeyboardControl.KeyboardShape[key % 12].LowerX;
		}

		private int GetLowerBlackWidth(int key)
		{
			return KeyboardControl.KeyboardShape[key % 12].LowerW;
		}

		private int m_keyMin;
		private int m_keyLen;
		private int m_keyLim;

		private int[] blkKeyIndex;
		private int[] whtKeyWidth;

		/// <summary>
		/// -1 matches no real width, so the first call always computes the arrays.
		/// </summary>
		private int m_calcWidth= -1;


		/// <summary>
		/// The range fields are fixed after construction, so the client width is the only thing the
		/// cached arrays depend on.
		/// </summary>
		private void CalcUnitsInRect(int clientWidth)
		{
			if(this.m_calcWidth == clientWidth) return;
			this.m_calcWidth= clientWidth;

			int blkWid0= GetLowerBlackOrigin(this.m_keyMin);
			// Total lower span of the range in units, mapped onto the whole client width. For keys
			// 0..128 it is 10*144 + 102 - 0 = 1542, so a 1542-pixel control gets one pixel per
			// unit. If the two lower origins are equal this is zero and the divisions below throw.
			int blkWid1= GetLowerBlackOrigin(this.m_keyLim) - blkWid0;

			this.whtKeyWidth= new int[this.m_keyLen];

			int oPos= GetLowerBlackOrigin(this.m_keyMin);
			for(int k= 0; k < this.m_keyLen; ++k)
			{
				// Each key runs from its own upper origin to the next key's; the first starts at
				// the lower origin of m_keyMin and the last ends at the lower origin of m_keyLim,
				// so this row lines up with the white keys at both ends.
				int nPos= k < this.m_keyLen - 1
					? GetUpperBlackOrigin(k + this.m_keyMin + 1)
					: GetLowerBlackOrigin(k + this.m_keyMin + 1);
				// Each boundary is scaled and floored separately before subtracting, so rounding
				// does not accumulate and the widths add up exactly to the scaled span.
				this.whtKeyWidth[k]= nPos * clientWidth / blkWid1 - oPos * clientWidth / blkWid1;
				oPos= nPos;
			}

			this.blkKeyWidth = new int[this.blkKeyIndex.Length];
			for(int k= 0; k < this.blkKeyIndex.Length; ++k)
			{
				int door= GetLowerBlackOrigin(this.blkKeyIndex[k]);
				int waei= GetLowerBlackWidth(this.blkKeyIndex[k]);
				// Same per-boundary rounding over each white key's lower extent.
				this.blkKeyWidth[k]=(door+ waei)* clientWidth / blkWid1 - door* clientWidth / blkWid1;
			}
		}

		private int VisibleBlackHeight
		{
			get
			{
				// Height of the black-key band, e.g. 90 pixels gives 60.
				return this.ClientRectangle.Height * 2 / 3;
			}
		}

		private void KeyboardControl_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			CalcUnitsInRect(this.ClientRectangle.Width);

			// Everything is drawn into an off-screen bitmap and copied to the screen in one step.
			Image image = new Bitmap(this.ClientRectangle.Width, this.ClientRectangle.Height, e.Graphics);
			Graphics g = Graphics.FromImage(image);

			int wPos= 0;
			StringFormat sf= new StringFormat(StringFormat.GenericDefault);
			sf.Alignment = StringAlignment.Center;

			// First pass: white keys at full height, side by side, filled black when selected.
			for(int k= 0; k < this.blkKeyWidth.Length; ++k)
			{
				Brush tsu= Brushes.White;
				if(blkKeyIndex[k]== this.m_SelectedKey)
				{
					tsu= Brushes.Black;
				}
				g.FillRectangle(tsu, wPos,0, this.blkKeyWidth[k],this.ClientRectangle.Height);

				// Labels each C except key 0 with key/12 - 1, so key 60 shows 4.
				if(blkKeyIndex[k] % 12 == 0 && blkKeyIndex[k] != 0)
				{
					g.DrawString((blkKeyIndex[k]/ 12- 1).ToString(), this.Font , Brushes.Blue
						, new Rectangle(wPos, this.ClientRectangle.Height - Font.Height- 2, this.blkKeyWidth[k] -1, Font.Height), sf);
				}

				g.DrawRectangle(Pens.Gray, wPos,0, this.blkKeyWidth[k] - 1,this.ClientRectangle.Height - 1);
				wPos+= this.blkKeyWidth[k];
			}

			wPos= 0;
			int blkHei= this.VisibleBlackHeight;
			// Second pass advances over every key by its upper-band width but draws only black
			// keys, over the top band, outlined in white to separate them from neighbours.
			for(int k= 0; k < this.m_keyLen; ++k)
			{
				if(!IsWhiteKey(k + m_keyMin))
				{
					g.DrawLine(Pens.White, wPos - 1, 1, wPos - 1, blkHei);
					g.DrawLine(Pens.White, wPos - 1, blkHei, wPos + this.whtKeyWidth[k], blkHei);
					g.DrawLine(Pens.White, wPos + this.whtKeyWidth[k], 1, wPos + this.whtKeyWidth[k], blkHei);
					g.FillRectangle(Brushes.Black, wPos, 0, this.whtKeyWidth[k], blkHei);

					if(k+ m_keyMin == this.m_SelectedKey)
					{
						int wid= this.whtKeyWidth[k]- 2;
						int hei= blkHei- 2;
						// The white inset is skipped when the key is too narrow or short to hold
						// it.
						if(wid > 0 && hei > 0)
						{
							g.FillRectangle(Brushes.White, wPos + 1, 1,
								wid,
								hei);
						}
					}
				}
				wPos+= this.whtKeyWidth[k];
			}

			e.Graphics.DrawImage(image, new Point(0, 0));
			g.Dispose();
			image.Dispose();
		}

		/// <summary>
		/// Setting the property repaints; the field starts at key 60.
		/// </summary>
		private int m_SelectedKey= 60;
		public int SelectedKey
		{
			set
			{
				this.m_SelectedKey= value;
				this.Invalidate();
			}
			get
			{
				return this.m_SelectedKey;
			}
		}

		public class KeyboardEventArgs : EventArgs
		{
			public int Key
			{
				get
				{
					return this.key;
				}
				set
				{
					this.key = value;
				}
			}
			private int key;
			public KeyboardEventArgs(int key)
			{
				this.Key = key;
			}
		}

		private int[] blkKeyWidth;

		/// <summary>
		/// Key currently sounding, or -1 when none; setting it repaints.
		/// </summary>
		private int ActiveKey
		{
			get
			{
				return this.activeKey;
			}
			set
			{
				this.activeKey = value;
				this.Invalidate();
			}
		}
		int activeKey = -1;
		
		/// <summary>
		/// KeyOn handlers run before ActiveKey and m_SelectedKey change, so they still see the
		/// previous values. The field write relies on the repaint the ActiveKey setter already
		/// requested.
		/// </summary>
		private void DoKeyOn(int key)
		{
			this.OnKeyOn(new KeyboardEventArgs(key));
			this.ActiveKey = key;
			this.m_SelectedKey = key;
		}

		private void DoKeyOff()
		{
			// Repeated calls after the key is released raise nothing.
			if (activeKey != -1)
			{
				this.OnKeyOff(new KeyboardEventArgs(activeKey));
				this.ActiveKey = -1;
			}
		}

		/// <summary>
		/// In the upper band a point is matched against every key's upper width, below it against
		/// white keys only. A point past the right edge gives the last key walked; a negative x
		/// gives the first.
		/// </summary>
		private int ClipHorizontal(int mHorz, int mVert)
		{
			if(mVert < this.VisibleBlackHeight)
			{
				int pos= 0;
				for(int j= 0; j < this.whtKeyWidth.Length; ++j)
				{
					if(mHorz < pos + this.whtKeyWidth[j]) return j + this.m_keyMin;
					pos+= this.whtKeyWidth[j];
				}
				return this.m_keyMin + this.whtKeyWidth.Length - 1;
			}

            int kx = 0;
			for(int d= 0; d < this.blkKeyWidth.Length; ++d)
			{
				if(mHorz < kx + this.blkKeyWidth[d]) return this.blkKeyIndex[d];
				kx+= this.blkKeyWidth[d];
			}
            return this.blkKeyIndex[this.blkKeyIndex.Length - 1];
		}

        private void KeyboardControl_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if ((MouseButtons.Left & e.Button) != 0)
            {
                int wKey;
                wKey = this.ClipHorizontal(e.X, e.Y);
                this.DoKeyOn(wKey);
                // Capture keeps mouse events coming while the pointer is dragged outside the
                // control.
                this.Capture = true;
            }
		}

		private void KeyboardControl_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if((MouseButtons.Left & e.Button)!= 0) 
			{
				this.DoKeyOff();
			}
		}

		private void KeyboardControl_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// Losing focus ends any sounding key and drops capture.
			if(!this.ContainsFocus)
			{
				this.DoKeyOff();
				this.Capture= false;
				return;
			}
			if((MouseButtons.Left & e.Button)!= 0)
			{
                int wKey;
                wKey = this.ClipHorizontal(e.X, e.Y);
                // Dragging onto another key releases the old one and presses the new one; moving
                // within the same key raises nothing.
                if (wKey != this.activeKey)
                {
                    this.DoKeyOff();
                    this.DoKeyOn(wKey);
                }
                this.Capture = true;
            }
        }

        #endregion

        public delegate void KeyboardEventHandler(object s, KeyboardEventArgs e);
    }
}
