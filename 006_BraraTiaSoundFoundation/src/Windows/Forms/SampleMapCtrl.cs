/*
 * Lays out and edits a sample map: a strip of key regions along the top, with a column of velocity
 * regions under each one. The x positions come from the per-key pixel Widths, and the y positions
 * come from the m_VelocityPositions table. UpdateInfos turns ItemsSource.Items into a linked chain
 * of KeyRegionInfo objects, fills key gaps with blank infos whose Region is null, and rebuilds the
 * selection against the new chain. The operator objects, one of which is current, hit-test through
 * Collision and write their edits back to ItemsSource. Widths must be assigned before a source
 * that has items is laid out, because every bound is computed from it.
 */
using System;
using System.IO;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;

using BraraTia.SoundFoundation.Projects;


namespace BraraTia.SoundFoundation.Windows.Forms
{
	/// <summary>
	/// KeyRegion 設定用ユーザーコントロールです。
	/// </summary>
	/// <threadsafety static="true" instance="false"/>
	public partial class SampleMapCtrl : OperatableControl
	{
		#region Const Fields

		/// <summary>
		/// Height of the key strip at the top of the control; key region bounds use it as their
		/// height, and the velocity scale fills the rest.
		/// </summary>
		private const int DefaultVelocityMarginPx = 16;
		/// <summary>
		/// Number of velocity steps, 0 to 127; Collision treats a Maximum of VelocityStage - 1 as
		/// the top of the scale.
		/// </summary>
		private const int DefaultVelocityStage = 128;

		#endregion

		#region Events

		/// <summary>
		/// リージョンの選択が変わったときに発生します。
		/// </summary>
		public event EventHandler SelectChanged;

		/// <summary>
		/// ItemsSource プロパティにリストが設定された時に発生します。
		/// </summary>
		public event EventHandler ItemsSourceChanged;

		/// <summary>
		/// 別のリージョンからドロップされた場合に発生します。
		/// </summary>
		public event DroppedEventHandler Dropped;

		#endregion

		#region Fields

		/// <summary>
		/// When false, DrawKeyRegion returns at once, so neither key nor velocity regions are
		/// painted.
		/// </summary>
		private bool m_ShowVelocityRegion = true;

		#region 描画

		/// <summary>
		/// Also the lowest y that the tooltip may be placed at, so the tooltip never covers the key
		/// strip.
		/// </summary>
		private int m_VelocityMarginPx = DefaultVelocityMarginPx;       // ベロシティエリアの下部マージン
		private int m_VelocityStage = DefaultVelocityStage;             // ベロシティの段階数

		/// <summary>
		/// Whichever source is assigned here has its Updated event wired to OnItemsSourceUpdated by
		/// the ItemsSource setter.
		/// </summary>
		private ISampleMapItemsSource m_ItemsSource = null;

		/// <summary>
		/// KeyRegion のリスト情報
		/// </summary>
		private KeyRegionInfo[] m_KeyRegionInfos;

		#region オペレータ

		/// <summary>
		/// 標準オペレータ。KeyRegion の切り替えを行う
		/// </summary>
		private ExchangeOperator m_ExchangeOperator;

		/// <summary>
		/// KeyRegion の長さを変更するオペレータ。
		/// </summary>
		private KeyRegionLengthOperator m_KeyRegionLengthOperator;

		/// <summary>
		/// VelocityRegion の長さを変更するオペレータ。
		/// </summary>
		private VelocityRegionLengthOperator m_VelocityRegionLengthOperator;

		/// <summary>
		/// リージョンのドラッグ＆ドロップ用オペレータ。
		/// </summary>
		private RegionDragOperator m_RegionDragOperator;

		#endregion

		/// <summary>
		/// VelocityStage からパディングを加味した位置情報を持つ。
		/// </summary>
		private int[] m_VelocityPositions;

		#endregion

		/// <summary>
		/// Replaced by a fresh instance in UpdateSampleRegionInfos on every rebuild, so code must
		/// read this field again after UpdateInfos instead of keeping the old list.
		/// </summary>
		private SelectedRegionInfo m_SelectedRegionInfo;

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.ContextMenuStrip sampleMapContextMenuStrip;
		private System.Windows.Forms.ToolStripMenuItem _MenuItem_DivideKeyRegion;
		private System.Windows.Forms.ToolStripMenuItem _MenuItem_DivideVelocityRegion;
		private System.Windows.Forms.ToolStripMenuItem _MenuItem_ChangeFilePath;
		private System.Windows.Forms.ToolStripMenuItem _MenuItem_Remove;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
		private System.Windows.Forms.ToolStripMenuItem _MenuItem_OpenItemFolder;
		private System.Windows.Forms.ToolStripMenuItem _MenuItem_ExecuteItemFolder;
		private System.Windows.Forms.ToolStripSeparator _ToolStripSeparator;
		/// <summary>
		/// Small child control that shows a velocity value near the cursor while a velocity
		/// splitter is hovered or dragged.
		/// </summary>
		private SampleMapCrtlToolTip _Tip;

		/// <summary>
		/// コンテキストメニューの右クリック対象アイテムの追加。
		/// </summary>
		private ToolStripMenuItem[] m_InsertContextMenuItems = { };

		#region 描画

		/// <summary>
		/// ツールチップの表示対象の種類
		/// </summary>
		private string _ToolTipText = string.Empty;

		/// <summary>
		/// ドロップ対象のリージョン情報
		/// </summary>
		private IRegionInfo _DroppedTarget;
		/// <summary>
		/// The two key infos on either side of the key splitter being dragged, as [left, right];
		/// set by KeyRegionLengthOperator.Initialize and read by Draw while DrawVSplitEnable is
		/// true.
		/// </summary>
		private KeyRegionInfo[] _SampleKeyRegions;
		/// <summary>
		/// The two velocity infos on either side of the velocity splitter being dragged, as [lower,
		/// upper], matching how SetConstantVelocityRegion assigns their new maximum and minimum.
		/// </summary>
		private VelocityRegionInfo[] _SampleVelocityRegions;
		private IKeyRegionDrawer m_KeyRegionDrawer;
		private IVelocityRegionDrawer m_VelocityRegionDrawer;
		/// <summary>
		/// Pixel width of each key, indexed by key number; GetKeyByPosition, GetPositionByKey and
		/// GetLengthByKey all sum over this array.
		/// </summary>
		private int[] m_Widths;

		#endregion

		#region オペレータ

		/// <summary>
		/// When true, OnTrackContextMenu leaves the edit items disabled, and the exchange operator
		/// refuses drags, drops, double-click edits and hover feedback.
		/// </summary>
		private bool _ReadOnly = false;

		/// <summary>
		/// Only affects painting: an unfocused control is drawn as focused unless this is set.
		/// </summary>
		private bool _GrayOut = false;

		#endregion

		#region マウスコントロール系

		// VSplitter の情報
		private bool m_DrawVSplitEnable = false;        // VSplitter の描画フラグ
		/// <summary>
		/// Clamped x of the dragged key boundary, always the left edge of a key as returned by
		/// KeyRegionLength.
		/// </summary>
		private int m_DrawVSplitPosition;               // VSplitter の座標情報

		// HSplitter の情報
		private bool m_DrawHSplitEnable = false;        // HSplitter の描画フラグ
		/// <summary>
		/// Clamped y of the dragged velocity boundary; Begin and End below are the x span of the
		/// region being resized, so the line is drawn only across that column.
		/// </summary>
		private int m_DrawHSplitPosition = 0;           // HSplitter の座標情報
		private int m_DrawHSplitBegin = 0;              // HSplitter の開始座標情報
		private int m_DrawHSplitEnd = 0;                // HSplitter の終了座標情報

		#endregion

		#endregion

		/// <summary>
		/// SampleMapCtrl を初期化する
		/// </summary>
		public SampleMapCtrl()
		{
			// Runs first because OnTrackContextMenu and the menu handlers rely on the menu items
			// created here.
			this.InitializeComponent();

			// 標準オペレータの追加
			m_ExchangeOperator = new ExchangeOperator(this);
			// The four operators are created once and reused; the ChangeOperatorTo methods swap
			// between them and call Initialize each time.
			m_KeyRegionLengthOperator = new KeyRegionLengthOperator(this);
			m_VelocityRegionLengthOperator = new VelocityRegionLengthOperator(this);
			m_RegionDragOperator = new RegionDragOperator(this);

			// SelectedRegion の初期化
			m_SelectedRegionInfo = new SelectedRegionInfo();

			// ToolTip を作成する。
			_Tip = new SampleMapCrtlToolTip(this);
			_Tip.Parent = this;

			// ドロップ位置の初期化
			_DroppedTarget = null;

			// The control starts in the exchange operator, which handles selection and decides
			// when a drag hands over to another operator.
			this.CurrentOperator = m_ExchangeOperator;
			this.KeyRegionDrawer = new KeyRegionDrawer();
			this.VelocityRegionDrawer = new VelocityRegionDrawer();

			// The whole key range is laid out to fit the control, so the inherited scroll bars are
			// hidden.
			this.HorizontalScrollBar.Visible = false;
			this.VerticalScrollBar.Visible = false;

			// ベロシティ位置の初期化
			this.UpdateVelocityPositions();
		}

