#if ! USE_PATH_RESOLVE_REFACTORE
namespace BraraTia.ToolDevelopmentKit.Path
{
  using System;
  using System.Reflection;
  using System.Collections.Generic;
  using System.Collections;
  using System.Text.RegularExpressions;

  /// <summary>
  /// <see cref="IPathResolver"/> that resolves property path.
  /// <para>Sample path: <c>.Params/LayerDefaults/Transform.Scale.X</c></para>
  /// </summary>
  public class PropertyPathResolver : IPathResolver
  {
    #region private member

    private const string _Slash = ".";

    #endregion

    #region member

    public static string FormPropertyPath( string path )
    {
      // PropertyPathResolver は A.B.C の様にドットでプロパティを区切るが
      // Slash Path はスラッシュでパスを区切るため、
      // 予めドットをスラッシュに変換しておく。
      path = path.Replace( _Slash, "/" );

      // 同時に 添字式は構文が違うので中身のドットだけは元に戻す。
      path = Regex.Replace( path, @"\[.+?\]", ( m ) =>
      {
        return m.Value.Replace( "/", "." );
      } );
      return path;
    }

    #endregion

    #region IPathResolver メンバ

    /// <summary>
    /// 指定された path に従って解決を行います。
    /// </summary>
    public object Resolve( object from, string path )
    {
      Ensure.Argument.NotNull( path );

      path = FormPropertyPath( path );
      Result result = new Result( string.Empty );
      result.Register( from ); // 相対パスの場合、起点を自身にする。
      object retval = result;

      // パスを解析し、解決の起点を構築。
      PathAnalyzer resolver = new PathAnalyzer( path );

      // リゾルバ。
      ICompositePathTracer<object> resolveTracer = new PropertyPathTracer( result );

      // 解決を開始。
      while ( PathAnalyzeState.Finished != resolver.State && null != retval )
      {
        if ( PathAnalyzeState.Absolute == resolver.State ) { retval = resolveTracer.GetAbsolute( retval ); }
        else if ( PathAnalyzeState.Parent == resolver.State ) { retval = resolveTracer.GetParent( retval ); }
        else if ( PathAnalyzeState.Self == resolver.State ) { /* NOP : ".MotionElement/./<x>" といった記述をサポートするため。 */ }
        else if ( PathAnalyzeState.Child == resolver.State ) { retval = resolveTracer.GetChild( retval, resolver.TargetName, resolver.TargetIsContainer ); }
        // 解析を行い、解析に用いたトークンを削除する。
        resolver.Analyze();
      }

      return retval;
    }

    #endregion

    #region class Result

    /// <summary>
    /// 経路の解決結果。
    /// Resolve メソッドで利用されます。
    /// </summary>
    public class Result
    {
      #region nested class

      public class PropertyDetail
      {
        public const int NotUsedIndex = -1;

        public object Value { get; set; }
        public PropertyInfo Information { get; set; }
        public int Index { get; set; }
        public object OwnerObject { get; set; }

        public string Path { get; set; }
      }

      #endregion

      #region ctor

      public Result( string searchBasePath )
      {
        this.Properties = new List<PropertyDetail>();
        this._searchBasePropertyPath = searchBasePath;
      }

      #endregion

      #region member methed

      /// <summary>
      /// コレクションのプロパティ情報。
      /// </summary>
      public List<PropertyDetail> Properties { get; set; }

      private readonly string _searchBasePropertyPath;
      private string SearchBasePropertyPath { get { return _searchBasePropertyPath; } }

      public void Register( object value )
      {
        this.Register( value, null, PropertyDetail.NotUsedIndex, null, string.Empty );
      }

      /// <summary>
      /// プロパティ情報を登録します。
      /// </summary>
      public void Register( object value, PropertyInfo info, object ownerObject, string name )
      {
        this.Register( value, info, PropertyDetail.NotUsedIndex, ownerObject, name );
      }

      private string combine( string name )
      {
        string path = SearchBasePropertyPath;
        if ( path != string.Empty )
        {
          if ( false == path.EndsWith( _Slash ) &&
              false == name.StartsWith( _Slash ) )
          {
            path += _Slash;
          }
        }
        return path + name;
      }

      /// <summary>
      /// プロパティ情報を登録します。
      /// </summary>
      public void Register( object value, PropertyInfo info, int index, object ownerObject, string name )
      {
        Ensure.Argument.NotNull( name );
        Ensure.Argument.True( null != info ? null != ownerObject : true );

        PropertyDetail detail = new PropertyDetail();
        detail.Value = value;
        detail.Information = info;
        detail.Index = index;
        detail.OwnerObject = ownerObject;
        detail.Path = combine( name );
        Properties.Add( detail );
      }

      #endregion
    }

    #endregion

    #region class PropertyPathTracer

    /// <summary>
    /// プロパティベースのパス解析を行う <see cref="PropertyPathResolver"/> で
    /// 利用されるアルゴリズムの実装詳細です。
    /// </summary>
    private class PropertyPathTracer : ICompositePathTracer<object>
    {
      #region private member

      /// <summary>
      /// パス探索の起点。
      /// </summary>
      private PropertyPathResolver.Result _searchBasePoint;
      #endregion

      #region ctor

      public PropertyPathTracer( PropertyPathResolver.Result root )
      {
        Ensure.Argument.NotNull( root );
        this._searchBasePoint = root;
      }

