/*
 * Windows Forms user control that shows the items of an IListItemsSource as a list under a header,
 * hosted in one or more ListCtrlCore panes that each sit in a Panel with a ListHeaderCtrl above
 * them. The outer control owns the state that all panes share: the item info array built from the
 * source, a single selection dictionary, and the registries of in-place editors, part drawers,
 * sub-items and column styles. Panes are built by Ctor and kept in cols, and most operations
 * either go to every pane or only to the active pane. When the source raises Updated, the info
 * array is rebuilt and selection entries for items that are gone are dropped. Drag, drop and
 * file-drop requests are passed to subscribers through query events that can cancel, followed by
 * execution events.
 */
namespace BraraTia.SoundFoundation.Windows.Forms
{
  using System;
  using System.Collections.Generic;
  using System.Drawing;
  using System.Linq;
  using System.Windows.Forms;
  using BraraTia.SoundFoundation.Core.Parameters;

  /// <summary>
  /// リストコントロールのコントロールです。
  /// </summary>
  public class ListCtrl : UserControl
  {
    /// <summary>
    /// Every pane built by Ctor, in creation order; the constructor adds the first one and Split
    /// adds more. ActiveCoreCtrl reads cols[0] without checking, so this list must never be empty
    /// once construction is done.
    /// </summary>
    private List<ListCtrlCore> cols = new List<ListCtrlCore>();
    private IListItemsSource itemsSource;
    /// <summary>
    /// One entry per source item, in source order, each holding its position and running Y offset;
    /// null while no ItemsSource is set, which ItemCount, ToIndex, ToItem and ContainsInfo all
    /// treat as an empty list.
    /// </summary>
    private ListItemInfo[] infos;
    /// <summary>
    /// Header height that Ctor uses to place each pane's header at the top and the list body
    /// directly below it; changing HeaderHeight resizes the headers of existing panes.
    /// </summary>
    private int headerHeight = 20;
    private ListImageDictionary images;
    private InplaceEditorDictionary inplaceEditors;
    private ListPartDrawerDictionary partDrawers;
    private ListSubItemDictionary subItems;
    private ListColumnStyleDictionary columnStyles;
    /// <summary>
    /// The only selection dictionary; every pane gets this same instance from GetItemSelecteds, so
    /// selecting in one split pane selects in all.
    /// </summary>
    private ListItemSelectedDictionary itemSelecteds;
    /// <summary>
    /// Stored only so callers can read it back; the overridden ContextMenuStrip property never
    /// passes a menu to the base control.
    /// </summary>
    private ContextMenuStrip attachedContextMenuStrip;
    /// <summary>
    /// Backing delegates for the public events, raised through the On* methods and the drop helpers
    /// below; each is null while nobody subscribes.
    /// </summary>
    private EventHandler selectChanged;
    private EventHandler editBegan;
    private EventHandler editEnded;
    /// <summary>
    /// Keys that start editing; immediateEditBeginKeys is the separate set for keys that start
    /// editing at once, and the constructor seeds it with F2.
    /// </summary>
    private KeyDictionary editBeginKeys;
    private KeyDictionary immediateEditBeginKeys;
    private ListItemDoubleClickedEventHandler itemDoubleClicked;
    private FileDroppedEventHandler queryFileDropped;
    private FileDroppedEventHandler fileDropped;
    private DroppedEventHandler queryDropped;
    private DroppedEventHandler dropped;
    private IHeaderSource headerSource;
    private bool isReadOnly;
    private bool allowDragItem;
    private bool clickedOutsideUnselectItem;
    private bool followSelectedItemToCaret;
    private bool interlockSelectedItemAndSubItem;
    private bool stopCaretLeftAndRight;
    private bool moveNewLineCaretLeftAndRight;
    private bool dropOnDragItem;
    private bool decideFileDropPosition;
    private bool suspendTransaction;
    private IListBackgroundDrawer backgroundDrawer;
    private ListContentDrawer contentDrawer;

    /// <summary>
    /// 選択変更が行われた。
    /// </summary>
    public event EventHandler SelectChanged { add { selectChanged += value; } remove { selectChanged -= value; } }

    /// <summary>
    /// 編集が始た。
    /// </summary>
    public event EventHandler EditBegan { add { editBegan += value; } remove { editBegan -= value; } }

    /// <summary>
    /// 編集が終わった。
    /// </summary>
    public event EventHandler EditEnded { add { editEnded += value; } remove { editEnded -= value; } }

    /// <summary>
    /// 項目がダブルクリックされた。
    /// </summary>
    public event ListItemDoubleClickedEventHandler ItemDoubleClicked { add { itemDoubleClicked += value; } remove { itemDoubleClicked -= value; } }

    /// <summary>
    /// ファイルがドロップされているかを判定する時に発生する。
    /// </summary>
    public event FileDroppedEventHandler QueryFileDropped { add { queryFileDropped += value; } remove { queryFileDropped -= value; } }