		#region プロパティ

		/// <summary>
		/// Exposed so that the operators and VelocityRegionLength can clamp against the top
		/// velocity, VelocityStage - 1.
		/// </summary>
		public int VelocityStage { get { return m_VelocityStage; } }
		/// <summary>
		/// 描画エリアを表すコントローラが使用するキーリージョンドローワ。
		/// </summary>
		public IKeyRegionDrawer KeyRegionDrawer { get { return m_KeyRegionDrawer; } set { m_KeyRegionDrawer = value; } }

		/// <summary>
		/// 描画エリアを表すコントローラが使用するリージョンドローワ。
		/// </summary>
		public IVelocityRegionDrawer VelocityRegionDrawer { get { return m_VelocityRegionDrawer; } set { m_VelocityRegionDrawer = value; } }

		/// <summary>
		/// 水平方向の各領域の間隔。
		/// </summary>
		/// <remarks>
		/// ピッチ１に対する描画領域のピクセル長を配列にした物です。
		/// ピッチ長から索引するので、配列は０始まりの論理とデータを一致させてください。
		/// つまりキーが Mo～JSt まであるので、配列長は128です。
		/// </remarks>
		public int[] Widths { get { return m_Widths; } set { m_Widths = value; } }

		/// <summary>
		/// このコントローラが表示、操作対象とするサンプルマップを返します。
		/// </summary>
		public ISampleMapItemsSource ItemsSource
		{
			get { return m_ItemsSource; }
			set
			{
				// Unsubscribing before reassigning keeps one handler per source, even when the
				// same source is assigned twice.
				if (m_ItemsSource != null)
					m_ItemsSource.Updated -= new EventHandler(OnItemsSourceUpdated);

				m_ItemsSource = value;

				if (m_ItemsSource != null)
					m_ItemsSource.Updated += new EventHandler(OnItemsSourceUpdated);

				// Rebuilds the infos and repaints before ItemsSourceChanged is raised, so
				// subscribers see the new layout.
				UpdateInfos();
				OnItemsSourceChanged(EventArgs.Empty);
			}
		}

		public IKeyRegion[] SelectedKeyRegions { get { return m_SelectedRegionInfo.SelectedKeyRegions; } }

		public IVelocityRegion[] SelectedVelocityRegions { get { return m_SelectedRegionInfo.SelectedVelocityRegions; } }

		/// <summary>
		/// 選択されたKeyRegion及びVelocityRegion を返します。
		/// 選択された KeyRegion に属する VelocityRegion は含めません。
		/// </summary>
		public BraraTia.SoundFoundation.Projects.Component[] SelectedComponents
		{
			// Selecting a key also selects all of its velocity children, so those children are
			// filtered out here to avoid returning a component twice. For example, selecting key K
			// with children V1 and V2 returns only K.Target.
			get
			{
				var selectedKeyRegions = this.SelectedKeyRegions;
				var selectedVelocityRegions = this.SelectedVelocityRegions;

				var retVal = new System.Collections.Generic.List<BraraTia.SoundFoundation.Projects.Component>();

				foreach (var item in selectedKeyRegions)
					retVal.Add(item.Target);

				foreach (var item in selectedVelocityRegions)
				{
					bool containsParent = false;

					foreach (var keyRegion in selectedKeyRegions)
					{
						// The casts to object force a reference comparison between the child's
						// parent and the selected key region.
						if ((object)item.Parent == (object)keyRegion)
						{
							containsParent = true;
							break;
						}
					}

					if (!containsParent)
						retVal.Add(item.Target);
				}

				return retVal.ToArray();
			}
		}

		/// <summary>
		/// プロパティを更新します。
		/// </summary>
		public void UpdateInfos()
		{
			// With no source, the info chain is cleared, so Draw and Collision treat the control
			// as empty.
			if (this.ItemsSource == null)
			{
				 m_KeyRegionInfos = null;
				 this.Invalidate();

				 return;
			}

			// The infos must exist before UpdateSampleRegionInfos runs, because it maps the old
			// selection onto the new info objects.
			m_KeyRegionInfos = this.UpdateSampleMap();
			this.UpdateSampleRegionInfos(m_KeyRegionInfos);
			this.Invalidate();
		}

		/// <summary>
		/// コンテキストメニューの右クリック対象アイテムを取得／設定します。
		/// </summary>
		/// <value>ToolStripMenuItem配列。</value>
		/// <returns>ToolStripMenuItem[]</returns>
		/// <remarks>
		/// コンテキストメニューをクリックした時に処理を分類できる様、
		/// MenuTag に文字列で分類名を設定しておいて下さい。
		/// </remarks>
		public System.Windows.Forms.ToolStripMenuItem[] InsertContextMenuItems
		{
			get { return m_InsertContextMenuItems; }
			set
			{
				// A null value is replaced with an empty array, so callers can always enumerate
				// the property.
				m_InsertContextMenuItems = value;

				if (m_InsertContextMenuItems == null)
					m_InsertContextMenuItems = new ToolStripMenuItem[0];
			}
		}

		/// <summary>
		/// リードオンリーモードの設定／取得を行います。
		/// </summary>
		public bool ReadOnly { get { return _ReadOnly; } set  { _ReadOnly = value; } }

		/// <summary>
		/// グレイアウト表示の設定／取得を行います。
		/// </summary>
		public bool GrayOut { get { return _GrayOut; } set { _GrayOut = value; } }

		#endregion

		#region

		protected KeyRegionInfo[] Infos { get { return m_KeyRegionInfos; } }
		private bool DrawVSplitEnable { get { return m_DrawVSplitEnable; } set { m_DrawVSplitEnable = value; } }
		private int DrawVSplitPosition { get { return m_DrawVSplitPosition; } set { m_DrawVSplitPosition = value; } }
		private bool DrawHSplitEnable { get { return m_DrawHSplitEnable; } set { m_DrawHSplitEnable = value; } }
		private int DrawHSplitPosition { get { return m_DrawHSplitPosition; } set { m_DrawHSplitPosition = value; } }
		private int DrawHSplitBegin { get { return m_DrawHSplitBegin; } set { m_DrawHSplitBegin = value; } }
		private int DrawHSplitEnd { get { return m_DrawHSplitEnd; } set { m_DrawHSplitEnd = value; } }

		/// <summary>
		/// オペレータを標準オペレータに変更する。
		/// </summary>
		protected void ChangeOperatorToExchange()
		{
			// The point (-1, -1) lies outside the control, so the Initialize call in the exchange
			// operator finds no region there.
			this.ChangeOperatorToExchange(new System.Drawing.Point(-1, -1));
		}

		/// <summary>
		/// オペレータを標準オペレータに変更する。
		/// </summary>
		protected void ChangeOperatorToExchange(System.Drawing.Point point)
		{
			// Initialize is called with the start point so that the new operator does its own hit
			// test and sets up its drawing state.
			this.CurrentOperator = m_ExchangeOperator;
			this.CurrentOperator.Initialize(point);
		}

		/// <summary>
		/// オペレータを KeyRegion の長さを変更するオペレータに変更する。
		/// </summary>
		protected void ChangeOperatorToKeyRegionLength(System.Drawing.Point point)
		{
			this.CurrentOperator = m_KeyRegionLengthOperator;
			this.CurrentOperator.Initialize(point);
		}

		/// <summary>
		/// オペレータを VelocityRegion の長さを変更するオペレータに変更する。
		/// </summary>
		protected void ChangeOperatorToVelocityRegionLength(System.Drawing.Point point)
		{
			this.CurrentOperator = m_VelocityRegionLengthOperator;
			this.CurrentOperator.Initialize(point);
		}

		/// <summary>
		/// オペレータをドラッグ＆ドロップオペレータに変更する。
		/// </summary>
		protected void ChangeOperatorToRegionDragOperator(System.Drawing.Point point)
		{
			this.CurrentOperator = m_RegionDragOperator;
			this.CurrentOperator.Initialize(point);
		}

