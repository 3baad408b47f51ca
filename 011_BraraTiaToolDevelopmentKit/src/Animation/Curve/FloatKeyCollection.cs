/*
 * Keeps IFloatKey objects in an ObservableInstanceList behind ListDecorator and caches, in
 * _sorted, whether they are in ascending Frame order. Insert, the indexer setter, RemoveAt and
 * Clear attach a PropertyChanged handler to keys they add and detach it from keys they drop, so a
 * Frame edit on a held key clears the flag. SortKeys and IsKeysSorted do work only while the flag
 * is false.
 */
using System.ComponentModel;

using BraraTia.ToolDevelopmentKit.Collections;

namespace BraraTia.ToolDevelopmentKit.Animation.Curve
{
    /// <summary>
    /// IFloatKeyCollection を実装する
    /// </summary>
    public abstract class FloatKeyCollection :
        ListDecorator<IFloatKey>,
        IFloatKeyCollection
    {        
        /// <summary>
        /// True for an empty list; set true again only when the list empties or IsKeysSorted finds
        /// ascending order.
        /// </summary>
        private bool _sorted = true;

        /// <summary>
        /// FloatKeyCollection クラスの新しいインスタンスを、
        /// 各プロパティの初期値で初期化します。
        /// </summary>
        public FloatKeyCollection()
            : base( new ObservableInstanceList<IFloatKey>() )
        {
            // 処理なし
        }

        #region リストプロパティの再定義
        /// <summary>
        /// 指定したインデックスにある要素を取得または設定します。
        /// </summary>
        public override IFloatKey this[int index]
        {
            set
            {
                // Read before overwriting so the handler moves to the new key; putting the same
                // key back unsubscribes then resubscribes, leaving its handler count unchanged.
                IFloatKey listObject = base[index];

                base[index] = value;

                listObject.PropertyChanged -= OnKeyPropertyChanged;
                value.PropertyChanged      += OnKeyPropertyChanged;

                _sorted = false;
            }
        }
        #endregion

        #region リストメソッドの再定義
        /// <summary>
        /// 指定したインデックスの位置に、指定した要素を挿入します。
        /// </summary>
        /// <param name="index">添え字。</param>
        /// <param name="key">挿入するキー。</param>
        public override void Insert( int index, IFloatKey key )
        {
            base.Insert( index, key );

            key.PropertyChanged += OnKeyPropertyChanged;

            // Set even when the key lands in order, such as appending frame 9 after frames 1 and
            // 5.
            _sorted = false;
        }

        /// <summary>
        /// 指定したインデックスにある要素を削除します。
        /// </summary>
        /// <param name="index">添え字。</param>
        public override void RemoveAt( int index )
        {
            IFloatKey key = this[index];

            base.RemoveAt( index );

            key.PropertyChanged -= OnKeyPropertyChanged;

            // Removing a key cannot break the order, so the flag changes only when the list
            // becomes empty.
            if ( Count == 0 )
            {
                _sorted = true;
            }
        }

        /// <summary>
        /// コレクションからすべての要素を削除します。
        /// </summary>
        public override void Clear()
        {
            foreach ( IFloatKey key in this )
            {
                key.PropertyChanged -= OnKeyPropertyChanged;
            }

            base.Clear();

            _sorted = true;
        }
        #endregion

        #region IKeyFrameCollection
        /// <summary>
        /// 自分自身を並べ替えて、昇順に整えます。
        /// </summary>
        public void SortKeys()
        {
            if ( !_sorted )
            {
                // The flag is not set here; a later IsKeysSorted call rescans and caches true.
                ListUtility.StableSort( this, CompareKeys );
            }
        }

        /// <summary>
        /// 自分自身がフレームの昇順に整っているか否かを調べます。
        /// </summary>
        /// <returns>整っているなら true。</returns>
        public bool IsKeysSorted()
        {
            if ( _sorted == true )
            {
                return true;
            }

            // 最低でも、なにかキーを存在するはず
            IFloatKey prevKey = this[0];

            for ( int i = 1; i < Count; i++ )
            {
                IFloatKey currKey = this[i];

                // Only a strict decrease fails: frames 0, 5, 5 pass, while 0, 5, 3 fail at index
                // 2.
                if ( currKey.Frame < prevKey.Frame )
                {
                    return false;
                }

                prevKey = currKey;
            }

            _sorted = true;

            return true;
        }

        /// <summary>
        /// 先頭のキーを取得します。
        /// </summary>
        /// <returns>先頭のキー</returns>
        public IFloatKey GetFirstKey()
        {
            // Positional, so this is the earliest frame only after sorting; an empty list gives an
            // out-of-range index, as does GetLastKey with index -1.
            return this[0];
        }

        /// <summary>
        /// 終端のキーを取得します。
        /// </summary>
        /// <returns>終端のキー</returns>
        public IFloatKey GetLastKey()
        {
            return this[Count - 1];
        }
        #endregion

        #region private
        void OnKeyPropertyChanged( object sender, PropertyChangedEventArgs args )
        {
            // Value edits cannot change the order, so only a Frame change clears the flag.
            if ( args.PropertyName == "Frame" )
            {
                _sorted = false;
            }
        }

        private static int CompareKeys( IFloatKey lhs, IFloatKey rhs )
        {
            // Frames 2 and 5 give -1, 5 and 2 give 1; equal frames give 0 and keep their current
            // order under the stable sort.
            if ( lhs.Frame > rhs.Frame )
            {
                return 1;
            }
            else if ( lhs.Frame == rhs.Frame )
            {
                return 0;
            }

            return -1;
        }
        #endregion
    }
}