    /// <summary>
    /// ファイルがドロップされた。
    /// </summary>
    public event FileDroppedEventHandler FileDropped { add { fileDropped += value; } remove { fileDropped -= value; } }

    /// <summary>
    /// ドロップできるかを判定する時に発生する。
    /// </summary>
    public event DroppedEventHandler QueryDropped { add { queryDropped += value; } remove { queryDropped -= value; } }

    /// <summary>
    /// ドロップされた。
    /// </summary>
    public event DroppedEventHandler Dropped { add { dropped += value; } remove { dropped -= value; } }

    /// <summary>
    /// コンストラクタです。
    /// </summary>
    public ListCtrl()
    {
      // In-place editors are registered under string keys such as "Text" or "DropDownList", while
      // part drawers and sub-items below are added without an explicit key.
      images = new ListImageDictionary();
      inplaceEditors = new InplaceEditorDictionary();
      inplaceEditors.Add("Text", new TextInplaceEditor());
      inplaceEditors.Add("Integer", new IntegerInplaceEditor());
      inplaceEditors.Add("ULong", new ULongInplaceEditor());
      inplaceEditors.Add("Decimal", new DecimalInplaceEditor());
      inplaceEditors.Add("Double", new DoubleInplaceEditor());
      inplaceEditors.Add("Float", new FloatInplaceEditor());
      inplaceEditors.Add("FilePath", new FilePathInplaceEditor());
      inplaceEditors.Add("FilePathDialog", new OpenFilePathDialogInplaceEditor());
      inplaceEditors.Add("CheckBox", new CheckBoxInplaceEditor());
      inplaceEditors.Add("DropDown", new DropDownInplaceEditor());
      inplaceEditors.Add("AssistDropDown", new AssistDropDownInplaceEditor());
      inplaceEditors.Add("DropDownList", new DropDownListInplaceEditor());

      partDrawers = new ListPartDrawerDictionary();
      partDrawers.Add(new ListPartDrawer());
      partDrawers.Add(new ListPartBlankDrawer());
      partDrawers.Add(new ListPartTextDrawer());
      partDrawers.Add(new ListPartFilePathDrawer());
      partDrawers.Add(new ListPartIntegerDrawer());
      partDrawers.Add(new ListPartULongDrawer());
      partDrawers.Add(new ListPartDecimalDrawer());
      partDrawers.Add(new ListPartDoubleDrawer());
      partDrawers.Add(new ListPartFloatDrawer());
      partDrawers.Add(new ListPartCheckBoxDrawer());
      partDrawers.Add(new ListPartButtonDrawer());
      partDrawers.Add(new ListPartSizeDrawer());

      subItems = new ListSubItemDictionary();
      subItems.Add(new ListSubItem());
      subItems.Add(new ListSubItemRowHeader());
      subItems.Add(new ListSubItemText());
      subItems.Add(new ListSubItemInteger());
      subItems.Add(new ListSubItemULong());
      subItems.Add(new ListSubItemDecimal());
      subItems.Add(new ListSubItemDouble());
      subItems.Add(new ListSubItemFloat());
      subItems.Add(new ListSubItemFilePath());
      subItems.Add(new ListSubItemCheckBox());
      subItems.Add(new ListSubItemDropDown());
      subItems.Add(new ListSubItemAssistDropDown());
      subItems.Add(new ListSubItemDropDownList());
      subItems.Add(new ListSubItemSize());

      columnStyles = new ListColumnStyleDictionary();
      itemSelecteds = new ListItemSelectedDictionary();
      editBeginKeys = new KeyDictionary();
      immediateEditBeginKeys = new KeyDictionary();

      // The drawers are assigned before Ctor creates the first pane, so that pane never sees them
      // unset.
      BackgroundDrawer = new ListBackgroundDrawer();
      ContentDrawer = new ListContentDrawer();

      // Builds the first pane directly inside this control, which guarantees cols holds one entry
      // before any other member runs.
      Ctor(this);
      ImmediateEditBeginKeys.Add(Keys.F2);
      // Defaults for the behaviour switches; ReadOnly, ClickedOutsideUnselectItem,
      // DecideFileDropPosition and SuspendTransaction are left at false.
      AllowDragItem = true;
      FollowSelectedItemToCaret = true;
      InterlockSelectedItemAndSubItem = true;
      StopCaretLeftAndRight = false;
      MoveNewLineCaretLeftAndRight = true;
      DropOnDragItem = false;
    }

    /// <summary>
    /// コンテキストメニューストリップを使用できません。
    /// </summary>
    public override ContextMenuStrip ContextMenuStrip
    {
      get
      {
        // Returns null and discards any value set, so no menu is exposed through the standard
        // property; use AttachedContextMenuStrip instead.
        return null;
      }
      set
      {
      }
    }

    /// <summary>
    /// このコントロールにアタッチしたコンテキストメニューストリップを取得します。
    /// </summary>
    public ContextMenuStrip AttachedContextMenuStrip
    {
      get
      {
        return attachedContextMenuStrip;
      }
      set
      {
        attachedContextMenuStrip = value;
      }
    }