		/// <summary>
		/// x, y に対する 衝突判定を行い結果を SampleMapCollisionResult オブジェクトに書きます。
		/// </summary>
		/// <param name="x">マウスのｘ座標</param>
		/// <param name="y">マウスのｙ座標</param>
		/// <remarks>
		/// 衝突判定において、優先順位は下記の通りです。
		/// １．KeyRegion の Splitter（左右６ピクセルの範囲)
		/// ２．KeyRegion
		/// ３．VelocityRegion の Splitter（上下６ピクセルの範囲)
		/// ４．VelocityRegion
		/// ５．Blank
		/// </remarks>
		protected SampleMapCollisionResult Collision(int x, int y)
		{
			// The result is returned empty, with no RegionInfo, when there are no infos, when the
			// point is outside the control, or when nothing is hit.
			SampleMapCollisionResult retVal = new SampleMapCollisionResult();

			if (this.Infos == null)
				return retVal;

			if (!this.ContainsPoint(new System.Drawing.Point(x, y)))
				return retVal;

			int splitterMargin;

			int targetSplitterLeft;
			int targetSplitterRight;

			int targetSplitterTop;
			int targetSplitterBottom;

			foreach (KeyRegionInfo region in this.Infos)
			{
				// The 6-pixel splitter margin shrinks for narrow regions so that the middle stays
				// clickable. A width of 12 or less gives a margin of 0, which leaves only the edge
				// columns. A width of 13 to 18 gives width - 12; for example, a width of 15 gives
				// 3.
				splitterMargin = 6;

				if (region.Bounds.Width <= splitterMargin * 2)
					splitterMargin = 0;
				else if (region.Bounds.Width <= splitterMargin * 3)
					splitterMargin = region.Bounds.Width - splitterMargin * 2;

				targetSplitterLeft = region.Bounds.X;
				targetSplitterRight = region.Bounds.X + splitterMargin;

				// The left splitter is tested before the right one and before the body, so a
				// region's own left edge wins over its body.
				if (targetSplitterLeft <= x && x <= targetSplitterRight)
				{
					retVal.Type = "KeyRegionLeftSplitter";
					retVal.RegionInfo = region;
					return retVal;
				}

				targetSplitterLeft = region.Bounds.X + region.Bounds.Width - splitterMargin;
				targetSplitterRight = region.Bounds.X + region.Bounds.Width;

				if (targetSplitterLeft <= x && x <= targetSplitterRight)
				{
					retVal.Type = "KeyRegionRightSplitter";
					retVal.RegionInfo = region;
					return retVal;
				}

				// Only the key strip at the top is inside the key bounds; the area under it
				// belongs to the velocity infos.
				if (region.Bounds.Contains(new System.Drawing.Point(x, y)))
				{
					// A hit on a blank key reports "None" with that blank info, which is what
					// double-click and file drop use to create a region in the gap.
					if (region.Region == null)
						retVal.Type = "None";
					else
						retVal.Type = "KeyRegion";

					retVal.RegionInfo = region;
					return retVal;
				}

				// No velocity info in this key contains the point, so the next key is tried.
				if (region.VelocityRegionInfos == null)
					continue;

				foreach (VelocityRegionInfo targetVelocityInfo in region.VelocityRegionInfos)
				{
					if (!targetVelocityInfo.Bounds.Contains(new System.Drawing.Point(x, y)))
						continue;

					// The same margin shrinking is applied to the height of the velocity region.
					splitterMargin = 6;

					if (targetVelocityInfo.Bounds.Height <= splitterMargin * 2)
						splitterMargin = 0;
					else if (targetVelocityInfo.Bounds.Height <= splitterMargin * 3)
						splitterMargin = targetVelocityInfo.Bounds.Height - splitterMargin * 2;

					targetSplitterTop = targetVelocityInfo.Bounds.Y;
					targetSplitterBottom = targetVelocityInfo.Bounds.Y + splitterMargin;

					retVal.RegionInfo = targetVelocityInfo;

					// No top splitter is offered for a region that already reaches VelocityStage -
					// 1, because there is nothing above it to resize. The value reported is the
					// first velocity of the region above.
					if (targetVelocityInfo.Maximum != this.m_VelocityStage - 1 &&
						targetSplitterTop <= y && y <= targetSplitterBottom)
					{
						retVal.Type = "VelocityRegionTopSplitter";
						retVal.VelocitySplitterValue = targetVelocityInfo.Maximum + 1;
						return retVal;
					}

					targetSplitterTop = targetVelocityInfo.Bounds.Y + targetVelocityInfo.Bounds.Height - splitterMargin;
					targetSplitterBottom = targetVelocityInfo.Bounds.Y + targetVelocityInfo.Bounds.Height;

					// No bottom splitter is offered at velocity 0; the value reported is this
					// region's minimum, which is the boundary shared with the region below.
					if (targetVelocityInfo.Minimum != 0 &&
						targetSplitterTop <= y && y <= targetSplitterBottom)
					{
						retVal.Type = "VelocityRegionBottomSplitter";
						retVal.VelocitySplitterValue = targetVelocityInfo.Minimum;
						return retVal;
					}

					// The velocity row of a blank key is reported as the blank key info, so the
					// callers handle it like a click on the gap.
					if (targetVelocityInfo.Region == null)
					{
						retVal.Type = "None";
						retVal.RegionInfo = region;
						return retVal;
					}

					retVal.Type = "VelocityRegion";
					return retVal;
				}
			}

			return retVal;
		}


		/// <summary>
		/// ベロシティ座標情報を更新する。
		/// </summary>
		protected void UpdateVelocityPositions()
		{
			// Each entry positions[v] is the pixel distance from the bottom of the control to the
			// lower edge of velocity v. The extra last entry gives the top edge of the highest
			// velocity.
			int[] positions = new int[this.m_VelocityStage + 1];

			double height = 0; double step = 0;
			int remain = 0; int rest = 0; int index = 0;

			Rectangle region = this.ClientRectangle;

			// The key strip is subtracted; for example, a client height of 272 leaves 256 pixels,
			// so step is 2.0 and positions[v] is 2v, with positions[128] at 256.
			height = region.Height - this.m_VelocityMarginPx;
			step = height / this.m_VelocityStage;
			remain = (int)(height - step * this.m_VelocityStage);

			if (remain > 0)
				rest = this.m_VelocityStage / remain;

			for (int i = 0; i < positions.Length; i++)
			{
				positions[i] = index;
				// Truncating each cumulative product keeps the positions ascending and spreads the
				// rounding over the whole scale instead of letting it build up.
				index = (int)((i + 1) * step);

				if (rest <= 0)
					continue;

				if (i % rest != 0)
					continue;

				index++;
			}

			this.m_VelocityPositions = positions;
		}

		/// <summary>
		/// 指定されたx座標から鍵盤番号を求める
		/// </summary>
		/// <param name="position">指定したx座標位置</param>
		/// <returns>KEY_Mo ～ KEY_JSt(0～127)</returns>
		protected int GetKeyByPosition(int position)
		{
			int p, i;

			i = p = 0;

			// Adds key widths until the running total passes the position, giving the key under x.
			// With every width at 5, x = 12 gives key 2. A negative x gives key 0, and an x past
			// the end gives Widths.Length.
			while (i < Widths.Length)
			{
				p += Widths[i];

				if (position < p)
					break;

				i++;
			}

			return i;
		}

		/// <summary>
		/// 指定されたリュージョンの対象キーの x座標を求める。
		/// </summary>
		/// <param name="targetKey">KEY_Mo ～ KEY_JSt(0～127)</param>
		/// <returns>指定された位置</returns>
		protected int GetPositionByKey(int targetKey)
		{
			int i, j;
			i = j = 0;

			// Sums the widths of the keys before the target, giving its left edge. With widths of
			// 5, key 3 gives 15 and key 0 gives 0.
			while (j < targetKey)
			{
				i += Widths[j];
				j++;
			}

			return i;
		}

		/// <summary>
		/// 指定されたリュージョンの開始、及び終了キー間の長さを求める。
		/// </summary>
		/// <param name="beginKey">開始キー(0～127)</param>
		/// <param name="endKey">終了キー(0～127)</param>
		/// <returns>指定された長さ</returns>
		protected int GetLengthByKey(int beginKey, int endKey)
		{
			int i = 0;

			// The end key is included, so keys 2 to 4 with widths of 5 give 15.
			for (int j = beginKey; j <= endKey; j++)
				i += Widths[j];

			return i;
		}

		/// <summary>
		/// 指定されたy座標からベロシティの値を求める
		/// </summary>
		protected int GetVelocityByPosition(int position)
		{
			int i = 0;
			var region = this.ClientRectangle;

			while (i < this.m_VelocityStage)
			{
				// Returns the first boundary at or above y rather than the cell that contains y.
				// With a height of 272 and a step of 2, y = 271 or 270 gives 1 and y = 269 gives
				// 2. Above the top of the scale, the result stops at VelocityStage.
				if (region.Height - this.m_VelocityPositions[i] <= position)
					break;

				i++;
			}

			return i;
		}

