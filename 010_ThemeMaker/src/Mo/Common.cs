/*
 * Static helpers for a WPF application. They cover modal message dialogs, folder and file pickers,
 * file and folder operations, launching executables and batch files, the wait cursor, colour
 * building, and a small key/value store kept in an XML settings file. The two settings methods
 * share one XmlDocument and the settings path, and both reload the file from disk on every call.
 * Several helpers report a missing path by showing a dialog and returning, rather than throwing,
 * so callers get null or nothing back.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Forms;
using System.Xml;

namespace Mo
{
  class Common
  {
    /// <summary>
    /// Shared by SaveSettingData and LoadSettingData and refilled by Load on each call, so it
    /// carries no settings between calls. A null XmlResolver stops Load from fetching external
    /// resources such as DTDs.
    /// </summary>
    static XmlDocument mXmlDoc = new XmlDocument() { XmlResolver = null };

    /// <summary>
    /// Relative path, so it resolves against the process's current working directory, not
    /// necessarily the executable's folder.
    /// </summary>
    static string mSettingFilename = "./setting.config";

    /// <summary>
    /// Blocks until the box is closed, with the main window as owner, and returns whatever the box
    /// stores in Result. Only the first button gets a default; null second and third names are
    /// passed through unchanged.
    /// </summary>
    public static string ShowDialog( string text, string btnName0, string btnName1, string btnName2 )
    {
      ObreTo.MessageBoxEx mb = new ObreTo.MessageBoxEx();
      mb.Owner = System.Windows.Application.Current.MainWindow;

      mb.TextBlock.Inlines.Add( text );
      
      if( btnName0 == null ) btnName0 = "OK";
      mb.Btn0 = btnName0;
      mb.Btn1 = btnName1;
      mb.Btn2 = btnName2;
      mb.ShowDialog();
      return mb.Result;
    }

    /// <summary>
    /// The shorter overloads pad the missing button names with null, so every call ends in the
    /// four-argument version and the first button reads "OK".
    /// </summary>
    public static string ShowDialog( string text )
    {
      return ShowDialog( text, null, null, null );
    }
    public static string ShowDialog( string text, string btnName0 )
    {
      return ShowDialog( text, btnName0, null, null );
    }
    public static string ShowDialog( string text, string btnName0, string btnName1 )
    {
      return ShowDialog( text, btnName0, btnName1, null );
    }

    /// <summary>
    /// 環境変数から文字列を取得
    /// </summary>
    public static string GetEnviromentPath( string EnvName )
    {
      // Environment.GetEnvironmentVariable returns null when the variable is not defined, so
      // callers must handle a null path.
      string path = System.Environment.GetEnvironmentVariable( EnvName );
      return path;
    }

    /// <summary>
    /// フォルダ選択ダイアログを開く
    /// </summary>
    /// <param name="title">フォルダ選択ダイアログ上部のタイトル</param>
    /// <param name="root">フォルダ選択ダイアログのルートフォルダ</param>
    /// <returns>選択されたフォルダの文字列</returns>
    public static string SelectFolder( string title, string root )
    {
      // Uses the WinForms folder browser, which offers a "new folder" button here.
      FolderBrowserDialog fd = new FolderBrowserDialog();
      fd.ShowNewFolderButton = true;
      if( title != null ) fd.Description = title;
      // A start folder is set only when root is given. RootFolder is widened to My Computer so
      // that SelectedPath can point anywhere on the drives.
      if( root != null )
      {
        fd.RootFolder = System.Environment.SpecialFolder.MyComputer;
        fd.SelectedPath = root;
      }
      if( fd.ShowDialog() == System.Windows.Forms.DialogResult.OK ) {
        return fd.SelectedPath;
      }

      // Cancelling or closing the dialog yields null rather than an empty string.
      return null;
    }
    /// <summary>
    /// フォルダ選択ダイアログを開く
    /// </summary>
    public static string SelectFolder()
    {
      return SelectFolder( null, null );
    }
    /// <summary>
    /// フォルダ選択ダイアログを開く
    /// </summary>
    /// <param name="title">フォルダ選択ダイアログ上部のタイトル</param>
    public static string SelectFolder( string title )
    {
      return SelectFolder( title, null );
    }

    /// <summary>
    /// ファイル選択ダイアログを開く
    /// </summary>
    /// <param name="title">ファイル選択ダイアログ上部のタイトル</param>
    /// <param name="Ext">指定した拡張子のみ選択可能</param>
    /// <returns>選択されたファイルの文字列</returns>
    public static string SelectFile( string title, string Ext )
    {
      OpenFileDialog fd = new OpenFileDialog();
      if( title != null ) fd.Title = title;
      fd.DefaultExt = Ext;
      // The extension pattern serves as both the filter's display text and its pattern: "*.xml"
      // becomes "*.xml|*.xml", showing only .xml files.
      fd.Filter = Ext + "|" + Ext;
      if( fd.ShowDialog() == System.Windows.Forms.DialogResult.OK ) {
        return fd.FileName;
      }
      // Null means the user cancelled.
      return null;
    }
    /// <summary>
    /// ファイル選択ダイアログを開く
    /// </summary>
    public static string SelectFile()
    {
      // "*.*" shows every file.
      return SelectFile( null, "*.*" );
    }
    /// <summary>
    /// ファイル選択ダイアログを開く
    /// </summary>
    /// <param name="title">ファイル選択ダイアログ上部のタイトル</param>
    public static string SelectFile( string title )
    {
      return SelectFile( title, "*.*" );
      
    }


    /// <summary>
    /// フォルダを作成する
    /// </summary>
    /// <param name="folderFullPath">作成するフォルダのパス</param>
    public static void CreateFolder( string folderFullPath )
    {
      // Creates any missing parent folders too and does nothing if the folder already exists.
      System.IO.Directory.CreateDirectory( folderFullPath );
    }

    /// <summary>
    /// フォルダ一覧を取得する
    /// </summary>
    /// <param name="path">フォルダ一覧を取得するパス</param>
    /// <param name="isIncludeSubFolder">サブフォルダを含むか</param>
    /// <returns>文字列型配列</returns>
    public static string[] GetFolderList( string path, bool isIncludeSubFolder )
    {
      // A missing folder shows a dialog and returns null, so callers must check for null before
      // enumerating.
      if( !IsExistFolder( path ) ) {
        Common.ShowDialog( "フォルダがありません\n" + path );
        return null;
      }
      else if( isIncludeSubFolder ) {
        // AllDirectories returns full paths of every nested folder, not just direct children.
        return Directory.GetDirectories( path, "*", SearchOption.AllDirectories );
      }
      else {
        return Directory.GetDirectories( path, "*", SearchOption.TopDirectoryOnly );
      }
    }

    /// <summary>
    /// フォルダをまるごとコピーする
    /// </summary>
    /// <param name="beforePath">コピーする前のフォルダ</param>
    /// <param name="afterPath">コピーしたあとのフォルダ</param>
    public static void CopyFolder( string beforePath, string afterPath )
    {
      // Recursive copy: files in this level are overwritten at the destination, then each
      // subfolder is copied into a folder of the same name under afterPath.
      bool isReplace = true;

      //コピー先のフォルダがなければ作成
      if( !Directory.Exists( afterPath ) )
      {
        Directory.CreateDirectory( afterPath );
        // The new destination folder takes the source folder's attributes, for example Hidden or
        // ReadOnly.
        File.SetAttributes( afterPath, File.GetAttributes( beforePath ) );
        isReplace = true;
      }

      //上書きモード
      if( isReplace == true )
      {
        string[] files = Directory.GetFiles( beforePath );
        foreach( string f in files )
        {
          string name = f;
          // Keeps only the file name, so "C:\\src\\a.txt" copied into "D:\\dst" becomes
          // "D:\\dst\\a.txt".
          string afterName = Path.Combine( afterPath, Path.GetFileName( name ) );

          File.Copy( name, afterName, true );
        }
      }

      //同様にサブフォルダについても処理をおこなう
      string[] dirs = Directory.GetDirectories( beforePath );
      foreach( string dir in dirs )
      {
        string name = dir;
        string afterName = Path.Combine( afterPath, Path.GetFileName( name ) );

        // Recursion ends at folders with no subfolders. Deep trees add one call level per nesting
        // depth.
        CopyFolder( name, afterName );
      }


    }
    /// <summary>
    /// ファイルをコピーする
    /// </summary>
    /// <param name="beforeFileName">コピー前のファイルパス</param>
    /// <param name="afterPath">コピー後のファイルパス</param>
    public static void CopyFile( string beforeFileName, string afterPath )
    {
      // A missing source is silently ignored. Otherwise any existing destination file is
      // overwritten.
      if( !IsExistFile( beforeFileName ) )
      {
      }
      else
        File.Copy( beforeFileName, afterPath, true );
    }

    /// <summary>
    /// ファイルを削除する
    /// </summary>
    /// <param name="filePath">削除するファイル名</param>
    public static void DeleteFile( string filePath )
    {
      // Missing files are skipped without error.
      if( !IsExistFile( filePath ) )
      {
      }
      else File.Delete( filePath );
    }

    /// <summary>
    /// ファイル名を変更する
    /// </summary>
    /// <param name="beforeFileName">変更するファイル名</param>
    /// <param name="AfterFileName">変更後のファイル名</param>
    public static void ChangeFileName( string beforeFileName, string AfterFileName )
    {
      // File.Move throws if the destination already exists or the source is missing.
      File.Move( beforeFileName, AfterFileName );
    }

    /// <summary>
    /// ファイルパスからパスだけを取得する
    /// </summary>
    /// <returns>パス取得後のファイル名</returns>
    public static string GetFilePathOnly( string fileName )
    {
      // "C:\\a\\b.txt" gives "C:\\a".
      return Path.GetDirectoryName( fileName );
    }

    /// <summary>
    /// ファイルパスからファイル名のみ取得する
    /// </summary>
    public static string GetFileNameOnly( string filename )
    {
      return Path.GetFileName( filename );
    }

    /// <summary>
    /// フォルダパスからフォルダ名を取得する
    /// </summary>
    public static string GetFolderNameOnly( string folderFullPath )
    {
      // Splits on backslash only: "C:\\work\\theme" gives "theme", while a path written with
      // forward slashes comes back whole.
      string[] dirPath = folderFullPath.Split( '\\' );

      return dirPath[dirPath.Length - 1];
    }


    /// <summary>
    /// ファイルの更新時間を取得する
    /// </summary>
    /// <param name="filename">ファイル名</param>
    public static DateTime GetFileUpdateTime( string filename )
    {
      return File.GetLastWriteTime( filename );
    }

    /// <summary>
    /// ファイルが更新されているか
    /// </summary>
    /// <param name="filenameA">ファイルAパス</param>
    /// <param name="fileNameB">ファイルBパス</param>
    /// <returns>ファイルA,Bの差分があるか</returns>
    public static bool IsUpdateFile( string filenameA, string fileNameB )
    {
      // Any difference in last-write time counts as an update, in either direction: A older than B
      // still returns true.
      DateTime dtA = File.GetLastWriteTime( filenameA );
      DateTime dtB = File.GetLastWriteTime( fileNameB );

      if( DateTime.Compare( dtA, dtB ) == 0 ) return false;

      return true;
    }

    /// <summary>
    /// フォルダが更新されているか
    /// </summary>
    /// <param name="folderNameA">フォルダAパス</param>
    /// <param name="folderNameB">フォルダBパス</param>
    /// <returns>フォルダA,Bの差分があるか</returns>
    public static bool IsUpdateFolder( string folderNameA, string folderNameB )
    {
      // Compares the folders' own last-write times. These change when direct entries are added or
      // removed, not necessarily when a nested file is edited.
      DateTime dtA = Directory.GetLastWriteTime( folderNameA );
      DateTime dtB = Directory.GetLastWriteTime( folderNameB );

      if( DateTime.Compare( dtA, dtB ) == 0 ) return false;

      return true;
    }

    /// <summary>
    /// 同名ファイルが存在しているか
    /// </summary>
    /// <param name="fileName">ファイル名パス</param>
    /// <returns>存在するならtrue</returns>
    public static bool IsExistFile( string fileName )
    {
      return File.Exists( fileName );
    }

    /// <summary>
    /// 同名のフォルダが存在しているか
    /// </summary>
    /// <param name="folderName">検索するフォルダパス</param>
    /// <returns>存在するならtrue</returns>
    public static bool IsExistFolder( string folderName )
    {
      return Directory.Exists( folderName );
    }


    /// <summary>
    /// ファイル名から拡張子を削除する
    /// </summary>
    /// <param name="fileName">ファイル名パス</param>
    /// <returns>拡張子を削除したファイル名パス</returns>
    public static string DeleteExtension( string fileName )
    {
      // Scans backwards for the last dot and cuts there. "dir\\file.tar.gz" gives "dir\\file.tar";
      // with no dot, eCut stays at the length and the name comes back unchanged.
      int sCut = fileName.Length;
      int eCut = sCut;

      for( int i = sCut - 1; i >= 0; i-- )
      {
        if( fileName[ i ].Equals( '.' ) )
        {
          eCut = i;
          break;
        }
      }

      string fileNameOnly = fileName.Remove( eCut );

      return fileNameOnly;
    }

    /// <summary>
    /// 拡張子のみ取得する
    /// </summary>
    /// <param name="fileName">カレントファイル名</param>
    /// <returns>拡張子の文字列</returns>
    public static string GetExtension( string fileName )
    {

      // Takes the text after the last dot: "a.tar.gz" gives "gz". With no dot the whole name is
      // returned.
      string[] str = fileName.Split( '.' );

      return str[ str.Length - 1 ];
    }

    /// <summary>
    /// 拡張子指定のファイルパスを列挙する
    /// </summary>
    /// <param name="folderPath">対象のフォルダ名</param>
    /// <param name="extention">拡張子名</param>
    /// <returns>文字列の配列</returns>
    public static string[] GetFileListFromName( string folderPath, string extention )
    {
      // extention is used as a search pattern such as "*.png", and only the folder's top level is
      // searched.
      return Directory.GetFiles( folderPath, extention );
    }

    /// <summary>
    /// ファイルサイズを取得する
    /// </summary>
    public static int GetFileSize( string filePath )
    {
      // -1 marks a missing file, so callers can tell it apart from an empty file of size 0.
      if( !IsExistFile( filePath ) ) {
        return -1;
      }
      else
      {
        System.IO.FileInfo fileInfo = new System.IO.FileInfo( filePath );

        return (int)fileInfo.Length;
      }
    }
    
    /// <summary>
    /// 設定データを保存する
    /// </summary>
    /// <param name="Name">取得にしようする名前</param>
    /// <param name="Value">値</param>
    public static void SaveSettingData( string Name, string Value )
    {
      // On first use an empty document with just a <root> element is written, so the Load below
      // always has a file to read.
      if( !System.IO.File.Exists( mSettingFilename ) )
      {
        XmlDocument createXmlDoc = new XmlDocument();
        XmlDeclaration xmlDec = createXmlDoc.CreateXmlDeclaration( "1.0", "UTF-8", null );
        XmlElement xEle = createXmlDoc.CreateElement( "root" );

        createXmlDoc.AppendChild( xmlDec );
        createXmlDoc.AppendChild( xEle );
        createXmlDoc.Save( mSettingFilename );
      }

      mXmlDoc.Load( mSettingFilename );

      // mXmlPath tracks the parent under which a missing element will be created, starting at
      // root.
      XmlNode mXmlPath = mXmlDoc.SelectSingleNode( "root" );

      //指定位置までノードをたどる
      string[] strNameList = Name.Split( '/' );
      // Name is a slash-separated path under root. "Window/Width" walks /root/Window and then
      // /root/Window/Width.
      string strNodeList = "/root";

      for( int xCount = 0; xCount < strNameList.Length; xCount++ )
      {
        strNodeList += "/" + strNameList[ xCount ];

        // Each step extends the XPath by one segment and looks it up from the document root, so
        // intermediate elements are reused when present.
        XmlNode node = mXmlDoc.SelectSingleNode( strNodeList );
        if( node == null )
        {
          //指定ノードが見当たらない場合は新規作成
          XmlElement eye = mXmlDoc.CreateElement( strNameList[ xCount ] );

          //文字が最後なら値を代入
          if( xCount == strNameList.Length - 1 )
          {
            eye.InnerText = Value;
          }

          mXmlPath.AppendChild( eye );
          node = mXmlDoc.SelectSingleNode( strNodeList );

        }
        else
        {
          //文字が最後なら値を代入
          if( xCount == strNameList.Length - 1 )
          {
            // An existing final element has its text replaced, which also discards any child
            // elements it had.
            node.InnerText = Value;
          }
        }

        // The found or newly created node becomes the parent for the next segment.
        mXmlPath = node;
      }


      // The whole document is rewritten on each save.
      mXmlDoc.Save( mSettingFilename );
    }

    /// <summary>
    /// 設定データを読み込む
    /// </summary>
    /// <returns>文字列を返す。見つからない場合は、nullを返す</returns>
    public static string LoadSettingData( string Name )
    {
      // A missing settings file reads as "not set", the same as a missing key.
      if( !System.IO.File.Exists( mSettingFilename ) )
        return null;

      mXmlDoc.Load( mSettingFilename );

      // Name uses the same slash-separated form as SaveSettingData, e.g. "Window/Width". If
      // several elements match, the first is returned.
      XmlNode eye = mXmlDoc.SelectSingleNode( "/root/" + Name );

      if( eye == null )
        return null;

      return eye.InnerText;
    }

    /// <summary>
    /// アプリケーションの情報を代入する
    /// </summary>
    /// <param name="author">アプリケーションの作成者</param>
    public static void ExecuteDialogAboutApplication( string author )
    {
      //////////////////アプリケーション名とか取得
      //ファイル名とか取得
      string filePath = System.Reflection.Assembly.GetEntryAssembly().Location;
      // The build date shown is the entry assembly file's last-write time.
      System.IO.FileInfo fiMod = new System.IO.FileInfo( filePath );

      //最終更新時間の取得
      DateTime dt = fiMod.LastWriteTime;

      //アプリケーション名とバージョンの取得
      System.Diagnostics.FileVersionInfo f = System.Diagnostics.FileVersionInfo.GetVersionInfo( System.Reflection.Assembly.GetExecutingAssembly().Location );
      string appName = f.ProductName;
      string appVer = f.ProductVersion;


      string appInfo;
      string title;

      // The author line is included only when an author is given; otherwise the box shows just
      // name, version and date.
      if( author != null )
      {
        appInfo = appName
          + "\n\n[version] " + appVer
          + "\n[date]    " + dt.ToString( "yyyy'/'MM'/'dd" )
          + "\n[author]  " + author
          + "\n";

        title = "About " + appName;
        Common.ShowDialog( appInfo );
      }
      else
      {
        appInfo = appName
          + "\n\n[version] " + appVer
          + "\n[date]    " + dt.ToString( "yyyy'/'MM'/'dd" )
          + "\n";

        title = "About " + appName;
        Common.ShowDialog( appInfo );
      }
    }


    /// <summary>
    /// Shows the About box without an author line.
    /// </summary>
    public static void ExecuteDialogAboutApplication()
    {
      ExecuteDialogAboutApplication( null );
    }


    /// <summary>
    /// 外部アプリケーションを実行する
    /// </summary>
    /// <param name="command">実行ファイルのフルパス</param>
    /// <param name="isWait">trueを指定すると、外部アプリが終了するまで飛ばない</param>
    /// <param name="isWindow">ウインドウを表示するかどうか</param>
    public static void Execute( string command, string arg, bool isWait, bool isWindow )
    {
      //存在してなかったら createProcessメインスレッドが止まる
      if( !IsExistFile( command ) )
      {
        // A missing executable only shows a dialog, and no process is started.
        ShowDialog( "実行ファイル : " + command + " がありません" );
        return;
      }

      // プロセスの起動
      System.Diagnostics.Process process = new System.Diagnostics.Process();


      process.StartInfo.FileName = command;
      // CreateNoWindow and the Hidden window style are both driven by isWindow; they are assigned
      // as the code shows here.
      process.StartInfo.CreateNoWindow = isWindow;
      if( !isWindow ) process.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;

      if( arg != null )
        process.StartInfo.Arguments = arg;

      process.Start();
      // With isWait the calling thread, usually the UI thread, blocks until the process exits.
      if( isWait ) process.WaitForExit();
    }
    /// <summary>
    /// 外部アプリを実行する
    /// </summary>
    public static void Execute( string command )
    {
      // Defaults: no arguments, no waiting, window shown.
      Execute( command, null, false, true );
    }
    /// <summary>
    /// 外部アプリを実行する
    /// </summary>
    public static void Execute( string command, string arg )
    {
      Execute( command, arg, false, true );
    }
    /// <summary>
    /// 外部アプリを実行する
    /// </summary>
    public static void Execute( string command, string arg, bool isWait )
    {
      Execute( command, arg, isWait, true );
    }

    /// <summary>
    /// バッチを実行する
    /// </summary>
    /// <param name="batFile">バッチファイルのパス</param>
    /// <param name="isWait">trueを指定すると、外部アプリが終了するまで飛ばない</param>
    /// <param name="isMinimumWindow">ウインドウを最小化するかどうか</param>
    public static void ExecuteBat( string batFile, string arg, bool isWait, bool isMinimumWindow )
    {
      //存在してなかったら createProcessメインスレッドが止まる
      if( !IsExistFile( batFile ) )
      {
        // A missing batch file only shows a dialog and returns.
        ShowDialog( "バッチファイル : " + batFile + " がありません" );
        return;
      }

      // プロセスの起動
      System.Diagnostics.Process process = new System.Diagnostics.Process();
      // Batch files are run through cmd.exe; /c makes cmd exit once the command finishes.
      process.StartInfo.FileName = "cmd.exe";
      // The path is quoted and the whole command line is wrapped in outer quotes for /s. arg is
      // appended after the space.
      process.StartInfo.Arguments = "/s /c \"\"" + batFile + "\" ";


      if( arg != null )
        process.StartInfo.Arguments += arg;
      // The closing quote is appended even when arg is null, so the outer quote pair is always
      // balanced.
      process.StartInfo.Arguments += "\"";

      if( isMinimumWindow ) process.StartInfo.WindowStyle = System.Diagnostics.ProcessWindowStyle.Minimized;

      process.Start();
      if( isWait ) process.WaitForExit();
    }
    /// <summary>
    /// バッチを実行する
    /// </summary>
    /// <param name="batFile">バッチファイルへのパス</param>
    /// <param name="arg">引数</param>
    public static void ExecuteBat( string batFile, string arg )
    {
      // Defaults: no waiting and a normal window.
      ExecuteBat( batFile, arg, false, false );

    }
    /// <summary>
    /// バッチを実行する
    /// </summary>
    /// <param name="batFile">バッチファイルへのパス</param>
    /// <param name="arg">引数</param>
    /// <param name="isWait">バッチが終わるまで処理を止める</param>
    public static void ExecuteBat( string batFile, string arg, bool isWait )
    {
      ExecuteBat( batFile, arg, isWait, false );
    }


    /// <summary>
    /// マウスのカーソルを砂時計にする
    /// </summary>
    public static void WaitCursor( bool isWait )
    {
      // OverrideCursor applies to the whole application until it is reset; null restores each
      // element's own cursor.
      if( isWait ) Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;
      else Mouse.OverrideCursor = null;
    }
    
    /// <summary>
    /// #000000 のような文字列から色を生成
    /// </summary>
    public static Color GetColor( string colorVar )
    {
      // ColorConverter accepts forms such as "#RRGGBB", "#AARRGGBB" and named colours, and throws
      // for strings it cannot parse.
      return (Color)System.Windows.Media.ColorConverter.ConvertFromString( colorVar );      
    }


    /// <summary>
    /// Color型に色を代入する
    /// </summary>
    public static Color GetColor( int r, int g, int b, int alpha )
    {
      Color color = new Color();

      // Casting to byte keeps the low 8 bits in the default unchecked context: 300 becomes 44 and
      // -1 becomes 255.
      color.A = (byte)alpha;
      color.G = (byte)g;
      color.R = (byte)r;
      color.B = (byte)b;

      return color;
    }
    /// <summary>
    /// 色を代入する
    /// </summary>
    public static Color GetColor( int r, int g, int b )
    {
      // Alpha 255 gives a fully opaque colour.
      return GetColor( r, g, b, 255 );
    }
  }
}