    /// <summary>
    /// このコントロールを読み込み専用にするか判定します。
    /// </summary>
    public bool ReadOnly
    {
      get
      {
        return isReadOnly;
      }
      set
      {
        isReadOnly = value;
      }
    }

    /// <summary>
    /// アイテムをドラッグ可能とするかを取得または設定します。
    /// true の場合はドラッグ可能となります。false の場合はドラッグ可能となりません。
    /// </summary>
    public bool AllowDragItem
    {
      get
      {
        return allowDragItem;
      }
      set
      {
        allowDragItem = value;
      }
    }

    /// <summary>
    /// 選択状態を解除するかを設定します。
    /// </summary>
    public bool ClickedOutsideUnselectItem
    {
      get
      {
        return clickedOutsideUnselectItem;
      }
      set
      {
        clickedOutsideUnselectItem = value;
      }
    }

    /// <summary>
    /// 選択項目へキャレットを合わせます。
    /// </summary>
    public bool FollowSelectedItemToCaret
    {
      get
      {
        return followSelectedItemToCaret;
      }
      set
      {
        followSelectedItemToCaret = value;
      }
    }

    /// <summary>
    /// 選択項目とサブ項目を一致させます。
    /// </summary>
    public bool InterlockSelectedItemAndSubItem
    {
      get
      {
        return interlockSelectedItemAndSubItem;
      }
      set
      {
        interlockSelectedItemAndSubItem = value;
      }
    }

    /// <summary>
    /// キャレット移動の左右を止めます。
    /// </summary>
    public bool StopCaretLeftAndRight
    {
      get
      {
        return stopCaretLeftAndRight;
      }
      set
      {
        stopCaretLeftAndRight = value;
      }
    }

    /// <summary>
    /// 改行サブ項目は左右ではなく、上下に移動します。
    /// </summary>
    public bool MoveNewLineCaretLeftAndRight
    {
      get
      {
        return moveNewLineCaretLeftAndRight;
      }
      set
      {
        moveNewLineCaretLeftAndRight = value;
      }
    }

    /// <summary>
    /// ドラッグしている項目の真ん中にドロップできるかを取得します。
    /// </summary>
    public bool DropOnDragItem
    {
      get
      {
        return dropOnDragItem;
      }
      set
      {
        dropOnDragItem = value;
      }
    }

    /// <summary>
    /// ファイルドラッグの捜査時にドロップの場所を決定するかを取得または設定します。
    /// </summary>
    public bool DecideFileDropPosition
    {
      get
      {
        return decideFileDropPosition;
      }
      set
      {
        decideFileDropPosition = value;
      }
    }

    /// <summary>
    /// トランザクション処理を停止する値を取得または設定します。
    /// </summary>
    public bool SuspendTransaction
    {
      get
      {
        return suspendTransaction;
      }
      set
      {
        suspendTransaction = value;
      }
    }

    /// <summary>
    /// 編集を開始するキーの辞書を取得します。
    /// </summary>
    public KeyDictionary EditBeginKeys
    {
      get
      {
        return editBeginKeys;
      }
    }

    /// <summary>
    /// 編集を即座に開始するキーの辞書を取得します。
    /// </summary>
    public KeyDictionary ImmediateEditBeginKeys
    {
      get
      {
        return immediateEditBeginKeys;
      }
    }

    /// <summary>
    /// <see cref='Forms.Keys'/> が即座に編集を開始するキーかを判定します。
    /// </summary>
    /// <param name='key'> <see cref='Forms.Keys'/>。</param>
    /// <returns>即座に編集を開始する場合は true を返し、そうではない場合は false を返します。</returns>
    public bool ContainsImmediateEditBeginKey(Keys key)
    {
      return ImmediateEditBeginKeys.Contains(key);
    }

    /// <summary>
    /// <see cref='Forms.Keys'/> が編集を開始するキーかを判定します。
    /// </summary>
    /// <param name='key'> <see cref='Forms.Keys'/>。</param>
    /// <returns>編集を開始する場合は true を返し、そうではない場合は false を返します。</returns>
    public bool ContainsEditBeginKey(Keys key)
    {
      return EditBeginKeys.Contains(key);
    }

    /// <summary>
    /// 画像の辞書を取得します。
    /// </summary>
    public ListImageDictionary Images
    {
      get
      {
        return images;
      }
    }

    /// <summary>
    /// 背景ドロワーを取得または設定します。
    /// </summary>
    public IListBackgroundDrawer BackgroundDrawer
    {
      get
      {
        return backgroundDrawer;
      }
      set
      {
        backgroundDrawer = value;
      }
    }

    /// <summary>
    /// コンテンツドロワーを取得または設定します。
    /// </summary>
    public ListContentDrawer ContentDrawer
    {
      get
      {
        return contentDrawer;
      }
      set
      {
        contentDrawer = value;
      }
    }

    /// <summary>
    /// パートドロワーの辞書を取得します。
    /// </summary>
    public ListPartDrawerDictionary PartDrawers
    {
      get
      {
        return partDrawers;
      }
    }

