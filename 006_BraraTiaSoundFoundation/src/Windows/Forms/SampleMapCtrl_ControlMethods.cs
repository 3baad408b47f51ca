/*
 * Holds the operator classes that turn mouse, keyboard and drag events into edits of the owning
 * SampleMapCtrl, together with the selection list and the value tooltip. ExchangeOperator is the
 * resting state: it selects on click, sets the cursor and tooltip on hover, and accepts dropped
 * files. When a drag starts from a splitter or from a lone selected region, it hands over to
 * KeyRegionLengthOperator, VelocityRegionLengthOperator or RegionDragOperator. Each of those hands
 * back through ChangeOperatorToExchange when it finishes. The operators communicate only through
 * the owner's fields, such as _DroppedTarget, _SampleKeyRegions, the split flags and _Tip.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;

using BraraTia.SoundFoundation.Projects;

namespace BraraTia.SoundFoundation.Windows.Forms
{
	//　Control methods...
	partial class SampleMapCtrl
	{
		/// <summary>
		/// ドラッグアンドドロップ キーリージョンを交換時の引数
		/// </summary>
		public class DroppedEventArgs : EventArgs
		{
			private string _FilePath;
			private bool _Cancel;

			/// <summary>
			/// ドラッグアンドドロップしているファイルのパスを取得／設定します。
			/// </summary>
			public string FilePath { get { return _FilePath; } set { _FilePath = value; } }

			/// <summary>
			/// ドラッグアンドドロップ キーリージョンを交換をキャンセルするかの取得／設定します。
			/// </summary>
			public bool Cancel { get { return _Cancel; } set { _Cancel = value; } }

			/// <summary>
			/// ドラッグアンドドロップ キーリージョンを交換時の引数を初期化させます。
			/// </summary>
			public DroppedEventArgs(string filePath)
			{
				// Cancel starts false, so a drop goes ahead unless a handler sets it.
				FilePath = filePath;
				Cancel = false;
			}
		}

		/// <summary>
		/// 標準オペレータです。サンプルマップのクリックや右クリックに対し、振る舞いを決定します。
		/// </summary>
		public class SampleMapCtrlOperator : OperatableControlOperator
		{
			/// <summary>
			/// コンストラクタ
			/// </summary>
			public SampleMapCtrlOperator(SampleMapCtrl ctrl)
				 : base(ctrl)
			{
			}

			/// <summary>
			/// 元になる SampleMapCtrl オブジェクトを取得／設定します。
			/// </summary>
			protected SampleMapCtrl OwnerCtrl { get { return (SampleMapCtrl)this.OperatableControl; } }

			/// <summary>
			/// コントロールキーを押していれば true を返す
			/// </summary>
			protected bool PressedControlKey { get { return ((Control.ModifierKeys & Keys.Control) == 0) == false; } }

			/// <summary>
			/// Shiftキーを押していれば true を返す。
			/// </summary>
			protected bool PressedShiftKey { get { return ((Control.ModifierKeys & Keys.Shift) == 0) == false; } }
		}

		/// <summary>
		/// 標準オペレータです。サンプルマップのクリックや右クリックに対し、振る舞いを決定します。
		/// </summary>
		private class ExchangeOperator : SampleMapCtrlOperator
		{
			/// <summary>
			/// The mouse-down point and its hit result, kept so that OnMouseMove can tell which
			/// kind of drag started. OnMouseUp clears them.
			/// </summary>
			private System.Drawing.Point m_BeginPoint = new System.Drawing.Point(-1, -1);
			private SampleMapCollisionResult m_Start;

			/// <summary>
			/// コンストラクタ
			/// </summary>
			public ExchangeOperator(SampleMapCtrl ctrl) : base(ctrl) { }

			/// <summary>
			/// オペレータを初期化します。
			/// </summary>
			protected internal override void Initialize(System.Drawing.Point beginPoint)
			{
				// Called when control returns to this operator; with (-1, -1) the hit result holds
				// no region.
				m_BeginPoint = beginPoint;
				m_Start = this.OwnerCtrl.Collision(beginPoint.X, beginPoint.Y);
			}

			/// <summary>
			/// マウスダウンを処理します。
			/// </summary>
			/// <param name="e">マウスイベント。</param>
			protected internal override bool OnMouseDown(System.Windows.Forms.MouseEventArgs e)
			{
				// An empty sample map has nothing to select or drag.
				if (this.OwnerCtrl.ItemsSource.Items == null)
					return true;

				if (this.OwnerCtrl.ItemsSource.Items.Count <= 0)
					return true;

				if (e.Button == MouseButtons.Left)
				{
					// The selection is updated before the start hit is recorded, so that
					// OnMouseMove can compare the selection with the region that was pressed.
					this.OwnerCtrl.UpdateSelection(e.X, e.Y);
					m_BeginPoint = new Point(e.X, e.Y);
					m_Start = this.OwnerCtrl.Collision(e.X, e.Y);
				}
				else if (e.Button == MouseButtons.Right)
				{
					// A right press only selects; the menu is opened on mouse up.
					this.OwnerCtrl.UpdateSelection(e.X, e.Y);
				}

				return true;
			}

			/// <summary>
			/// マウスドラッグを処理します。
			/// </summary>
			/// <param name="e">マウスイベント。</param>
			protected internal override bool OnMouseMove(System.Windows.Forms.MouseEventArgs e)
			{
				if (this.OwnerCtrl.ItemsSource.Items == null)
					return true;

				if (this.OwnerCtrl.ItemsSource.Items.Count <= 0)
					return true;

				// Read-only mode also suppresses the hover cursor and tooltip, because this early
				// return comes before them.
				if (this.OwnerCtrl.ReadOnly)
					return true;

				Size dragSize = SystemInformation.DragSize;

				// A drag needs a recorded start hit and movement beyond the system drag rectangle
				// from its point, so small jitters during a click are ignored.
				if (m_Start != null &&
					(Math.Abs(e.X - m_BeginPoint.X) > dragSize.Width || Math.Abs(e.Y - m_BeginPoint.Y) > dragSize.Height))
				{
					SelectedRegionInfo selection = this.OwnerCtrl.m_SelectedRegionInfo;

					switch (m_Start.Type)
					{
						case "KeyRegionLeftSplitter":
						case "KeyRegionRightSplitter":
							// The operator is switched with the original press point, so the new
							// operator hit-tests the splitter that was pressed rather than the
							// current mouse position.
							this.OwnerCtrl.ChangeOperatorToKeyRegionLength(m_BeginPoint);
							break;

						case "VelocityRegionTopSplitter":
						case "VelocityRegionBottomSplitter":
							this.OwnerCtrl.ChangeOperatorToVelocityRegionLength(m_BeginPoint);
							break;

						case "KeyRegion":
							// A key drag starts only when the pressed key is the sole selected
							// key. Its own rows may also be selected, because
							// ContainsVelocityRegionInfo ignores rows whose key is selected.
							if (selection.SelectedKeyRegions.Length == 1 &&
								!selection.ContainsVelocityRegionInfo &&
								(object)selection.SelectedKeyRegions[0] == (object)m_Start.RegionInfo.Region)
							{
								this.OwnerCtrl.ChangeOperatorToRegionDragOperator(m_BeginPoint);
							}
							break;

						case "VelocityRegion":
							// A row drag starts only when the pressed row is the only selected row
							// and no key is selected.
							if (selection.SelectedVelocityRegions.Length == 1 &&
								!selection.ContainsKeyRegionInfo &&
								(object)selection.SelectedVelocityRegions[0] == (object)m_Start.RegionInfo.Region)
							{
								this.OwnerCtrl.ChangeOperatorToRegionDragOperator(m_BeginPoint);
							}
							break;

						default:
							break;
					}
				}

#region マウス上の位置に対してマウスカーソルを変更する。
				// The hover hit test runs on every move, whether or not a drag was started above.
				SampleMapCollisionResult hitTest = this.OwnerCtrl.Collision(e.X, e.Y);

				this.OwnerCtrl.Cursor = this.OwnerCtrl.GetCursor(hitTest.Type);
#endregion
				switch (hitTest.Type)
				{
					case "VelocityRegionTopSplitter":
					case "VelocityRegionBottomSplitter":
#region Tip の設定
						this.OwnerCtrl._ToolTipText = hitTest.Type;
						// The tooltip shows the boundary velocity that the splitter would move.
						this.OwnerCtrl._Tip.Value = hitTest.VelocitySplitterValue;
						this.OwnerCtrl._Tip.SetLocation(e.X, e.Y);
#endregion
						this.OwnerCtrl._Tip.Show();
						this.OwnerCtrl.Refresh();
						break;

					default:
						// The tooltip is hidden only when it is visible, which avoids a forced
						// repaint on every ordinary move.
						if (this.OwnerCtrl._Tip.Visible)
						{
							this.OwnerCtrl._Tip.Hide();
							this.OwnerCtrl.Refresh();
						}
						break;
				}

				this.OwnerCtrl.Invalidate();

				return true;
			}

			/// <summary>
			/// マウスアップを処理します。
			/// </summary>
			/// <param name="e">マウスイベント。</param>
			protected internal override bool OnMouseUp(System.Windows.Forms.MouseEventArgs e)
			{
#region 状態を初期化
				// Any button release clears the drag start, so the next move with no press does
				// not start a drag.
				this.OwnerCtrl.Cursor = Cursors.Default;
				m_BeginPoint = new Point(-1, -1);
				m_Start = null;
#endregion

				if (e.Button == MouseButtons.Right)
				{
					// The context menu opens after the right press has already updated the
					// selection.
					this.OwnerCtrl.OnTrackContextMenu(e);
				}

				return true;
			}

			/// <summary>
			/// DragOver を処理します。
			/// </summary>
			/// <param name="e">UnitDragEventArgs を指定します。</param>
			protected internal override void OnDragOver(DragEventArgs e)
			{
				IRegionInfo target;

				if (this.OwnerCtrl.ReadOnly)
				{
					OwnerCtrl._DroppedTarget = null;
					e.Effect = DragDropEffects.None;
					return;
				}

				// The Copy cursor is shown over any point, even when no target ends up
				// highlighted.
				e.Effect = DragDropEffects.Copy;

				Point point = OwnerCtrl.PointToClient(new Point(e.X, e.Y));
				SampleMapCollisionResult result = OwnerCtrl.Collision(point.X, point.Y);

				target = result.RegionInfo;
				this.OwnerCtrl._DroppedTarget = null;

				// Possible targets are a blank region, any real row, or a real key with exactly
				// one row, whose file a drop would replace.
				if (target.Region == null)
				{
					this.OwnerCtrl._DroppedTarget = target;
				}
				else if (target is VelocityRegionInfo)
				{
					this.OwnerCtrl._DroppedTarget = target;
				}
				else if (target is KeyRegionInfo)
				{
					if (target.Region.Target.Children.Count == 1)
						this.OwnerCtrl._DroppedTarget = target;
				}

				this.OwnerCtrl.Invalidate();
			}

			/// <summary>
			/// DragLeave を処理します。
			/// </summary>
			/// <param name="e">UnitDragEventArgs を指定します。</param>
			protected internal override void OnDragLeave(EventArgs e)
			{
				OwnerCtrl._DroppedTarget = null;
				OwnerCtrl.Invalidate();
			}

			/// <summary>
			/// DragDrop を処理します。
			/// </summary>
			/// <param name="e">UnitDragEventArgs を指定します。</param>
			protected internal override void OnDragDrop(DragEventArgs e)
			{
				string[] data;

				if (this.OwnerCtrl.ReadOnly)
				{
					OwnerCtrl._DroppedTarget = null;
					e.Effect = DragDropEffects.None;
					return;
				}

				// ドロップする内容が単一のファイルでなければ終了
				data = e.Data.GetData(DataFormats.FileDrop) as string[];

				// The subscribers are asked before anything changes; a Cancel from any of them
				// skips the edit.
				if (data != null && data.Length == 1 &&
					this.OwnerCtrl.OnDropped(new DroppedEventArgs(data[0])))
				{
					Point point = OwnerCtrl.PointToClient(new Point(e.X, e.Y));
					// The target is found with a fresh hit test at the drop point, not from the
					// highlight left by DragOver.
					SampleMapCollisionResult result = OwnerCtrl.Collision(point.X, point.Y);
					IRegionInfo target = result.RegionInfo;

					// VelocityRegion 上にドロップしたばあい
					if (target is VelocityRegionInfo)
					{
						((IVelocityRegion)((VelocityRegionInfo)target).Region).FilePath = data[0];
					}
					// KeyRegion 上にドロップしたばあい
					else if (target is KeyRegionInfo)
					{
						KeyRegionInfo info = (KeyRegionInfo)target;

						// A drop on a blank key, or on its velocity area, which Collision reports
						// as the blank key, creates a region there. Its index is the number of
						// real regions before it.
						if (info.Region == null)
						{
							int count = 0;

							for (KeyRegionInfo prev = info; prev != null; prev = (KeyRegionInfo)prev.Prev)
							{
								if (prev.Region != null)
									count++;
							}

							this.OwnerCtrl.CreateKeyRegion(count, info.Minimum, info.Maximum, data[0]);
						}
						else if (info.Region.Target.Children.Count == 1)
						{
							((IVelocityRegion)info.VelocityRegionInfos[0].Region).FilePath = data[0];
						}
					}
				}

				// The highlight is cleared and the infos are rebuilt after every drop, whether or
				// not anything changed.
				OwnerCtrl._DroppedTarget = null;
				OwnerCtrl.UpdateInfos();
			}

			/// <summary>
			/// Doubleをクリックを処理します。
			/// </summary>
			/// <param name="e">マウスイベント。</param>
			protected internal override void OnDoubleClick(System.Windows.Forms.MouseEventArgs e)
			{
				if (this.OwnerCtrl.ItemsSource.Items == null)
					return;

				if (this.OwnerCtrl.ReadOnly)
					return;

				if (e.Button != MouseButtons.Left)
					return;

				var current = this.OwnerCtrl.Collision(e.X, e.Y);

				// "None" covers both a blank key strip and its blank velocity area. A double-click
				// on a real key strip does nothing.
				if (current.Type == "None")
				{
					this.OwnerCtrl.CreateKeyRegionFromFile(current.RegionInfo);
					this.OwnerCtrl.UpdateInfos();
					this.OwnerCtrl.Invalidate();
				}
				else if (current.Type == "VelocityRegion")
				{
					this.OwnerCtrl.ChangeVelocityRegionFile(current.RegionInfo);
					this.OwnerCtrl.UpdateInfos();
					this.OwnerCtrl.Invalidate();
				}
			}

			/// <summary>
			/// マウスホイールを処理します。
			/// </summary>
			/// <param name="e">マウスイベント。</param>
			protected internal override bool OnMouseWheel(System.Windows.Forms.MouseEventArgs e)
			{
				// The wheel is handled as a no-op, because the map never scrolls.
				return true;
			}

			/// <summary>
			/// KeyDown を処理します。
			/// </summary>
			/// <param name="e">キーイベント。</param>
			protected internal override void OnKeyDown(KeyEventArgs e)
			{
			}
		}

		/// <summary>
		/// KeyRegion の長さを変更します。
		/// </summary>
		private class KeyRegionLengthOperator : SampleMapCtrlOperator
		{
			private System.Drawing.Point m_BeginPoint = new System.Drawing.Point(-1, -1);
			private SampleMapCollisionResult m_Start;

			/// <summary>
			/// コンストラクタ
			/// </summary>
			public KeyRegionLengthOperator(SampleMapCtrl ctrl) : base(ctrl) { }

			/// <summary>
			/// オペレータを初期化します。
			/// </summary>
			protected internal override void Initialize(System.Drawing.Point beginPoint)
			{
				// Only reached from a key splitter hit, so m_Start.Type is one of the two key
				// splitter types that KeyRegionLength understands.
				m_BeginPoint = beginPoint;
				m_Start = this.OwnerCtrl.Collision(beginPoint.X, beginPoint.Y);

				this.OwnerCtrl.DrawVSplitEnable = true;
				this.OwnerCtrl.DrawVSplitPosition = this.OwnerCtrl.KeyRegionLength(m_BeginPoint.X, m_Start.Type, m_Start.RegionInfo);
				// The two neighbouring keys are stored so that Draw can show both as modified
				// during the drag.
				this.OwnerCtrl._SampleKeyRegions = this.OwnerCtrl.SampleKeyRegions(m_Start.Type, m_Start.RegionInfo);
			}

			/// <summary>
			/// マウスドラッグを処理します。
			/// </summary>
			/// <param name="e">マウスイベント。</param>
			protected internal override bool OnMouseMove(System.Windows.Forms.MouseEventArgs e)
			{
				// The line follows the mouse but snaps to clamped key boundaries.
				this.OwnerCtrl.DrawVSplitPosition = this.OwnerCtrl.KeyRegionLength(e.X, m_Start.Type, m_Start.RegionInfo);
				this.OwnerCtrl.Invalidate();

				return true;
			}

			/// <summary>
			/// マウスアップを処理します。
			/// </summary>
			/// <param name="e">マウスイベント。</param>
			protected internal override bool OnMouseUp(System.Windows.Forms.MouseEventArgs e)
			{
				int x = this.OwnerCtrl.KeyRegionLength(e.X, m_Start.Type, m_Start.RegionInfo);
				// The snapped x is the left edge of a key, so GetKeyByPosition returns that same
				// key. For example, with widths of 5, x = 55 gives key 11.
				this.OwnerCtrl.SetConstantKeyRegion(this.OwnerCtrl.SampleKeyRegions(m_Start.Type, m_Start.RegionInfo), this.OwnerCtrl.GetKeyByPosition(x));

				this.OwnerCtrl.Cursor = Cursors.Default;
				m_BeginPoint = new Point(-1, -1);
				m_Start = null;

				// Drawing is switched off and control returns to ExchangeOperator after the
				// boundary is committed and the infos are rebuilt.
				this.OwnerCtrl.DrawVSplitEnable = false;
				this.OwnerCtrl.ChangeOperatorToExchange();
				this.OwnerCtrl.Invalidate();

				return true;
			}
		}

		/// <summary>
		/// VelocityRegion の長さを変更します。
		/// </summary>
		private class VelocityRegionLengthOperator : SampleMapCtrlOperator
		{
			private System.Drawing.Point m_BeginPoint = new System.Drawing.Point(-1, -1);
			private SampleMapCollisionResult m_Start;

			/// <summary>
			/// コンストラクタ
			/// </summary>
			public VelocityRegionLengthOperator(SampleMapCtrl ctrl) : base(ctrl) { }

			/// <summary>
			/// オペレータを初期化します。
			/// </summary>
			protected internal override void Initialize(System.Drawing.Point beginPoint)
			{
				m_BeginPoint = beginPoint;
				m_Start = this.OwnerCtrl.Collision(beginPoint.X, beginPoint.Y);

				this.OwnerCtrl.DrawHSplitEnable = true;
				this.OwnerCtrl.DrawHSplitPosition = this.OwnerCtrl.VelocityRegionLength(m_BeginPoint.Y, m_Start.Type, m_Start.RegionInfo);
				// The horizontal line spans only the width of the column being resized.
				this.OwnerCtrl.DrawHSplitBegin = m_Start.RegionInfo.Bounds.X;
				this.OwnerCtrl.DrawHSplitEnd = m_Start.RegionInfo.Bounds.X + m_Start.RegionInfo.Bounds.Width;
				this.OwnerCtrl._SampleVelocityRegions = this.OwnerCtrl.SampleVelocityRegions(m_Start.Type, m_Start.RegionInfo);
			}

			/// <summary>
			/// マウスドラッグを処理します。
			/// </summary>
			/// <param name="e">マウスイベント。</param>
			protected internal override bool OnMouseMove(System.Windows.Forms.MouseEventArgs e)
			{
				int y = this.OwnerCtrl.VelocityRegionLength(e.Y, m_Start.Type, m_Start.RegionInfo);
				this.OwnerCtrl.DrawHSplitPosition = y;

				// The tooltip shows the minimum that the upper row will get, including the
				// one-step shift applied when the boundary reaches the lower row's minimum.
				int tipValue = OwnerCtrl.TipValue(OwnerCtrl.SampleVelocityRegions(m_Start.Type, m_Start.RegionInfo), OwnerCtrl.GetVelocityByPosition(y));
				OwnerCtrl._Tip.Value = tipValue;

				OwnerCtrl._Tip.SetLocation(e.X, e.Y);
				OwnerCtrl._Tip.Show();
				OwnerCtrl.Refresh();

				return true;
			}

			/// <summary>
			/// マウスアップを処理します。
			/// </summary>
			/// <param name="e">マウスイベント。</param>
			protected internal override bool OnMouseUp(System.Windows.Forms.MouseEventArgs e)
			{
				int y = this.OwnerCtrl.VelocityRegionLength(e.Y, m_Start.Type, m_Start.RegionInfo);
				// The clamped y is turned back into a boundary velocity and committed to both
				// neighbouring rows in one transaction.
				this.OwnerCtrl.SetConstantVelocityRegion(this.OwnerCtrl.SampleVelocityRegions(m_Start.Type, m_Start.RegionInfo), this.OwnerCtrl.GetVelocityByPosition(y));

				this.OwnerCtrl.Cursor = Cursors.Default;
				m_BeginPoint = new Point(-1, -1);
				m_Start = null;
				this.OwnerCtrl.DrawHSplitEnable = false;
				this.OwnerCtrl.ChangeOperatorToExchange();

				// The tooltip is hidden after control returns to ExchangeOperator, and Refresh
				// repaints at once without the line.
				this.OwnerCtrl._Tip.Hide();
				this.OwnerCtrl.Refresh();

				return true;
			}
		}

		/// <summary>
		/// KeyRegion 及び VelocityRegion のドラッグ＆ドロップを処理します。
		/// </summary>
		private class RegionDragOperator : SampleMapCtrlOperator
		{
			private System.Drawing.Point m_BeginPoint = new System.Drawing.Point(-1, -1);
			private SampleMapCollisionResult m_Start;

			/// <summary>
			/// コンストラクタ
			/// </summary>
			public RegionDragOperator(SampleMapCtrl ctrl) : base(ctrl) { }

			/// <summary>
			/// ドラッグ＆ドロップの開始時に、オペレータを初期化します。
			/// </summary>
			protected internal override void Initialize(System.Drawing.Point beginPoint)
			{
				m_BeginPoint = beginPoint;
				m_Start = this.OwnerCtrl.Collision(beginPoint.X, beginPoint.Y);

				// DoDragDrop does not return until the drag ends. The data object is the hit
				// result itself, so a drop elsewhere would receive that object.
				this.OwnerCtrl.DoDragDrop(m_Start, DragDropEffects.Copy | DragDropEffects.Link);
			}


			/// <summary>
			/// マウスダウンを処理します。
			/// </summary>
			/// <param name="e">マウスイベント。</param>
			protected internal override bool OnMouseDown(System.Windows.Forms.MouseEventArgs e)
			{
				if (this.OwnerCtrl.ItemsSource.Items != null &&
					this.OwnerCtrl.ItemsSource.Items.Count > 0)
				{
					if (e.Button == MouseButtons.Left)
					{
						this.OwnerCtrl.UpdateSelection(e.X, e.Y);
						m_BeginPoint = new Point(e.X, e.Y);
						m_Start = this.OwnerCtrl.Collision(e.X, e.Y);
					}
					else if (e.Button == MouseButtons.Right)
					{
						this.OwnerCtrl.UpdateSelection(e.X, e.Y);
					}
				}

				// Any press after a drag has ended performs ExchangeOperator's selection handling
				// and then returns control to that operator.
				this.OwnerCtrl.ChangeOperatorToExchange(new Point(e.X, e.Y));
				return true;
			}

			/// <summary>
			/// マウスドラッグを処理します。
			/// </summary>
			/// <param name="e">マウスイベント。</param>
			protected internal override bool OnMouseMove(MouseEventArgs e)
			{
				this.OwnerCtrl.ChangeOperatorToExchange();
				return true;
			}

			/// <summary>
			/// DragOver を処理します。
			/// </summary>
			/// <param name="e">UnitDragEventArgs を指定します。</param>
			protected internal override void OnDragOver(DragEventArgs e)
			{
				IRegionInfo target;

				// Link stands for a move here, and holding Ctrl turns it into a copy, matching the
				// branch that OnDragDrop takes.
				e.Effect = DragDropEffects.Link;
				OwnerCtrl._DroppedTarget = null;

				Point point = OwnerCtrl.PointToClient(new Point(e.X, e.Y));
				SampleMapCollisionResult result = OwnerCtrl.Collision(point.X, point.Y);

				if ((System.Windows.Forms.Control.ModifierKeys & System.Windows.Forms.Keys.Control) == System.Windows.Forms.Keys.Control)
					e.Effect = DragDropEffects.Copy;

				// Dropping a region onto itself is refused.
				if (result.RegionInfo == m_Start.RegionInfo)
				{
					e.Effect = DragDropEffects.None;
				}
				else
				{
					target = result.RegionInfo;

					if (target.Region == null)
					{
						OwnerCtrl._DroppedTarget = target;
					}
					else if (target is VelocityRegionInfo)
					{
						VelocityRegionInfo info = (VelocityRegionInfo)target;

						if (m_Start.Type == "VelocityRegion")
						{
							OwnerCtrl._DroppedTarget = target;
						}
						else if (m_Start.Type == "KeyRegion")
						{
							// When a key is dragged over a row of another key, that whole key
							// becomes the target; the dragged key's own rows are refused.
							if (info.KeyRegionInfo == m_Start.RegionInfo)
								e.Effect = DragDropEffects.None;
							else
								OwnerCtrl._DroppedTarget = info.KeyRegionInfo;
						}
					}
					else if (target is KeyRegionInfo)
					{
						// A row can be dropped onto a key only if that key is not its own parent
						// and has exactly one row, which OnDragDrop then uses as Children[0].
						if (m_Start.Type != "VelocityRegion")
							OwnerCtrl._DroppedTarget = target;
						else if (((VelocityRegionInfo)m_Start.RegionInfo).KeyRegionInfo == target)
							e.Effect = DragDropEffects.None;
						else if (target.Region.Target.Children.Count != 1)
							e.Effect = DragDropEffects.None;
						else
							OwnerCtrl._DroppedTarget = target;
					}
				}

				if (OwnerCtrl._Tip.Visible)
				{
					OwnerCtrl._Tip.Hide();
					OwnerCtrl.Refresh();
				}

				OwnerCtrl.Invalidate();
			}

			/// <summary>
			/// DragLeave を処理します。
			/// </summary>
			/// <param name="e">UnitDragEventArgs を指定します。</param>
			protected internal override void OnDragLeave(EventArgs e)
			{
				// The drag state is reset only when the highlight is the dragged region itself;
				// the highlight is cleared in every case.
				if (m_Start.RegionInfo == OwnerCtrl._DroppedTarget)
				{
					m_BeginPoint = new Point(-1, -1);
					m_Start = null;
					this.OwnerCtrl.ChangeOperatorToExchange();
				}

				OwnerCtrl._DroppedTarget = null;
				OwnerCtrl.Invalidate();
			}

			/// <summary>
			/// DragDrop を処理します。
			/// </summary>
			/// <param name="e">UnitDragEventArgs を指定します。</param>
			protected internal override void OnDragDrop(DragEventArgs e)
			{
				// The target is the last highlight set by OnDragOver, so a refused position leaves
				// it null and the drop does nothing.
				IRegionInfo droppedTarget = OwnerCtrl._DroppedTarget;

				if (droppedTarget != null)
				{
					if ((System.Windows.Forms.Control.ModifierKeys & System.Windows.Forms.Keys.Control) == System.Windows.Forms.Keys.Control)
					{
						// コピー
						if (m_Start.RegionInfo is KeyRegionInfo)
						{
							if (droppedTarget.Region == null)
							{
								// When the target is blank, the copy is placed over that gap's key
								// range; otherwise it is copied onto the target key region.
								OwnerCtrl.ItemsSource.CopyKeyRegion(
									(IKeyRegion)m_Start.RegionInfo.Region,
									droppedTarget.Minimum,
									droppedTarget.Maximum);
							}
							else
							{
								OwnerCtrl.ItemsSource.CopyKeyRegion(
									(IKeyRegion)m_Start.RegionInfo.Region,
									(IKeyRegion)droppedTarget.Region);
							}
						}
						else if (m_Start.RegionInfo is VelocityRegionInfo)
						{
							if (droppedTarget.Region == null)
							{
								OwnerCtrl.ItemsSource.CopyVelocityRegion(
									(IVelocityRegion)m_Start.RegionInfo.Region,
									droppedTarget.Minimum,
									droppedTarget.Maximum);
							}
							else
							{
								IVelocityRegion velocityRegion = null;

								if (droppedTarget.Region is IVelocityRegion)
									velocityRegion = (IVelocityRegion)droppedTarget.Region;
								else
									velocityRegion = ((IKeyRegion)droppedTarget.Region).Children[0];

								OwnerCtrl.ItemsSource.CopyVelocityRegion(
									(IVelocityRegion)m_Start.RegionInfo.Region,
									velocityRegion);
							}
						}
					}
					else
					{
						// 移動
						if (m_Start.RegionInfo is KeyRegionInfo)
						{
							if (droppedTarget.Region == null)
							{
								// Moving onto a blank gap changes the key range of the region,
								// while moving onto a real key swaps the two.
								OwnerCtrl.ItemsSource.ChangeKeyRegionValue(
									(IKeyRegion)m_Start.RegionInfo.Region,
									droppedTarget.Minimum,
									droppedTarget.Maximum);
							}
							else
							{
								OwnerCtrl.ItemsSource.SwapKeyRegion(
									(IKeyRegion)m_Start.RegionInfo.Region,
									(IKeyRegion)droppedTarget.Region);
							}
						}
						else if (m_Start.RegionInfo is VelocityRegionInfo)
						{
							if (droppedTarget.Region == null)
							{
								// A row moved onto a blank gap is removed from its key and
								// recreated over the gap's key range.
								OwnerCtrl.ItemsSource.RemoveAndCreateVelocityRegion(
									(IVelocityRegion)m_Start.RegionInfo.Region,
									droppedTarget.Minimum,
									droppedTarget.Maximum);
							}
							else
							{
								IVelocityRegion swap = null;

								if (droppedTarget.Region is IVelocityRegion)
									swap = (IVelocityRegion)droppedTarget.Region;
								else
									swap = ((IKeyRegion)droppedTarget.Region).Children[0];

								OwnerCtrl.ItemsSource.SwapVelocityRegion(
									(IVelocityRegion)m_Start.RegionInfo.Region,
									swap);
							}
						}
					}
				}

				// The highlight is cleared and control returns to ExchangeOperator after every
				// drop, even when there was no target.
				OwnerCtrl._DroppedTarget = null;
				this.OwnerCtrl.ChangeOperatorToExchange();
				OwnerCtrl.Invalidate();
			}
		}

		/// <summary>
		/// リージョンの選択情報。
		/// </summary>
		/// <threadsafety static="true" instance="false"/>
		private class SelectedRegionInfo : List<IRegionInfo>
		{
			/// <summary>
			/// KeyRegion の情報を含んでいるかの判断を取得します。
			/// </summary>
			public bool ContainsKeyRegionInfo
			{
				// True when any key info is in the list.
				get
				{
					bool retVal = false;
					foreach (IRegionInfo item in this)
					{
						if (item is KeyRegionInfo)
						{
							retVal = true;
							break;
						}
					}

					return retVal;
				}
			}

			/// <summary>
			/// VelocityRegion の情報を含んでいるかの判断を取得します。
			/// </summary>
			public bool ContainsVelocityRegionInfo
			{
				// Counts only rows selected on their own; rows whose key is also selected are
				// skipped.
				get
				{
					bool retVal = false;
					foreach (IRegionInfo item in this)
					{
						if ((item is VelocityRegionInfo) == false)
							continue;

						if (Contains((IRegionInfo)((VelocityRegionInfo)item).KeyRegionInfo) == true)
							continue;

						retVal = true;
						break;
					}

					return retVal;
				}
			}

			/// <summary>
			/// KeyRegion オブジェクトを取得します。
			/// </summary>
			public IKeyRegion[] SelectedKeyRegions
			{
				// Classifies entries by the type of their Region, so blank infos are never
				// returned.
				get
				{
					List<IKeyRegion> list = new List<IKeyRegion>();

					foreach (IRegionInfo item in this)
					{
						if ((item.Region is IKeyRegion) == false)
							continue;

						list.Add((IKeyRegion)item.Region);
					}

					return list.ToArray();
				}
			}

			/// <summary>
			/// VelocityRegion オブジェクトを取得します。
			/// </summary>
			public IVelocityRegion[] SelectedVelocityRegions
			{
				get
				{
					List<IVelocityRegion> list = new List<IVelocityRegion>();

					foreach (IRegionInfo item in this)
					{
						if ((item.Region is IVelocityRegion) == false)
							continue;

						list.Add((IVelocityRegion)item.Region);
					}

					return list.ToArray();
				}
			}

			/// <summary>
			/// 指定された リージョンを選択リージョンに含めます。
			/// </summary>
			public void Select(IRegionInfo region)
			{
				// Null and duplicate entries are ignored, where a duplicate means the same Region,
				// so each region appears at most once.
				if (region == null)
					return;

				if (this.Contains(region))
					return;

				this.Add(region);
			}

			/// <summary>
			/// 指定された リージョンを選択リージョンから除外します。
			/// </summary>
			public void UnSelect(IRegionInfo region)
			{
				if (region == null)
					return;

				// An info that is not present is ignored.
				if (!this.Contains(region))
					return;

				this.Remove(region);
			}

			/// <summary>
			/// 指定された リージョンが選択されているかを取得します。
			/// </summary>
			public bool IsSelected(IRegionInfo region)
			{
				return this.Contains(region);
			}

			/// <summary>
			/// 指定されたリージョンを含んでいるかを返します。
			/// </summary>
			public bool Contains(IRegionInfo region)
			{
				// Compares Region references, so two info objects for the same region count as
				// one; this is what lets IsSelected match rows across redraws.
				foreach (IRegionInfo item in this)
				{
					if (item.Region == region.Region)
						return true;
				}

				return false;
			}

			/// <summary>
			/// 指定されたリージョンを含んでいるかを返します。
			/// </summary>
			public bool Contains(IRegion region)
			{
				// Compares Target instead, so UpdateSampleRegionInfos can find a match for any
				// region object that shares the selected one's Target.
				if (region == null)
					return false;

				foreach (IRegionInfo item in this)
				{
					if (item == null)
						continue;

					if (item.Region == null)
						continue;

					if (item.Region.Target != region.Target)
						continue;

					return true;
				}

				return false;
			}

			/// <summary>
			/// インスタンスを初期化します。
			/// </summary>
			public SelectedRegionInfo()
			{
			}
		}

		/// <summary>
		/// ゲージオブジェクト。
		/// </summary>
		/// <threadsafety static="true" instance="false"/>
		private class SampleMapCrtlToolTip : System.Windows.Forms.UserControl
		{
			private SampleMapCtrl m_OwnerCtrl;
			private int m_Value;

			/// <summary>
			/// コンストラクタ
			/// </summary>
			/// <param name="control"></param>
			public SampleMapCrtlToolTip(SampleMapCtrl control)
				: base()
			{
				m_OwnerCtrl = control;
				this.Parent = control;
				// A fixed 26 by 13 size, which SetLocation uses to keep the tooltip inside its
				// parent.
				this.Bounds = new System.Drawing.Rectangle(0, 0, 26, 13);
				// Starts hidden; the operators show it while a velocity splitter is hovered or
				// dragged.
				this.Hide();
			}

			#region プロパティ

			/// <summary>
			/// 値を取得／設定します。
			/// </summary>
			public int Value
			{
				get { return m_Value; }
				set
				{
					// The value is clamped to 0 to 127, so a boundary of 128 from
					// GetVelocityByPosition displays as 127.
					if (value > 127)
					{
						m_Value = 127;
						return;
					}

					if (value < 0)
					{
						m_Value = 0;
						return;
					}

					m_Value = value;
				}
			}
			#endregion

			/// <summary>
			/// 位置情報を更新します。
			/// </summary>
			/// <param name="x"></param>
			/// <param name="y"></param>
			public void SetLocation(int x, int y)
			{
				// The tooltip is placed 10 pixels right of and 5 pixels below the cursor, then
				// pushed back inside the parent and below the key strip. For example, near the
				// right edge, x becomes the parent width minus 26.
				int newX = x + 10;
				int newY = y + 5;

				Size parentSize = this.Parent.Size;

				if (newX < -1)
					newX = 0;

				if (newY < 0 + m_OwnerCtrl.m_VelocityMarginPx)
					newY = m_OwnerCtrl.m_VelocityMarginPx;

				if (newX + 26 > parentSize.Width)
					newX = parentSize.Width - 26;

				if (newY + 13 > parentSize.Height)
					newY = parentSize.Height - 13;

				this.Location = new System.Drawing.Point(newX, newY);
			}

			/// <summary>
			/// 描画するときに呼ばれます。
			/// </summary>
			protected override void OnPaint(System.Windows.Forms.PaintEventArgs pe)
			{
				base.OnPaint(pe);
				Pen pen = new Pen(Color.Black);
				Size size = this.ClientSize;

				Rectangle region = new Rectangle
				(
					0, 0, size.Width - 1, size.Height - 1
				);

				pe.Graphics.DrawRectangle(pen, region);

				SolidBrush brush = new SolidBrush(SystemColors.Info);
				pe.Graphics.FillRectangle(brush, 1, 1, size.Width - 2, size.Height - 2);

				// The value is drawn with right-to-left direction inside a border one pixel in
				// from the edges.
				System.Drawing.StringFormat format = new System.Drawing.StringFormat(System.Drawing.StringFormatFlags.DirectionRightToLeft);

				brush.Color = SystemColors.InfoText;
				region.Inflate(-1, -1);
				RectangleF rectf = new RectangleF((PointF)region.Location, (SizeF)region.Size);

				pe.Graphics.DrawString(Value.ToString(), this.Font, brush, rectf, format);
			}
		}
	}
}