		/// <summary>
		/// 指定されたベロシティの値から座標を求める
		/// </summary>
		protected int GetPositionByVelocity(int targetVel)
		{
			// Gives the screen y of the lower edge of the velocity; velocity 0 maps to the bottom
			// of the client area.
			return (this.ClientRectangle.Height - this.m_VelocityPositions[targetVel]);
		}

		/// <summary>
		/// 指定されたベロシティから開始、及び終了ベロシティまでの長さを求める
		/// </summary>
		protected int GetLengthByVelocity(int beginVel, int endVel)
		{
			// Measures from the lower edge of beginVel to the upper edge of endVel, so endVel + 1
			// must not exceed VelocityStage. With a step of 2, velocities 64 to 127 give 128
			// pixels.
			int step1 = this.m_VelocityPositions[beginVel];
			int step2 = this.m_VelocityPositions[endVel + 1];

			return (step2 - step1);
		}

		/// <summary>
		/// 鍵盤の１区切りを描画
		/// </summary>
		protected void DrawKeyRegion(SampleMapDrawDescriptor drawDesc, KeyRegionInfo keyRegionInfo)
		{
			// Draws the key strip first, then every velocity row, reusing one descriptor that Draw
			// has already set up for this key.
			if (!this.m_ShowVelocityRegion)
				return;

			if (keyRegionInfo.Region == null)
				drawDesc.Blank = true;
			else
				drawDesc.Blank = false;

			drawDesc.Bounds = keyRegionInfo.Bounds;
			this.KeyRegionDrawer.Draw(drawDesc);

			// The key's Modify and Drop flags are saved because the loop overwrites them per row
			// and must start each row from the key's values.
			var modify = drawDesc.Modify;
			var drop = drawDesc.Drop;

			VelocityRegionInfo region;
			VelocityRegionInfo[] velocityRegionInfos = keyRegionInfo.VelocityRegionInfos;

			for (int j = 0; j < velocityRegionInfos.Length; j++)
			{
				region = velocityRegionInfos[j];
				drawDesc.Bounds = region.Bounds;
				drawDesc.Text = System.IO.Path.GetFileName(region.FilePath);
				drawDesc.Modify = modify;
				drawDesc.Selected = this.IsSelected(region);

				// A whole key being the drop target highlights all of its rows; otherwise only the
				// targeted row is highlighted.
				if (drop || this._DroppedTarget == region)
					drawDesc.Drop = true;
				else
					drawDesc.Drop = false;

				// While a velocity splitter is dragged, both regions next to it are drawn as
				// modified with the pending line position.
				if (this.DrawHSplitEnable)
				{
					if (_SampleVelocityRegions[0] == region || _SampleVelocityRegions[1] == region)
					{
						drawDesc.Modify = true;
						drawDesc.HSplitPosition = DrawHSplitPosition;
					}
				}

				this.VelocityRegionDrawer.Draw(drawDesc);
			}
		}

		/// <summary>
		/// KeyRegion の情報を描画します。
		/// </summary>
		protected override void Draw(System.Drawing.Graphics g)
		{
			if (this.Infos == null)
				return;

			SampleMapDrawDescriptor drawDesc = new SampleMapDrawDescriptor(g, this.Font);
			// An unfocused control is drawn as focused unless GrayOut is set.
			drawDesc.Focused = this.Focused ? true : !this.GrayOut;
			drawDesc.Height = this.Height;

			// This empty rectangle is only a reset value; DrawKeyRegion replaces the bounds for
			// the strip and for each row.
			Rectangle bounds = new Rectangle();

			foreach (KeyRegionInfo item in this.Infos)
			{
#region 描画オブジェクトにパラメータを設定
				// The descriptor is shared across keys, so every flag is reset here to keep one
				// key's state from carrying over to the next.
				drawDesc.Enabled = true;
				drawDesc.Selected = this.IsSelected(item);
				drawDesc.Modify = false;
				drawDesc.Bounds = bounds;
				drawDesc.Drop = false;
#endregion

				// Both keys next to a dragged key splitter are marked as modified so that the
				// drawer can show the pending boundary.
				if (this.DrawVSplitEnable && (_SampleKeyRegions[0] == item || _SampleKeyRegions[1] == item))
				{
					drawDesc.Modify = true;
					drawDesc.VSplitPosition = this.DrawVSplitPosition;
				}

				if (this._DroppedTarget == item)
					drawDesc.Drop = true;

				this.DrawKeyRegion(drawDesc, item);
			}

			// The splitter lines are drawn after all regions so that they stay on top.
			if (this.DrawVSplitEnable)
				this.DrawVerticalSplitter(g);

			if (this.DrawHSplitEnable)
				this.DrawHorizontalSplitter(g);
		}

		/// <summary>
		/// コンテキストメニューの表示を制御します。
		/// </summary>
		/// <param name="e">マウスイベント引数。</param>
		/// <remarks>
		/// ドロップ以外のマウスイベント処理は標準オペレータが行っているので分離した。
		/// </remarks>
		protected void OnTrackContextMenu(System.Windows.Forms.MouseEventArgs e)
		{
			// Every edit item starts disabled and is re-enabled only when the selection passes the
			// rules below, so a read-only control keeps them all off.
			this._MenuItem_ChangeFilePath.Enabled = false;
			this._MenuItem_DivideKeyRegion.Enabled = false;
			this._MenuItem_DivideVelocityRegion.Enabled = false;
			this._MenuItem_Remove.Enabled = false;

			if (this.sampleMapContextMenuStrip == null)
				return;

			// The menu is still shown in read-only mode, because the folder items are enabled
			// separately by the Opening handler.
			if (!this.ReadOnly)
			{
				if (this.m_SelectedRegionInfo.Count > 0)
				{
					_MenuItem_ChangeFilePath.Enabled = true;
					_MenuItem_DivideKeyRegion.Enabled = true;
					_MenuItem_DivideVelocityRegion.Enabled = true;
					_MenuItem_Remove.Enabled = true;
				}

				// With a key selected, Change File Path stays off, and dividing velocity is
				// allowed only if every selected key has exactly one child.
				if (this.m_SelectedRegionInfo.ContainsKeyRegionInfo)
				{
					this._MenuItem_ChangeFilePath.Enabled = false;

					foreach (IKeyRegion item in this.SelectedKeyRegions)
					{
						if (item.Children.Count != 1)
							this._MenuItem_DivideVelocityRegion.Enabled = false;
					}
				}

				// Dividing a key from a velocity selection is allowed only when each selected
				// velocity region is the only child of its key.
				if (this.m_SelectedRegionInfo.ContainsVelocityRegionInfo)
				{
					foreach (IVelocityRegion item in this.SelectedVelocityRegions)
					{
						if (item.Parent.Children.Count != 1)
							this._MenuItem_DivideKeyRegion.Enabled = false;
					}
				}

				// Dividing needs at least one selected region that spans more than one value; a
				// single selected key 60 to 60 disables Divide Key Region.
				bool divisible = false;

				if (this.m_SelectedRegionInfo.ContainsKeyRegionInfo)
				{
					foreach (IKeyRegion item in this.m_SelectedRegionInfo.SelectedKeyRegions)
					{
						if (item.Minimum != item.Maximum)
							divisible = true;
					}

					if (!divisible)
						this._MenuItem_DivideKeyRegion.Enabled = false;
				}

				divisible = false;

				if (this.m_SelectedRegionInfo.ContainsVelocityRegionInfo)
				{
					foreach (IVelocityRegion item in this.m_SelectedRegionInfo.SelectedVelocityRegions)
					{
						if (item.Minimum != item.Maximum)
							divisible = true;
					}

					if (!divisible)
						this._MenuItem_DivideVelocityRegion.Enabled = false;
				}
			}

			// The menu opens at the mouse point, or at the centre of the control when called from
			// the Apps key handler.
			this.sampleMapContextMenuStrip.Show(this, new Point(e.X, e.Y));
		}

		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
			// The velocity table depends on the client height, so it is recomputed before
			// UpdateInfos rebuilds the bounds from it.
			this.UpdateVelocityPositions();
			this.UpdateInfos();
		}

		private void DrawVerticalSplitter(Graphics graphics)
		{
			// Two adjacent columns are drawn so that the splitter line is 2 pixels wide.
			graphics.DrawLine(SystemPens.Highlight, this.DrawVSplitPosition, 0, this.DrawVSplitPosition, this.Height);
			graphics.DrawLine(SystemPens.Highlight, this.DrawVSplitPosition - 1, 0, this.DrawVSplitPosition - 1, this.Height);
		}

		private void DrawHorizontalSplitter(Graphics graphics)
		{
			graphics.DrawLine(SystemPens.Highlight, this.DrawHSplitBegin, this.DrawHSplitPosition, this.DrawHSplitEnd, this.DrawHSplitPosition);
			graphics.DrawLine(SystemPens.Highlight, this.DrawHSplitBegin, this.DrawHSplitPosition - 1, this.DrawHSplitEnd, this.DrawHSplitPosition - 1);
		}