    /// <summary>
    /// インプレイスエディターの辞書を取得します。
    /// </summary>
    public InplaceEditorDictionary InplaceEditors
    {
      get
      {
        return inplaceEditors;
      }
    }

    /// <summary>
    /// カラムスタイルの辞書を取得します。
    /// </summary>
    public ListColumnStyleDictionary ColumnStyles
    {
      get
      {
        return columnStyles;
      }
    }

    /// <summary>
    /// リストコントロールのアイテムのソースを取得または設定します。
    /// </summary>
    public IListItemsSource ItemsSource
    {
      get
      {
        return itemsSource;
      }
      set
      {
        // Unsubscribing from the previous source keeps its later Updated events from rebuilding
        // this control after it has been replaced.
        if (itemsSource != null)
        {
          itemsSource.Updated -= Src_Updated;
        }
        itemsSource = value;
        if (itemsSource != null)
        {
          itemsSource.Updated += Src_Updated;
        }
        // The infos are rebuilt here, and selection entries for items that are missing from the
        // new source are pruned.
        UpdateInfos();
        UpdateSelectedItems();
      }
    }

    /// <summary>
    /// ヘッダーソースを取得または設定します。
    /// </summary>
    public IHeaderSource HeaderSource {
      get
      {
        return headerSource;
      }
      set
      {
        headerSource = value;
        // The new header source is pushed to every existing pane and each scroll bar is
        // recomputed, since the header layout may change the scrollable extent.
        foreach (ListCtrlCore lcc in cols)
        {
          lcc.HeaderSource = headerSource;
          lcc.UpdateScrollBar();
        }
      }
    }

    /// <summary>
    /// ヘッダーの高さを取得または設定します。
    /// </summary>
    public int HeaderHeight
    {
      get
      {
        return headerHeight;
      }
      set
      {
        headerHeight = value;
        // Existing headers are resized at once; panes created later by Ctor read the stored value.
        foreach (ListCtrlCore lcc in cols)
        {
          lcc.ResizeHeaderHeight(headerHeight);
        }
      }
    }

    /// <summary>
    /// リストコントロールのアイテムの情報を取得します。
    /// </summary>
    public IListItemInfo[] ItemInfos
    {
      get
      {
        return infos;
      }
    }

    /// <summary>
    /// リストコントロールのサブアイテムの辞書を取得します。
    /// </summary>
    public ListSubItemDictionary SubItems
    {
      get
      {
        return subItems;
      }
    }

    /// <summary>
    /// アイテムの数を取得します。
    /// </summary>
    public int ItemCount
    {
      get
      {
        // With no source set the count is 0 rather than an exception.
        if (infos == null) {
          return 0;
        } else {
          return infos.Length;
        }
      }
    }

    /// <summary>
    /// アイテムからインデックスに変換します。
    /// </summary>
    /// <param name='item'>アイテム。</param>
    /// <returns>インデックス。</returns>
    public int ToIndex(IListItem item)
    {
      // Linear scan comparing by reference, as == on interface types does; the loop position
      // equals the index InfoCreator stored. Returns -1 when the item is absent or there are no
      // infos.
      if (infos != null) {
        int i = -1;
        foreach (IListItemInfo ii in infos) {
          ++i;
          if (ii.Item == item) {
            return i;
          }
        }
        return -1;
      } else {
        return -1;
      }
    }

    /// <summary>
    /// インデックスからアイテムに変換します。
    /// </summary>
    /// <param name='index'>インデックス。</param>
    /// <returns>アイテム。</returns>
    public IListItem ToItem(int index)
    {
      if (infos != null) {
        // Indexes outside 0..Length-1 give null instead of throwing; for example ToItem(-1) or
        // ToItem(ItemCount) both return null.
        if (0 <= index && index < infos.Length) {
          return infos[index].Item;
        }
      }
      return null;
    }

    /// <summary>
    /// 対象のアイテムへ移動します。
    /// </summary>
    /// <param name='item'>対象のアイテム。</param>
    public void ShowByItem(IListItem item)
    {
      // Acts on the focused pane, or on the first pane when none has focus.
      ListCtrlCore lcc = ActiveCoreCtrl;
      lcc.ShowItem(item);
    }

    /// <summary>
    /// 全ての項目を選択します。
    /// </summary>
    public void SelectAll()
    {
      // Clears first so the dictionary holds exactly the current items, then marks each one as
      // selected; SelectChanged is not raised here.
      if (ItemInfos != null) {
        ListItemSelectedDictionary ds = GetItemSelecteds();
        ds.Clear();
        foreach (IListItemInfo ii in ItemInfos) {
          ds.Select(ii.Item, true);
        }
      }
    }

    /// <summary>
    /// 全ての選択項目を非選択にします。
    /// </summary>
    public void UnselectAll()
    {
      // With no infos the dictionary is left unchanged; UpdateSelectedItems clears it in that
      // case.
      if (ItemInfos != null) {
        ListItemSelectedDictionary ds = GetItemSelecteds();
        ds.Clear();
      }
    }

