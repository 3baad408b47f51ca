namespace BraraTia.SoundFoundation.Conversion {
  /// <summary>
  /// サウンドプロジェクトの変換結果を提供するクラスです。
  /// </summary>
  public class SoundProjectConvertEventArgs : System.EventArgs {

    /// <summary>
    /// インスタンスを初期化します。
    /// </summary>
    /// <param name="projectService"><see cref="Projects.SoundProjectService"/> クラスのインスタンスを指定します。</param>
    /// <param name="succeeded">変換が成功の場合は true、それ以外の場合は false を指定します。</param>
    /// <param name="canceled">変換がキャンセルの場合は true、それ以外の場合は false を指定します。</param>
    public SoundProjectConvertEventArgs(Projects.SoundProjectService projectService, bool succeeded, bool canceled) {
      // A project service is required.
      ToolDevelopmentKit.Ensure.Argument.NotNull(projectService);

      _projectService = projectService;
      _succeeded = succeeded;
      // The flags are stored as given. Keeping Succeeded false whenever Canceled is true is up to
      // the caller.
      _canceled = canceled;
    }

    /// <summary>
    /// <see cref="Projects.SoundProjectService"/> クラスのインスタンスを取得します。
    /// </summary>
    public Projects.SoundProjectService ProjectService {
      get { return _projectService; }
    }

    /// <summary>
    /// 変換が成功したかどうか判定する値を取得します。
    /// true の場合は、変換が成功、false の場合は、変換が失敗です。
    /// </summary>
    public bool Succeeded {
      get { return _succeeded; }
    }

    /// <summary>
    /// 変換がキャンセルされたかどうか判定する値を取得します。
    /// true の場合は、変換がキャンセル、false の場合は、変換がキャンセルされていません。
    /// このプロパティの値が true の時は、 Succeeded プロパティの値が false になります。
    /// </summary>
    public bool Canceled {
      get { return _canceled; }
    }

    /// <summary>
    /// The only constructor always assigns this field, so the initial true never shows.
    /// </summary>
    private readonly bool _succeeded = true;
    private readonly bool _canceled;
    private readonly Projects.SoundProjectService _projectService;
  }
}