		/// <summary>
		/// サンプルマップが更新されたときに呼ばれます。
		/// </summary>
		private void OnItemsSourceUpdated(object sender, EventArgs e)
		{
			// The source may raise Updated on another thread, so the rebuild is marshalled to the
			// UI thread with a blocking Invoke.
			if (this.InvokeRequired)
			{
				this.Invoke(new MethodInvoker(UpdateInfos));
				return;
			}

			UpdateInfos();
		}

		/// <summary>
		/// 空の KeyRegion 情報を作成します。
		/// </summary>
		private KeyRegionInfo CreateBlankKeyRegionInfo(int minimum, int maximum)
		{
			KeyRegionInfo keyRegionInfo = new KeyRegionInfo();
			keyRegionInfo.Region = null;
			keyRegionInfo.Minimum = minimum;
			keyRegionInfo.Maximum = maximum;
			// The bounds cover the key strip from the key's left edge across all of its keys, at y
			// = 0 with the strip height.
			keyRegionInfo.Bounds = new Rectangle(GetPositionByKey(minimum), 0, GetLengthByKey(minimum, maximum), m_VelocityMarginPx);

			// One blank velocity row spans the full scale under the blank key; because it covers 0
			// to 127, Collision offers no splitters on it.
			VelocityRegionInfo velocityRegionInfo = new VelocityRegionInfo();
			velocityRegionInfo.Region = null;
			velocityRegionInfo.FilePath = string.Empty;
			velocityRegionInfo.Minimum = 0;
			velocityRegionInfo.Maximum = 127;
			velocityRegionInfo.KeyRegionInfo = keyRegionInfo;

			// The row's y is its lower edge minus its height, so the row sits directly on top of
			// the boundary of its minimum velocity.
			int height = GetLengthByVelocity(velocityRegionInfo.Minimum, velocityRegionInfo.Maximum);
			velocityRegionInfo.Bounds = new Rectangle(
				keyRegionInfo.Bounds.X,
				GetPositionByVelocity(velocityRegionInfo.Minimum) - height,
				keyRegionInfo.Bounds.Width,
				height);

			keyRegionInfo.VelocityRegionInfos = new VelocityRegionInfo[] { velocityRegionInfo };
			return keyRegionInfo;
		}

		/// <summary>
		/// KeyRegion から KeyRegion 情報を作成します。
		/// </summary>
		private KeyRegionInfo CreateKeyRegionInfo(IKeyRegion keyRegion)
		{
			List<VelocityRegionInfo> list = new List<VelocityRegionInfo>();

			// The blank builder is reused for the key bounds; its placeholder velocity row is
			// replaced by the real children below.
			KeyRegionInfo keyRegionInfo = CreateBlankKeyRegionInfo(keyRegion.Minimum, keyRegion.Maximum);
			keyRegionInfo.Region = keyRegion;

			VelocityRegionInfo prev = null;

			foreach (IVelocityRegion velocityRegion in keyRegion.Children)
			{
				VelocityRegionInfo info = new VelocityRegionInfo();
				info.Region = velocityRegion;
				info.FilePath = velocityRegion.FilePath;
				info.Minimum = velocityRegion.Minimum;
				info.Maximum = velocityRegion.Maximum;
				info.KeyRegionInfo = keyRegionInfo;

				int height = GetLengthByVelocity(info.Minimum, info.Maximum);
				info.Bounds = new Rectangle(
					keyRegionInfo.Bounds.X,
					GetPositionByVelocity(info.Minimum) - height,
					keyRegionInfo.Bounds.Width,
					height);

				// The Prev and Next links join only the rows within this key; the velocity
				// splitter code follows them to find the neighbouring row.
				info.Prev = prev;

				if (prev != null)
					prev.Next = info;

				prev = info;
				list.Add(info);
			}

			keyRegionInfo.VelocityRegionInfos = list.ToArray();
			return keyRegionInfo;
		}

		/// <summary>
		/// サンプルマップから KeyRegion 情報のリストを作成します。
		/// </summary>
		private KeyRegionInfo[] UpdateSampleMap()
		{
			// Items are walked in order with a running key, and a blank info is inserted wherever
			// the next region starts above that key. For example, items 10 to 20 and 30 to 40 with
			// 128 widths produce the chain blank 0 to 9, 10 to 20, blank 21 to 29, 30 to 40, blank
			// 41 to 127.
			List<KeyRegionInfo> list = new List<KeyRegionInfo>();
			KeyRegionInfo info = null;
			KeyRegionInfo prev = null;
			int key = 0;

			if (this.ItemsSource.Items == null)
				return list.ToArray();

			foreach (IKeyRegion keyRegion in this.ItemsSource.Items)
			{
				if (key < keyRegion.Minimum)
				{
					info = CreateBlankKeyRegionInfo(key, keyRegion.Minimum - 1);
					info.Prev = prev;

					if (prev != null)
						prev.Next = info;

					list.Add(info);
					prev = info;
					key = keyRegion.Minimum;
				}

				info = CreateKeyRegionInfo(keyRegion);
				info.Prev = prev;

				if (prev != null)
					prev.Next = info;

				list.Add(info);
				prev = info;
				// The next gap, if there is one, starts one key past this region's maximum.
				key = keyRegion.Maximum + 1;
			}

			// An empty Items list gives an empty chain rather than one full-range blank, so
			// Collision hits nothing.
			if (this.ItemsSource.Items.Count <= 0)
				return list.ToArray();

			// A trailing blank runs to the last key that has a width.
			if (key < this.Widths.Length)
			{
				info = CreateBlankKeyRegionInfo(key, this.Widths.Length - 1);
				info.Prev = prev;

				if (prev != null)
					prev.Next = info;

				list.Add(info);
			}

			return list.ToArray();
		}

		/// <summary>
		/// 指定された座標がコントロール内にあるかを返します。
		/// </summary>
		private bool ContainsPoint(Point point)
		{
			// Uses the control's full size, so any point on the control passes, including a point
			// on the key strip.
			Rectangle rectangle = new Rectangle(0, 0, this.Width, this.Height);
			return rectangle.Contains(point);
		}

		/// <summary>
		/// 隣接する KeyRegion の境界を指定したキーに設定します。
		/// </summary>
		private void SetConstantKeyRegion(KeyRegionInfo[] regions, int key)
		{
			try
			{
				m_ItemsSource.BeginTransaction();

				// The left neighbour ends one key before the new boundary and the right one starts
				// on it. For example, moving the boundary between 10 to 20 and 21 to 30 to key 25
				// gives 10 to 24 and 25 to 30. A blank neighbour is skipped, so its gap simply
				// resizes on the rebuild.
				if (regions[0] != null && regions[0].Region != null)
					regions[0].Region.MaximumIntact = key - 1;

				if (regions[1] != null && regions[1].Region != null)
					regions[1].Region.MinimumIntact = key;

				// The infos are rebuilt inside the transaction, before EndTransaction runs.
				UpdateInfos();
			}
			finally
			{
				m_ItemsSource.EndTransaction();
			}
		}

		/// <summary>
		/// 隣接する VelocityRegion の境界を指定したベロシティに設定します。
		/// </summary>
		private void SetConstantVelocityRegion(VelocityRegionInfo[] regions, int velocity)
		{
			try
			{
				// By default the lower region ends at velocity - 1 and the upper region starts at
				// velocity.
				int maximumOffset = -1;
				int minimumOffset = 0;

				m_ItemsSource.BeginTransaction();

				// When the boundary is dragged down onto the lower region's own minimum, the lower
				// region keeps that single value. For example, with 40 to 63 under 64 to 127 and a
				// drop at 40, the result is 40 to 40 and 41 to 127.
				if (regions[0] != null && regions[0].Region != null && regions[0].Region.Minimum == velocity)
				{
					maximumOffset = 0;
					minimumOffset = 1;
				}

				if (regions[0] != null && regions[0].Region != null)
					regions[0].Region.MaximumIntact = velocity + maximumOffset;

				if (regions[1] != null && regions[1].Region != null)
					regions[1].Region.MinimumIntact = velocity + minimumOffset;

				UpdateInfos();
			}
			finally
			{
				m_ItemsSource.EndTransaction();
			}
		}

		/// <summary>
		/// ツールチップに表示する値を求めます。
		/// </summary>
		private int TipValue(VelocityRegionInfo[] regions, int velocity)
		{
			// Follows the same shift as SetConstantVelocityRegion, so the tooltip shows the
			// minimum that the upper region will actually get.
			int retVal = velocity;

			if (regions[0] != null && regions[0].Region != null && velocity <= regions[0].Region.Minimum)
				retVal = velocity + 1;

			return retVal;
		}