    /// <summary>
    /// ダッシュラインをクリアします。
    /// </summary>
    public void ClearDashLine()
    {
      ListCtrlCore lcc = ActiveCoreCtrl;
      lcc.ClearDashLine();
    }

    /// <summary>
    /// 選択項目からダッシュラインをセットします。
    /// </summary>
    public void SetDashLineBySelectedSubItem()
    {
      ListCtrlCore lcc = ActiveCoreCtrl;
      lcc.SetDashLineBySelectedSubItem();
    }

    /// <summary>
    /// 対象のコアコントロールが持つ選択辞書を取得します。
    /// </summary>
    /// <param name='ctrl'> コアコントロールか、動作中のコアコントロールとしたい場合は null。</param>
    /// <returns>辞書。</returns>
    public ListItemSelectedDictionary GetItemSelecteds(ListCtrlCore ctrl)
    {
      // The argument is ignored: all panes share one dictionary, so passing null or any pane gives
      // the same instance.
      return itemSelecteds;
    }

    /// <summary>
    /// 動作中のコアコントロールが持つ選択辞書を取得します。
    /// </summary>
    /// <returns>辞書。</returns>
    public ListItemSelectedDictionary GetItemSelecteds()
    {
      return GetItemSelecteds(null);
    }

    /// <summary>
    /// 動作中のコアコントロールが持つヘッダーコントロールを取得します。
    /// </summary>
    public HeaderCtrl HeaderCtrl
    {
      get
      {
        // Reads from the active pane, so with split panes the result depends on which pane has
        // focus.
        ListCtrlCore lcc = ActiveCoreCtrl;
        return lcc.HeaderCtrl;
      }
    }

    /// <summary>
    /// 動作中のコアコントロールが持つアイテムのヘッダー名を取得します。
    /// </summary>
    public string[] ItemsName
    {
      get
      {
        ListCtrlCore lcc = ActiveCoreCtrl;
        return lcc.HeaderCtrl.ItemsName;
      }
    }

    #region 操作

    /// <summary>
    /// 描画を更新します。
    /// </summary>
    public new void Invalidate() 
    {
      // Hides the base Invalidate when called through a ListCtrl reference, so that each pane is
      // redrawn rather than just the outer control.
      DemandInvalidate();
    }

    /// <summary>
    /// 描画を更新します。
    /// </summary>
    public void DemandInvalidate() 
    {
      foreach (ListCtrlCore col in cols)
      {
        col.Invalidate();
      }
    }

    /// <summary>
    /// 分割します。
    /// </summary>
    public void SplitHorizontal()
    {
      Split(Orientation.Horizontal);
    }

    /// <summary>
    /// 分割します。
    /// </summary>
    public void SplitVertical()
    {
      Split(Orientation.Vertical);
    }

    #endregion

    /// <summary>
    /// フォーカスされているコアコントロールを取得します。
    /// </summary>
    protected ListCtrlCore FocusedCoreCtrl
    {
      get
      {
        // A pane counts only when it has focus itself; Control.Focused is false when focus sits in
        // one of its child controls.
        if (cols.Count == 0)
        {
          return null;
        } else {
          foreach (ListCtrlCore col in cols)
          {
            if (col.Focused)
            {
              return col;
            }
          }
          return null;
        }
      }
    }

    /// <summary>
    /// 動作中のコアコントロールを取得します。
    /// フォーカスされているものが無い場合は最初のコアコントロールを返します。
    /// </summary>
    protected ListCtrlCore ActiveCoreCtrl
    {
      get
      {
        // Falls back to the first pane, so operations like SetCaret or EndEdit still have a target
        // when focus is elsewhere.
        ListCtrlCore lcc = FocusedCoreCtrl;
        if (lcc == null)
        {
          return cols[0];
        }
        return lcc;
      }
    }

    #region EventHandler

    /// <summary>
    /// SelectChanged イベントを発生します。
    /// </summary>
    public void OnSelectChanged()
    {
      // The null check skips raising when there are no subscribers; each raise gets a fresh
      // EventArgs.
      if (selectChanged != null)
      {
        selectChanged(this, new EventArgs());
      }
    }

    /// <summary>
    /// EditBegan イベントを発生します。
    /// </summary>
    public void OnEditBegan()
    {
      if (editBegan != null)
      {
        editBegan(this, new EventArgs());
      }
    }

    /// <summary>
    /// EditEnded イベントを発生します。
    /// </summary>
    public void OnEditEnded()
    {
      if (editEnded != null)
      {
        editEnded(this, new EventArgs());
      }
    }

    /// <summary>
    /// DoubleClicked イベントを発生します。
    /// </summary>
    /// <param name='name'> 対象のサブアイテムの名前。</param>
    /// <param name='item'> 対象のアイテム。</param>
    public virtual void OnDoubleClicked(string name, IListItem item)
    {
      if (itemDoubleClicked != null)
      {
        // The argument order differs from this method's: the item comes first, then the sub-item
        // name.
        itemDoubleClicked(this, new ListItemDoubleClickedEventArgs(item, name));
      }
    }