      #endregion

      #region private member methed
      #region フィールドを見つけられる
      private readonly BindingFlags _bindings = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;
      #endregion

      #region index 演算子の記述パターンを処理する実装。
      private static string separateIndexSymbol( ref string path )
      {
        Match matched = Regex.Match( path, @"\[.+?\]" );
        string indexValue = null;
        if ( matched.Success )
        {
          // 添字プロパティを取り除く。
          path = path.Substring( 0, matched.Index );
          indexValue = matched.Value.Trim( "[]".ToCharArray() );
        }
        return indexValue;
      }

      private static string normalizeIndexAccessPath( string path, int index, object item )
      {
        string retval;
        if ( item is INamedObject )
        {
          // インデックス対象のプロパティを名前空間表現に変換する。
          retval = string.Format( @"""{0}""", ( item as INamedObject ).Name );
        }
        else
        {
          retval = index.ToString();
        }

        retval = string.Format( "[{0}]", retval );

        return path.Replace( "[\"*\"]", retval );
      }

      /// <summary>
      /// 名前が一致するコレクションの要素を取得します。
      /// </summary>
      private static bool tryTakeIndexItem( string name, IEnumerable collection, out object item, out int index )
      {
        item = null;

        index = 0;
        IEnumerator itr = collection.GetEnumerator();
        try
        {
          while ( itr.MoveNext() )
          {
            item = itr.Current;
            if ( item is INamedObject )
            {
              // 対象が名前を持つオブジェクトであれば、その名前と識別子が一致するか確認する。
              if ( ( item as INamedObject ).Name == name )
              {
                // マッチ。
                return true;
              }
            }
            ++index;
          }
        }
        finally
        {
          IDisposable disposable = itr as IDisposable;
          if ( disposable != null )
          {
            disposable.Dispose();
          }
        }
        item = null;
        return false;
      }
      #endregion

      private void traceProperty( Result retval, object from, string name, bool kindOfCollection )
      {
        Ensure.Argument.NotNull( from );
        string indexValue = name;
        string propertyName = separateIndexSymbol( ref indexValue );

        PropertyInfo info = from.GetType().GetProperty( indexValue, _bindings );
        if ( info == null )
        {
          return;
        }

        if ( propertyName == null )
        {
          object referenceObject = info.GetValue( from, null );
          retval.Register( referenceObject, info, from, name );
        }
        else
        {
          this.traceCollectionContent( retval, from, name, propertyName, info );
        }
      }

      private void traceCollectionContent( Result retval, object from, string originalName, string collectionChildrenName, PropertyInfo info )
      {
        if ( collectionChildrenName != null )
        {
          IEnumerable collection = info.GetValue( from, null ) as IEnumerable;
          if ( collection == null )
          {
            return;
          }

          // 添字の引用符を取り除く。
          collectionChildrenName = collectionChildrenName.Trim( "\"".ToCharArray() );

          if ( collectionChildrenName == "*" )
          {
            int index = 0;
            foreach ( var item in collection )
            {
              string indexedName = normalizeIndexAccessPath(
                originalName,
                index,
                item
              );
              retval.Register( item,
                info,
                index,
                from,
                indexedName );
              ++index;
            }
          }
          else
          {
            int index;
            object item;
            int position;
            if ( int.TryParse( collectionChildrenName, out position ) )
            {
              if ( tryTakeIndexItem( collectionChildrenName, collection, out item, out index ) )
              {
                // マッチ。
                retval.Register(
                  item,
                  info,
                  index,
                  from,
                  originalName );
              }
              else
              {
                // 名前が一致しなければ添字の位置で探す。
                index = 0;
                foreach ( var element in collection )
                {
                  if ( index == position )
                  {
                    retval.Register(
                      element,
                      info,
                      index,
                      from,
                      originalName );
                    return;
                  }
                  ++index;
                }
              }
            }
            else if ( tryTakeIndexItem( collectionChildrenName, collection, out item, out index ) )
            {
              // マッチ。
              retval.Register(
                item,
                info,
                index,
                from,
                originalName );
            }
          }
        }
      }
      #endregion

      #region ICompositePathResolver メンバ
      #region 集約パスリゾルバ
      #region IAbsoluteResolver メンバ

      public object GetAbsolute( object from )
      {
        //通常リゾルバーを使用しないので、すぐにルートを返す
        return _searchBasePoint;
      }

      #endregion

      #region IParentResolver メンバ

      public object GetParent( object from )
      {
        Ensure.Operation.True( false );  // 利用しなかったので実装しない
        return null;
      }

      #endregion

      #region IChildResolver メンバ

      public object GetChild( object from, string childName, bool childIsContainer )
      {
        Ensure.Argument.NotNull( from );
        Ensure.Argument.True( from is Result );
        Result retval = new Result( string.Empty );
        {
          foreach ( Result.PropertyDetail detoail in ( from as Result ).Properties )
          {
            if ( null != detoail.Value)
            {
              Result handeld = new Result( detoail.Path );
              this.traceProperty( handeld, detoail.Value, childName, childIsContainer );
              retval.Properties.AddRange( handeld.Properties );
            }
          }
        }
        if ( retval.Properties.Count > 0 )
        {
          return retval;
        }
        return null;
      }

      #endregion
      #endregion
      #endregion
    }
    #endregion
  }
}
#endif