		/// <summary>
		/// 指定された座標のリージョンで選択を更新します。
		/// </summary>
		private void UpdateSelection(int x, int y)
		{
			// With no items there is nothing to select, and no SelectChanged is raised.
			if (ItemsSource.Items == null)
				return;

			if (ItemsSource.Items.Count <= 0)
				return;

			SampleMapCollisionResult result = Collision(x, y);

			// A miss clears the selection. A hit on a blank region also ends up empty, because
			// SelectRegion ignores infos with no Region.
			if (result.RegionInfo == null)
			{
				ClearSelection();
			}
			else if ((Control.ModifierKeys & Keys.Control) == Keys.Control)
			{
				// Ctrl+click adds or removes the hit region without touching the rest of the
				// selection.
				ToggleSelectRegion(result.RegionInfo);
			}
			else
			{
				ClearSelection();
				SelectRegion(result.RegionInfo);
			}

			// Raised even when the selection did not change; the handler also repaints.
			OnSelectChanged(EventArgs.Empty);
		}

		/// <summary>
		/// 指定されたリージョンが選択されているかを返します。
		/// </summary>
		private bool IsSelected(IRegionInfo regionInfo)
		{
			// The match is by Region rather than by info object, through
			// SelectedRegionInfo.Contains.
			return m_SelectedRegionInfo.IsSelected(regionInfo);
		}

		/// <summary>
		/// 指定されたリージョンを選択します。
		/// </summary>
		private void SelectRegion(IRegionInfo regionInfo)
		{
			// Blank infos cannot be selected.
			if (regionInfo.Region == null)
				return;

			m_SelectedRegionInfo.Select(regionInfo);

			// Selecting a key also selects all of its rows, which is what SelectedComponents and
			// ContainsVelocityRegionInfo take into account.
			if (!(regionInfo is KeyRegionInfo))
				return;

			foreach (VelocityRegionInfo item in ((KeyRegionInfo)regionInfo).VelocityRegionInfos)
				m_SelectedRegionInfo.Select(item);
		}

		/// <summary>
		/// 指定されたリージョンの選択を切り替えます。
		/// </summary>
		private void ToggleSelectRegion(IRegionInfo regionInfo)
		{
			if (regionInfo.Region == null)
				return;

			// A row cannot be toggled on its own while its whole key is selected.
			if (regionInfo is VelocityRegionInfo)
			{
				if (IsSelected(((VelocityRegionInfo)regionInfo).KeyRegionInfo))
					return;
			}

			// A key and its rows are added or removed together, so a key is never left selected
			// without its rows.
			if (!IsSelected(regionInfo))
			{
				m_SelectedRegionInfo.Select(regionInfo);

				if (!(regionInfo is KeyRegionInfo))
					return;

				foreach (VelocityRegionInfo item in ((KeyRegionInfo)regionInfo).VelocityRegionInfos)
					m_SelectedRegionInfo.Select(item);
			}
			else
			{
				m_SelectedRegionInfo.UnSelect(regionInfo);

				if (!(regionInfo is KeyRegionInfo))
					return;

				foreach (VelocityRegionInfo item in ((KeyRegionInfo)regionInfo).VelocityRegionInfos)
					m_SelectedRegionInfo.UnSelect(item);
			}
		}

		/// <summary>
		/// 選択を解除します。
		/// </summary>
		private void ClearSelection()
		{
			m_SelectedRegionInfo.Clear();
		}

		/// <summary>
		/// 新しいリージョン情報で選択状態を作り直します。
		/// </summary>
		private void UpdateSampleRegionInfos(KeyRegionInfo[] keyRegionInfos)
		{
			// Matching is by Target through Contains(IRegion), which lets the selection survive
			// the rebuild even though every info object is new.
			SelectedRegionInfo selectedRegionInfo = new SelectedRegionInfo();

			if (m_SelectedRegionInfo != null)
			{
				foreach (KeyRegionInfo keyRegionInfo in keyRegionInfos)
				{
					// A selected key brings all of its new rows with it. A blank key casts to a
					// null IRegion, which never matches.
					if (m_SelectedRegionInfo.Contains((IRegion)keyRegionInfo.Region))
					{
						selectedRegionInfo.Select(keyRegionInfo);

						foreach (VelocityRegionInfo item in keyRegionInfo.VelocityRegionInfos)
							selectedRegionInfo.Select(item);

						continue;
					}

					if (keyRegionInfo.VelocityRegionInfos == null)
						continue;

					foreach (VelocityRegionInfo item in keyRegionInfo.VelocityRegionInfos)
					{
						if (m_SelectedRegionInfo.Contains((IRegion)item.Region))
							selectedRegionInfo.Select(item);
					}
				}
			}

			// The new list replaces the old one, and any entry whose region has gone is dropped.
			m_SelectedRegionInfo = selectedRegionInfo;
		}

		/// <summary>
		/// 衝突判定の種類に対応するカーソルを返します。
		/// </summary>
		private Cursor GetCursor(string type)
		{
			// Both key splitters use the VSplit cursor and both velocity splitters use HSplit;
			// every other hit type uses the default cursor.
			switch (type)
			{
				case "KeyRegionLeftSplitter":
				case "KeyRegionRightSplitter":
					return Cursors.VSplit;

				case "VelocityRegionTopSplitter":
				case "VelocityRegionBottomSplitter":
					return Cursors.HSplit;

				default:
					return Cursors.Default;
			}
		}

		/// <summary>
		/// スプリッタの左右にある KeyRegion 情報を返します。
		/// </summary>
		private KeyRegionInfo[] SampleKeyRegions(string type, IRegionInfo regionInfo)
		{
			// Returns the pair as [left, right] of the boundary. At either end of the chain one
			// side may be null, which SetConstantKeyRegion skips.
			KeyRegionInfo[] retVal = new KeyRegionInfo[2];

			switch (type)
			{
				case "KeyRegionLeftSplitter":
					// A key splitter belongs to the boundary shared with the previous info, while
					// a right splitter belongs to the boundary with the next one.
					retVal[0] = (KeyRegionInfo)regionInfo.Prev;
					retVal[1] = (KeyRegionInfo)regionInfo;
					break;

				case "KeyRegionRightSplitter":
					retVal[0] = (KeyRegionInfo)regionInfo;
					retVal[1] = (KeyRegionInfo)regionInfo.Next;
					break;
			}

			return retVal;
		}

		/// <summary>
		/// KeyRegion のスプリッタの移動可能範囲に収めた x 座標を返します。
		/// </summary>
		private int KeyRegionLength(int x, string type, IRegionInfo regionInfo)
		{
			// Limits the boundary key so that a real region on either side keeps at least one key,
			// while a blank region may shrink to nothing. The result is the left-edge x of the
			// clamped key.
			int minimum = 0;
			int maximum = 127;
			IRegionInfo prev = regionInfo.Prev;
			IRegionInfo next = regionInfo.Next;

			switch (type)
			{
				case "KeyRegionLeftSplitter":
					// A real previous region keeps its minimum key, so the boundary may go no
					// lower than prev.Minimum + 1; a blank one may be swallowed.
					if (prev != null)
					{
						if (prev.Region != null)
							minimum = prev.Minimum + 1;
						else
							minimum = prev.Minimum;
					}

					// A real region keeps its own maximum key, while a blank one may be closed
					// completely.
					if (regionInfo.Region != null)
						maximum = regionInfo.Maximum;
					else
						maximum = regionInfo.Maximum + 1;
					break;

				case "KeyRegionRightSplitter":
					if (next != null)
					{
						if (next.Region != null)
							maximum = next.Maximum;
						else
							maximum = next.Maximum + 1;
					}

					if (regionInfo.Region != null)
						minimum = regionInfo.Minimum + 1;
					else
						minimum = regionInfo.Minimum;
					break;
			}

			// For example, with prev at 10 to 20 and this region at 21 to 30, dragging the left
			// splitter to key 5 clamps to 11, so prev becomes 10 to 10.
			int key = GetKeyByPosition(x);

			if (key < minimum)
				key = minimum;

			if (key > maximum)
				key = maximum;

			// Returning the left edge of a key snaps the drawn line to key boundaries.
			return GetPositionByKey(key);
		}