    /// <summary>
    /// ドラッグ＆ドロップを追跡します。
    /// </summary>
    /// <returns>データオブジェクトを返します。</returns>
    public virtual DataObject TrackDragDrop()
    {
      // The base returns null, meaning there is no data to drag; subclasses override this to
      // provide a DataObject.
      return null;
    }

    /// <summary>
    /// DragOver 時のドロップの判定を行います。
    /// </summary>
    /// <param name='e'> DragEventArgs。</param>
    /// <param name='item'> 対象のアイテム。</param>
    /// <param name='dropPosition'> ドロップの方向。</param>
    public void QueryDragOver(DragEventArgs e, IListItem item, DropPosition dropPosition)
    {
      // Effect is only changed when QueryDropped has a subscriber; otherwise it keeps whatever
      // value the caller set. A handler that sets Cancel gives None, otherwise Copy.
      if (queryDropped != null)
      {
        DroppedEventArgs args = new DroppedEventArgs(item, dropPosition);
        queryDropped(this, args);
        e.Effect = args.Cancel ? DragDropEffects.None : DragDropEffects.Copy;
      }
    }

    /// <summary>
    /// ドロップを実行します。
    /// </summary>
    /// <param name='item'> 対象のアイテム。</param>
    /// <param name='dropPosition'> ドロップの方向。</param>
    public void ExecuteDragDrop(IListItem item, DropPosition dropPosition)
    {
      // Cancel on the arguments is not checked after the handler runs, so this method returns
      // nothing about success.
      if (dropped != null)
      {
        DroppedEventArgs args = new DroppedEventArgs(item, dropPosition);
        dropped(this, args);
      }
    }

    /// <summary>
    /// ドロップ可能かを取得します。
    /// </summary>
    /// <param name='filePaths'> ドロップされたファイルのパスコレクション。</param>
    /// <param name='item'> 対象のアイテム。</param>
    /// <returns> ドロップ可能であれば true。不可能であれば false。</returns>
    public bool CanDropFiles(string[] filePaths, IListItem item)
    {
      // Both FileDropped and QueryFileDropped must be subscribed; with only FileDropped subscribed
      // the answer is false, and with both subscribed it is true unless the query handler cancels.
      if (fileDropped != null)
      {
        if (queryFileDropped != null)
        {
          FileDroppedEventArgs args = new FileDroppedEventArgs(filePaths, item);
          queryFileDropped(this, args);
          if (args.Cancel)
          {
            return false;
          }
          return true;
        }
      }
      return false;
    }

    /// <summary>
    /// ファイルドロップを実行します。
    /// </summary>
    /// <param name='filePaths'> ドロップされたファイルのパスコレクション。</param>
    /// <param name='item'> 対象のアイテム。</param>
    /// <returns> ドロップできたかどうかで true か false を返します。</returns>
    public bool DropFiles(string[] filePaths, IListItem item)
    {
      // Uses DropPosition.Center when the caller gives no position.
      return DropFiles(filePaths, item, DropPosition.Center);
    }

    /// <summary>
    /// ファイルドロップを実行します。
    /// </summary>
    /// <param name='filePaths'> ドロップされたファイルのパスコレクション。</param>
    /// <param name='item'> 対象のアイテム。</param>
    /// <param name='dropPosition'>ドロップの位置。</param>
    /// <returns> ドロップできたかどうかで true か false を返します。</returns>
    public bool DropFiles(string[] filePaths, IListItem item, DropPosition dropPosition)
    {
      // Returns true only when a FileDropped handler ran and did not cancel; with no subscriber
      // the result is false.
      if (fileDropped != null)
      {
        FileDroppedEventArgs args = new FileDroppedEventArgs(filePaths, item, dropPosition);
        fileDropped(this, args);
        if (!args.Cancel)
        {
          return true;
        }
      }
      return false;
    }

    #endregion

    /// <summary>
    /// ドロワー引数を取得します。
    /// </summary>
    /// <param name='style'> カラムスタイル。</param>
    /// <param name='item'> 受け渡すアイテム。</param>
    /// <returns> IListDrawerArgument を返します。</returns>
    public virtual IListDrawerArgument GetDrawerArgument(ListColumnStyle style, IListItem item)
    {
      // The item argument is not used by this base version; overrides can use it to choose
      // per-item arguments. A style with no Argument yields null.
      if (style.Argument == null)
        return null;
      return style.Argument.DrawerArgument;
    }

    /// <summary>
    /// エディタ引数を取得します。
    /// </summary>
    /// <param name='style'> カラムスタイル。</param>
    /// <param name='item'> 受け渡すアイテム。</param>
    /// <returns> IInplaceEditorArgument を返します。</returns>
    public virtual IInplaceEditorArgument GetEditorArgument(ListColumnStyle style, IListItem item)
    {
      if (style.Argument == null)
        return null;
      return style.Argument.EditorArgument;
    }

    /// <summary>
    /// アイテムから指定された名前の値を取得します。
    /// </summary>
    /// <param name='item'> アイテム。</param>
    /// <param name='name'> アイテムの名前。</param>
    /// <returns> 値。</returns>
    public virtual IParameterValue GetValue(IListItem item, string name)
    {
      // The name "Blank" gets a new empty text value without asking the item; every other name is
      // passed to the item. GetConstValue below follows the same rule.
      if (name == "Blank") {
        return new TextParameterValue(string.Empty);
      } else {
        return item.GetValue(name);
      }
    }

    /// <summary>
    /// アイテムから指定された名前の値を取得します。
    /// </summary>
    /// <param name='item'> アイテム。</param>
    /// <param name='name'> アイテムの名前。</param>
    /// <returns> 値。</returns>
    public virtual IConstParameterValue GetConstValue(IListItem item, string name)
    {
      if (name == "Blank") {
        return new TextParameterValue(string.Empty);
      } else {
        return item.GetConstValue(name);
      }
    }

    /// <summary>
    /// 描画時に情報を追加できます。
    /// </summary>
    /// <param name='item'> アイテム。</param>
    /// <param name='name'> 名前。</param>
    /// <param name='desc'> ドロー情報。</param>
    public virtual void SetupDrawDescriptor(IListItem item, string name, ListDrawDescriptor desc)
    {
    }

    /// <summary>
    /// キャレットを初期化します。
    /// </summary>
    public void InitializeCaret()
    {
      // Reset for every pane, unlike SetCaret, which acts only on the active pane.
      foreach (ListCtrlCore lcc in cols)
      {
        lcc.InitializeCaret();
      }
    }

    /// <summary>
    /// キャレットを最上段の項目に置きます。
    /// </summary>
    public void SetCaret()
    {
      ListCtrlCore lcc = ActiveCoreCtrl;
      lcc.SetCaret();
    }

    /// <summary>
    /// キャレットを指定した項目の先頭に置きます。
    /// </summary>
    public void SetCaret(IListItem item)
    {
      ListCtrlCore lcc = ActiveCoreCtrl;
      lcc.SetCaret(item);
    }

    /// <summary>
    /// カラムをソートします。
    /// </summary>
    public void Sort()
    {
      foreach (ListCtrlCore lcc in cols)
      {
        lcc.Sort();
      }
    }

    /// <summary>
    /// リストコントロールのアイテムの情報を更新します。
    /// </summary>
    public void UpdateInfos()
    {
      // Without a source, infos becomes null and the method returns early.
      if (ItemsSource == null)
      {
        infos = null;
        return;
      }
      // Items is copied to an array first, so InfoCreator works on a fixed snapshot of the source;
      // every pane is then told that the infos changed.
      infos = InfoCreator.Create( ItemsSource.Items.ToArray() );
      foreach (ListCtrlCore lcc in cols)
      {
        lcc.UpdatedInfos();
      }
    }

    /// <summary>
    /// スクロールバーを更新します。
    /// </summary>
    public void UpdateScrollBar()
    {
      foreach (ListCtrlCore lcc in cols)
      {
        lcc.UpdateScrollBar();
      }
    }

    /// <summary>
    /// 選択されているアイテムを取得します。
    /// </summary>
    /// <returns>アイテムを返します。</returns>
    public IListItem[] SelectedItems
    {
      get
      {
        // Keeps only entries whose value reports Selected, then casts the keys to IListItem; the
        // order follows the dictionary's enumeration, not list order.
        return GetItemSelecteds().Where(x => x.Value.Selected).Select(x => x.Key).Cast<IListItem>().ToArray();
      }
    }

    /// <summary>
    /// 編集を終了します。
    /// </summary>
    public void EndEdit()
    {
      ActiveCoreCtrl.EndEdit();
    }

    /// <summary>
    /// OnEnter イベントを発生します。
    /// </summary>
    protected override void OnEnter(EventArgs e)
    {
      base.OnEnter(e);
      // Entering the control always focuses the first pane, not the pane that had focus before.
      if (0 < cols.Count)
      {
        cols[0].Focus();
      }
    }

    /// <summary>
    /// 選択項目を更新します。
    /// </summary>
    protected void UpdateSelectedItems()
    {
      // Without infos no selection can be valid, so the dictionary is emptied completely.
      if (infos == null)
      {
        itemSelecteds.Clear();
        return;
      }
      // The keys are copied to an array first so that removals happen while enumerating the copy,
      // not the live key collection.
      IListItem[] items = itemSelecteds.Keys.Cast<IListItem>().ToArray();
      foreach (IListItem item in items)
      {
        // ContainsInfo scans every info for each selected key, so the cost grows with selected
        // count times item count.
        if (!ContainsInfo(item))
        {
          itemSelecteds.Remove(item);
        }
      }
    }