		/// <summary>
		/// スプリッタの上下にある VelocityRegion 情報を返します。
		/// </summary>
		private VelocityRegionInfo[] SampleVelocityRegions(string type, IRegionInfo regionInfo)
		{
			// Returns the pair as [lower, upper] of the boundary. A top splitter pairs the region
			// with the row above it, and a bottom splitter pairs it with the row below.
			VelocityRegionInfo[] retVal = new VelocityRegionInfo[2];

			switch (type)
			{
				case "VelocityRegionTopSplitter":
					retVal[0] = (VelocityRegionInfo)regionInfo;
					retVal[1] = (VelocityRegionInfo)regionInfo.Next;
					break;

				case "VelocityRegionBottomSplitter":
					retVal[0] = (VelocityRegionInfo)regionInfo.Prev;
					retVal[1] = (VelocityRegionInfo)regionInfo;
					break;
			}

			return retVal;
		}

		/// <summary>
		/// VelocityRegion のスプリッタの移動可能範囲に収めた y 座標を返します。
		/// </summary>
		private int VelocityRegionLength(int y, string type, IRegionInfo regionInfo)
		{
			int minimum = 0;
			int maximum = 0;

			switch (type)
			{
				// For example, for a top splitter on 40 to 63 with 64 to 127 above it, the
				// boundary may move from 40 up to 127.
				case "VelocityRegionTopSplitter":
					if (regionInfo.Next != null)
						maximum = regionInfo.Next.Maximum;
					else
						maximum = VelocityStage - 1;

					minimum = regionInfo.Minimum;
					break;

				// For a bottom splitter, the range runs from the lower row's minimum up to this
				// region's maximum.
				case "VelocityRegionBottomSplitter":
					if (regionInfo.Prev != null)
						minimum = regionInfo.Prev.Minimum;
					else
						minimum = 0;

					maximum = regionInfo.Maximum;
					break;
			}

			// The y is converted to a velocity boundary, clamped into the range, and then
			// converted back, so the line snaps to velocity steps.
			int velocity = GetVelocityByPosition(y);

			if (velocity <= minimum)
				velocity = minimum;
			else if (velocity >= maximum)
				velocity = maximum;

			return GetPositionByVelocity(velocity);
		}

		/// <summary>
		/// Builds the context menu and wires its item clicks, the Opening handler, and the
		/// control's Leave and KeyUp handlers.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SampleMapCtrl));
			this.sampleMapContextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
			this._MenuItem_ChangeFilePath = new System.Windows.Forms.ToolStripMenuItem();
			this._MenuItem_DivideKeyRegion = new System.Windows.Forms.ToolStripMenuItem();
			this._MenuItem_DivideVelocityRegion = new System.Windows.Forms.ToolStripMenuItem();
			this._MenuItem_Remove = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
			this._MenuItem_OpenItemFolder = new System.Windows.Forms.ToolStripMenuItem();
			this._MenuItem_ExecuteItemFolder = new System.Windows.Forms.ToolStripMenuItem();
			this._ToolStripSeparator = new System.Windows.Forms.ToolStripSeparator();
			this.sampleMapContextMenuStrip.SuspendLayout();
			this.SuspendLayout();
			// 
			// sampleMapContextMenuStrip
			// 
			this.sampleMapContextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this._MenuItem_ChangeFilePath,
				this._MenuItem_DivideKeyRegion,
				this._MenuItem_DivideVelocityRegion,
				this._MenuItem_Remove,
				this.toolStripSeparator1,
				this._MenuItem_OpenItemFolder,
				this._MenuItem_ExecuteItemFolder});
			this.sampleMapContextMenuStrip.Name = "SampleMapContextMenuStrip";
			resources.ApplyResources(this.sampleMapContextMenuStrip, "_ContextMenuStrip");
			this.sampleMapContextMenuStrip.Opening += new System.ComponentModel.CancelEventHandler(this.sampleMapContextMenuStrip_Opening);
			// 
			// _MenuItem_ChangeFilePath
			// 
			this._MenuItem_ChangeFilePath.Name = "_MenuItem_ChangeFilePath";
			resources.ApplyResources(this._MenuItem_ChangeFilePath, "_MenuItem_ChangeFilePath");
			this._MenuItem_ChangeFilePath.Click += new System.EventHandler(this._MenuItem_ChangeFilePath_Click);
			// 
			// _MenuItem_DivideKeyRegion
			// 
			this._MenuItem_DivideKeyRegion.Name = "_MenuItem_DivideKeyRegion";
			resources.ApplyResources(this._MenuItem_DivideKeyRegion, "_MenuItem_DivideKeyRegion");
			this._MenuItem_DivideKeyRegion.Click += new System.EventHandler(this._MenuItem_DivideKeyRegion_Click);
			// 
			// _MenuItem_DivideVelocityRegion
			// 
			this._MenuItem_DivideVelocityRegion.Name = "_MenuItem_DivideVelocityRegion";
			resources.ApplyResources(this._MenuItem_DivideVelocityRegion, "_MenuItem_DivideVelocityRegion");
			this._MenuItem_DivideVelocityRegion.Click += new System.EventHandler(this._MenuItem_DivideVelocityRegion_Click);
			// 
			// _MenuItem_Remove
			// 
			resources.ApplyResources(this._MenuItem_Remove, "_MenuItem_Remove");
			this._MenuItem_Remove.Name = "_MenuItem_Remove";
			this._MenuItem_Remove.Click += new System.EventHandler(this._MenuItem_Remove_Click);
			// 
			// toolStripSeparator1
			// 
			this.toolStripSeparator1.Name = "toolStripSeparator1";
			resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
			// 
			// _MenuItem_OpenItemFolder
			// 
			resources.ApplyResources(this._MenuItem_OpenItemFolder, "_MenuItem_OpenItemFolder");
			this._MenuItem_OpenItemFolder.Name = "_MenuItem_OpenItemFolder";
			this._MenuItem_OpenItemFolder.Click += new System.EventHandler(this._MenuItem_OpenItemFolder_Click);
			// 
			// _MenuItem_ExecuteItemFolder
			// 
			this._MenuItem_ExecuteItemFolder.Name = "_MenuItem_ExecuteItemFolder";
			resources.ApplyResources(this._MenuItem_ExecuteItemFolder, "_MenuItem_ExecuteItemFolder");
			this._MenuItem_ExecuteItemFolder.Click += new System.EventHandler(this._MenuItem_ExecuteItemFolder_Click);
			// 
			// _ToolStripSeparator
			// 
			this._ToolStripSeparator.Name = "_ToolStripSeparator";
			resources.ApplyResources(this._ToolStripSeparator, "_ToolStripSeparator");
			// 
			// SampleMapCtrl
			// 
			this.Name = "SampleMapCtrl";
			this.Leave += new System.EventHandler(this.SampleMapCtrl_Leave);
			this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.SampleMapCtrl_KeyUp);
			this.sampleMapContextMenuStrip.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		/// <summary>
		/// Runs whenever the menu opens, including in read-only mode. Open Folder needs at least
		/// one selected row, and Execute needs exactly one.
		/// </summary>
		private void sampleMapContextMenuStrip_Opening(object sender, System.ComponentModel.CancelEventArgs e)
		{
			IVelocityRegion[] selectedVelocityRegions = SelectedVelocityRegions;
			_MenuItem_OpenItemFolder.Enabled = selectedVelocityRegions.Length > 0;
			_MenuItem_ExecuteItemFolder.Enabled = selectedVelocityRegions.Length == 1;
		}

		private void _MenuItem_ChangeFilePath_Click(object sender, EventArgs e)
		{
			// Every edit item first changes the source and then rebuilds the infos so that the
			// chain and selection match the new data.
			ChangeFilePath();
			UpdateInfos();
			this.Invalidate();
		}

		private void _MenuItem_DivideKeyRegion_Click(object sender, EventArgs e)
		{
			DivideKeyRegion();
			UpdateInfos();
			this.Invalidate();
		}

		private void _MenuItem_DivideVelocityRegion_Click(object sender, EventArgs e)
		{
			DivideVelocityRegion();
			UpdateInfos();
			this.Invalidate();
		}

		private void _MenuItem_Remove_Click(object sender, EventArgs e)
		{
			RemoveRegions();
			UpdateInfos();
			this.Invalidate();
		}

		private void _MenuItem_OpenItemFolder_Click(object sender, EventArgs e)
		{
			// Opens one Explorer window per selected row, with the file highlighted through the
			// /select switch.
			foreach (IVelocityRegion item in SelectedVelocityRegions)
				System.Diagnostics.Process.Start("explorer.exe", "/e,/select,\"" + item.FilePath + "\"");
		}

		private void _MenuItem_ExecuteItemFolder_Click(object sender, EventArgs e)
		{
			IVelocityRegion[] selectedVelocityRegions = SelectedVelocityRegions;

			if (selectedVelocityRegions.Length != 1)
				return;

			try
			{
				// Opens the file with the shell's associated application, and shows any failure in
				// a message box.
				System.Diagnostics.Process.Start(selectedVelocityRegions[0].FilePath);
			}
			catch (Exception exception)
			{
				MessageBox.Show(exception.Message);
			}
		}

		/// <summary>
		/// SelectChanged イベントを発生させます。
		/// </summary>
		private void OnSelectChanged(EventArgs e)
		{
			if (SelectChanged != null)
				SelectChanged(this, e);

			this.Invalidate();
		}

		/// <summary>
		/// ItemsSourceChanged イベントを発生させます。
		/// </summary>
		private void OnItemsSourceChanged(EventArgs e)
		{
			if (ItemsSourceChanged != null)
				ItemsSourceChanged(this, e);

			this.Invalidate();
		}

		/// <summary>
		/// 選択された VelocityRegion のファイルパスを変更します。
		/// </summary>
		private void ChangeFilePath()
		{
			// Works only when exactly one row is selected on its own; selecting a key also selects
			// its rows, so the count is then above one.
			if (m_SelectedRegionInfo.Count != 1)
				return;

			if (!(m_SelectedRegionInfo[0] is VelocityRegionInfo))
				return;

			ChangeVelocityRegionFile(m_SelectedRegionInfo[0]);
		}

		/// <summary>
		/// 選択された KeyRegion を分割します。
		/// </summary>
		private void DivideKeyRegion()
		{
			// Collects distinct key regions: the selected keys, plus the parents of selected rows
			// that are their key's only child. A key and its rows add the key once.
			List<IRegion> list = new List<IRegion>();

			foreach (IRegionInfo item in m_SelectedRegionInfo)
			{
				if (item is KeyRegionInfo)
				{
					if (!list.Contains(item.Region))
						list.Add(item.Region);
				}
				else if (item is VelocityRegionInfo)
				{
					IVelocityRegion velocityRegion = (IVelocityRegion)((VelocityRegionInfo)item).Region;

					if (velocityRegion.Parent.Children.Count != 1)
						continue;

					if (!list.Contains((IRegion)velocityRegion.Parent))
						list.Add((IRegion)velocityRegion.Parent);
				}
			}

			// Each collected key region is divided once.
			foreach (IRegion region in list)
				m_ItemsSource.DivideKeyRegion((IKeyRegion)region);
		}

		/// <summary>
		/// 選択された VelocityRegion を分割します。
		/// </summary>
		private void DivideVelocityRegion()
		{
			// Every selected row is divided, including the rows selected together with their key.
			foreach (IRegionInfo item in m_SelectedRegionInfo)
			{
				if (!(item is VelocityRegionInfo))
					continue;

				m_ItemsSource.DivideVelocityRegion((IVelocityRegion)((VelocityRegionInfo)item).Region);
			}
		}

		/// <summary>
		/// 選択されたリージョンを削除します。
		/// </summary>
		private void RemoveRegions()
		{
			try
			{
				// All removals happen in one transaction.
				m_ItemsSource.BeginTransaction();

				foreach (IRegionInfo item in m_SelectedRegionInfo)
				{
					if (item is KeyRegionInfo)
					{
						// Removing a key also removes its rows.
						m_ItemsSource.Items.Remove((IKeyRegion)((KeyRegionInfo)item).Region);
						continue;
					}

					VelocityRegionInfo velocityRegionInfo = (VelocityRegionInfo)item;
					KeyRegionInfo keyRegionInfo = velocityRegionInfo.KeyRegionInfo;

					// Selected neighbours are removed too, so the range grows over them until an
					// unselected layer is found on each side.
					VelocityRegionInfo prev = (VelocityRegionInfo)velocityRegionInfo.Prev;
					VelocityRegionInfo next = (VelocityRegionInfo)velocityRegionInfo.Next;
					int minimum = velocityRegionInfo.Minimum;
					int maximum = velocityRegionInfo.Maximum;

					while (prev != null && IsSelected(prev))
					{
						minimum = prev.Minimum;
						prev = (VelocityRegionInfo)prev.Prev;
					}

					while (next != null && IsSelected(next))
					{
						maximum = next.Maximum;
						next = (VelocityRegionInfo)next.Next;
					}

					// Removing every remaining layer of a key removes the whole key region instead.
					if (prev == null && next == null)
					{
						m_ItemsSource.Items.Remove((IKeyRegion)keyRegionInfo.Region);
						continue;
					}

					// The surviving lower neighbour is extended upward over the freed range;
					// otherwise the upper neighbour is extended downward. For example, with 0 to
					// 39, 40 to 79 and 80 to 127, removing the middle row makes the first row 0 to
					// 79.
					if (prev != null)
						prev.Region.MaximumIntact = maximum;
					else
						next.Region.MinimumIntact = minimum;

					((IKeyRegion)keyRegionInfo.Region).Children.Remove((IVelocityRegion)velocityRegionInfo.Region);
				}
			}
			finally
			{
				m_ItemsSource.EndTransaction();
			}
		}

		/// <summary>
		/// KeyRegion を作成します。
		/// </summary>
		private void CreateKeyRegion(int index, int minimum, int maximum, string filePath)
		{
			// The index is the position in Items; minimum to maximum is the key range of the new
			// region.
			m_ItemsSource.CreateKeyRegion(index, minimum, maximum, filePath);
		}

		/// <summary>
		/// ファイルを選択して空き領域に KeyRegion を作成します。
		/// </summary>
		private void CreateKeyRegionFromFile(IRegionInfo regionInfo)
		{
			KeyRegionInfo keyRegionInfo = (KeyRegionInfo)regionInfo;
			FileDialog dialog = new OpenFileDialog();

			// A cancelled dialog changes nothing.
			if (dialog.ShowDialog() != DialogResult.OK)
				return;

			// Without a target info, the region is created over the whole key range at index 0.
			if (keyRegionInfo == null)
			{
				CreateKeyRegion(0, 0, Widths.Length - 1, dialog.FileName);
				return;
			}

			int index = 0;

			// The insertion index is the number of real regions up to this blank one. For example,
			// the chain blank, A, blank, B, blank gives index 2 when the last blank is the target.
			for (KeyRegionInfo info = keyRegionInfo; info != null; info = (KeyRegionInfo)info.Prev)
			{
				if (info.Region != null)
					index++;
			}

			CreateKeyRegion(index, keyRegionInfo.Minimum, keyRegionInfo.Maximum, dialog.FileName);
		}

		/// <summary>
		/// ファイルを選択して VelocityRegion のファイルを変更します。
		/// </summary>
		private void ChangeVelocityRegionFile(IRegionInfo regionInfo)
		{
			VelocityRegionInfo velocityRegionInfo = (VelocityRegionInfo)regionInfo;
			string filePath = ((IVelocityRegion)velocityRegionInfo.Region).FilePath;
			FileDialog dialog = new OpenFileDialog();

			// The dialog opens at the current file when the row already has a path.
			if (filePath != string.Empty)
			{
				dialog.FileName = Path.GetFileName(filePath);
				dialog.InitialDirectory = Path.GetDirectoryName(filePath);
			}

			dialog.Filter = "Wave Files(*.wav;*.aif;*.aiff)|*.wav;*.aif;*.aiff|All files (*.*)|*.*";

			if (dialog.ShowDialog() != DialogResult.OK)
				return;

			// Picking the same file leaves the region untouched.
			if (filePath == dialog.FileName)
				return;

			((IVelocityRegion)velocityRegionInfo.Region).FilePath = dialog.FileName;

			// A new file clears WaveTime, WaveTick and WaveLoop on the underlying VelocityRegion;
			// this cast requires the row's Region to be a ComponentVelocityRegion.
			VelocityRegion velocityRegion = (VelocityRegion)((ComponentVelocityRegion)velocityRegionInfo.Region).Target;
			velocityRegion.WaveTime = string.Empty;
			velocityRegion.WaveTick = string.Empty;
			velocityRegion.WaveLoop = false;
		}

		private void SampleMapCtrl_Leave(object sender, EventArgs e)
		{
			// Repaints because losing focus can change how Draw marks the control as focused.
			this.Invalidate();
		}

		private void SampleMapCtrl_KeyUp(object sender, KeyEventArgs e)
		{
			// Only the Apps (menu) key opens the context menu from the keyboard.
			if (e.KeyCode != Keys.Apps)
				return;

			// The menu is placed at the centre of the control because there is no mouse position.
			OnTrackContextMenu(new MouseEventArgs(MouseButtons.None, 0, this.Width / 2, this.Height / 2, 0));
		}

		/// <summary>
		/// Dropped イベントを発生させます。
		/// </summary>
		/// <returns>ドロップを続行する場合は true。</returns>
		private bool OnDropped(DroppedEventArgs e)
		{
			// With no subscribers the drop goes ahead.
			bool retVal = true;

			if (Dropped != null)
			{
				Dropped(this, e);
				// A subscriber vetoes the drop by setting Cancel.
				retVal = !e.Cancel;
			}

			return retVal;
		}
		#endregion
	}
}