    /// <summary>
    /// 指定したアイテムが現在持っている情報に含まれるかを取得します。
    /// </summary>
    /// <param name='item'> アイテム。</param>
    /// <returns> 確認した結果を返します。存在する場合は true を返し、存在しない場合は false を返します。</returns>
    protected bool ContainsInfo(IListItem item)
    {
      if (infos != null)
      {
        foreach (ListItemInfo ii in infos)
        {
          if (ii.Item == item)
          {
            return true;
          }
        }
      }
      return false;
    }

    /// <summary>
    /// リストコントロールを分割します。
    /// </summary>
    /// <param name='orientation'> 基準の向き。</param>
    protected void Split(Orientation orientation)
    {
      SplitContainer sc = null;
      Control prt = null;
      ListCtrlCore fcc = null;
      // Splitting needs a pane that has focus itself; when none does, nothing changes.
      if ((fcc = FocusedCoreCtrl) == null)
      {
        return;
      }
      // fcc.Parent is the Panel that Ctor created, and its Parent is the control holding it: this
      // control on the first split, or a SplitContainer panel later. The new SplitContainer fills
      // that holder, the pane's Panel is moved into Panel1, and a new pane is built in Panel2.
      prt = fcc.Parent.Parent;
      sc = new SplitContainer();
      sc.Orientation = orientation;
      sc.Parent = prt;
      sc.Dock = DockStyle.Fill;
      sc.Show();
      fcc.Parent.Parent = sc.Panel1;
      Ctor(sc.Panel2);
    }

    /// <summary>
    /// Builds one pane: a Panel docked to fill the parent, a ListHeaderCtrl along its top edge, and
    /// a ListCtrlCore filling the rest. The new pane is added to cols and returned.
    /// </summary>
    private ListCtrlCore Ctor(Control parent)
    {
      Panel pnl = null;
      ListCtrlCore panel = null;
      HeaderCtrl hc = null;
      int w = 0;
      int h = 0;

      pnl = new Panel();
      pnl.Parent = parent;
      pnl.Dock = DockStyle.Fill;
      pnl.Show();

      Rectangle pCRctgl = pnl.ClientRectangle;

      // Sizes come from the panel's client area right after it is docked. For example, a 300 by
      // 200 area with headerHeight 20 gives a header at (0,0,300,20) and a body at (0,20,300,180).
      w = pCRctgl.Width;
      h = pnl.ClientRectangle.Height;

      hc = new ListHeaderCtrl(this);
      hc.Parent = pnl;
      hc.Bounds = new Rectangle(0, 0, w, headerHeight);
      // The anchors let the header stretch in width and the body stretch in both directions when
      // the panel resizes.
      hc.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
      hc.Show();

      panel = new ListCtrlCore();
      panel.Parent = pnl;
      // Links the pane back to this control and to its header before it is shown.
      panel.OwnerCtrl = this;
      panel.HeaderCtrl = hc;
      panel.Bounds = new Rectangle(0, headerHeight, w, h - headerHeight);
      panel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
      panel.Show();

      // Adding the pane to cols lets the operations that go to every pane, such as Sort,
      // UpdateInfos and DemandInvalidate, reach it.
      cols.Add(panel);
      return panel;
    }

    private void Src_Updated(object sender, EventArgs e)
    {
      // Same order as the ItemsSource setter: infos are rebuilt first so that the pruning checks
      // against the new item set.
      UpdateInfos();
      UpdateSelectedItems();
    }

    /// <summary>
    /// Builds the info array using static working state that Create resets at the start of every
    /// call; the result is copied out with ToArray, so later calls do not change arrays already
    /// returned.
    /// </summary>
    private static class InfoCreator
    {
      private static List<ListItemInfo> info = new List<ListItemInfo>();
      private static int index = 0;
      private static int y = 0;
      public static ListItemInfo[] Create(IListItem[] items)
      {
        info.Clear();
        index = 0;
        y = 0;
        foreach (IListItem item in items)
        {
          Add(item);
        }
        return info.ToArray();
      }
      /// <summary>
      /// Index counts items from 0 and Y is the running sum of the Length of the items before it.
      /// For example, lengths 1, 2 and 1 give indexes 0, 1, 2 and Y values 0, 1, 3.
      /// </summary>
      private static void Add(IListItem item)
      {
        ListItemInfo ii = new ListItemInfo();
        ii.Item = item;
        ii.Index = index;
        ii.Y = y;
        info.Add(ii);
        ++index;
        y += item.Length;
      }
    }

    /// <summary>
    /// ドラッグ＆ドロップ時に使用するメソッド
    /// </summary>
    public delegate void DroppedEventHandler(object sender, DroppedEventArgs e);
    /// <summary>
    /// ファイルドラッグ＆ドロップ時に使用するメソッド
    /// </summary>
    public delegate void FileDroppedEventHandler(object sender, FileDroppedEventArgs e);
    /// <summary>
    /// ダブルクリック時に使用するメソッド
    /// </summary>
    public delegate void ListItemDoubleClickedEventHandler(object sender, ListItemDoubleClickedEventArgs e);
  }
}
