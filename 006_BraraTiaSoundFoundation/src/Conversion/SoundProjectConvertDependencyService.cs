/*
 * Links a sound project service to the conversion outputs recorded on disk, so that project
 * components can show the size and paths of their binary files. Attach subscribes to the service's
 * Opened and Closed events. Opened creates the FileID factory and loads the dependency record (a
 * .depend file) and the archive XML, while Closed or Detach drops all three. The two Update
 * methods write sizes into wave sounds, groups, instruments and velocity regions, and reload the
 * cached data when it is missing. Each size is found by mapping a component to a FileID, looking
 * up its outputs in the dependency record and measuring the output file, with -1 marking a size
 * that cannot be known.
 */
namespace BraraTia.SoundFoundation.Conversion {
  /// <summary>
  /// サウンドプロジェクトの変換の依存関係を解決するサービスクラスです。
  /// </summary>
  public class SoundProjectConvertDependencyService : ISoundProjectConvertDependencyService {
    /// <summary>
    /// Dependency record read from the .depend file; it is null until a load runs and after any
    /// failed load, and GetOutputItems returns empty arrays while it is null.
    /// </summary>
    private DependencyManager _dependencyManager;
    /// <summary>
    /// Parsed archive XML; only its Groups list is read here, to take each group's TotalSize by
    /// name.
    /// </summary>
    private FileFormats.BraraTiaBinary.SoundArchiveBinaryXml _binaryXmlSoundEffect;
    private Projects.SoundProjectService _soundProjectService;
    private BraraTiaBinary.FileIDAggregateFactory _fileIDAggregateFactory;

    /// <summary>
    /// <see cref="SoundProjectConvertDependencyService"/> クラスのインスタンスの破棄を行います。
    /// </summary>
    ~SoundProjectConvertDependencyService() {
      // Detach tolerates repeated calls: with no service attached it only clears the cached fields
      // again.
      Detach();
    }

    /// <summary>
    /// <see cref="Projects.SoundProjectService"/> クラスのインスタンスを取得します。
    /// </summary>
    public Projects.SoundProjectService SoundProjectService {
      get { return _soundProjectService; }
    }

    private string ProjectFilePath {
      get { return _soundProjectService.ProjectDocument.Resource.Key; }
    }

    private string OutputDirectoryPath {
      get {
        return System.IO.Path.Combine(
          System.IO.Path.GetDirectoryName(this.ProjectFilePath),
          this._soundProjectService.Project.OutputDirectoryPath);
      }
    }

    /// <summary>
    /// Derived from the project file, for example a project file C:\p\a.prj with output directory
    /// "out" gives C:\p\out\a.brsar.
    /// </summary>
    private string BinarySoundArchiveFilePath {
      get {
        return System.IO.Path.Combine(this.OutputDirectoryPath,
          System.IO.Path.GetFileNameWithoutExtension(this.ProjectFilePath) + ".brsar");
      }
    }

    /// <summary>
    /// サウンドプロジェクトをアタッチします。
    /// </summary>
    /// <param name="projectService">サウンドプロジェクトのサウンドプロジェクトサービスを指定します。</param>
    public void Attach(Projects.SoundProjectService projectService) {
      // Re-attaching the same instance returns early, so the event handlers are never subscribed
      // twice.
      if (_soundProjectService == projectService) {
        return;
      }

      // The old service's handlers and the data cached from its project are dropped before the new
      // service is stored.
      Detach();

      _soundProjectService = projectService;

      if (projectService == null) {
        return;
      }

      // Nothing is loaded here; the factory and caches are created only when Opened fires after
      // this call.
      projectService.Opened += OpenedServiceEventHandler;
      projectService.Closed += ClosedServiceEventHandler;
    }

    /// <summary>
    /// サウンドプロジェクトをデタッチします。
    /// </summary>
    public void Detach() {
      if (_soundProjectService != null) {
        _soundProjectService.Opened -= OpenedServiceEventHandler;
        _soundProjectService.Closed -= ClosedServiceEventHandler;
      }

      UnloadXmlSoundEffect();
      _fileIDAggregateFactory = null;
      _soundProjectService = null;
    }

    /// <summary>
    /// サウンドプロジェクトのサウンドプロジェクトバイナリ情報を更新します。
    /// </summary>
    public void UpdateSoundProjectBinaryInformations() {
      if (_soundProjectService == null) {
        return;
      }

      if (_soundProjectService.ProjectDocument == null) {
        return;
      }

      // Clearing first forces a fresh read from disk on every call, so the sizes reflect the
      // latest conversion output.
      UnloadXmlSoundEffect();
      LoadXmlSoundEffectWithCheck();

      // If the load failed, wave sounds keep their previous values, but groups are still updated
      // and get -1 when the XML is null.
      if (_dependencyManager != null) {
        SetProjectWaveSoundBinaryInformations();
      }

      SetProjectGroupBinaryInformations();
    }

    /// <summary>
    /// サウンドプロジェクトのバンクバイナリ情報を更新します。
    /// </summary>
    /// <param name="bankService"><see cref="Projects.BankService"/> クラスのインスタンスを指定します。</param>
    public void UpdateBankBinaryInformations(Projects.BankService bankService) {
      if (bankService == null) {
        throw new System.ArgumentNullException("bankService");
      }

      if (bankService.BankDocument == null) {
        return;
      }

      // Unlike the project update, this reuses the cached data and reloads only when one part is
      // missing.
      LoadXmlSoundEffectWithCheck();

      if (_dependencyManager == null) {
        return;
      }

      SetProjectVelocityRegionBinaryInformations(bankService);
    }

    /// <summary>
    /// 指定したコンポーネントのバイナリファイルパスを取得します。
    /// </summary>
    /// <param name="component">コンポーネントを指定します。</param>
    /// <returns>指定したコンポーネントのバイナリファイルコレクションを返します。</returns>
    public string[] GetBinaryFilePath(Projects.Component component) {
      if (component == null) {
        throw new System.ArgumentNullException("component");
      }

      // The factory exists only between the Opened and Closed events; outside them nothing is known.
      if (_fileIDAggregateFactory == null) {
        return new string[0];
      }

      // The factory is keyed by the component's runtime type, not by the declared parameter type.
      BraraTiaBinary.FileID fileID = _fileIDAggregateFactory.Create(component.GetType(), component);
      if (fileID == null) {
        return new string[0];
      }

      // The FileID's string value is passed as a source path, and GetOutputItems parses it back
      // into a FileID.
      return GetOutputItems(fileID.Value);
    }

    private void LoadXmlSoundEffectWithCheck() {
      if (_soundProjectService == null) {
        return;
      }

      // If either the dependency record or the XML is missing, both are reloaded together.
      if (_dependencyManager == null ||
          _binaryXmlSoundEffect == null) {
        LoadXmlSoundEffectWithException();
      }
    }

    private void LoadXmlSoundEffectWithException() {
      // Both fields are cleared first, so an exception partway through cannot leave data from a
      // previous load mixed with new data.
      UnloadXmlSoundEffect();

      try {
        _dependencyManager = new DependencyManager();
        _dependencyManager.Load(this.GetDependencyManagementFilePath());

        using (var stream = System.IO.File.Open(this.GetXmlSoundEffectFilePath(),
                                                System.IO.FileMode.Open,
                                                System.IO.FileAccess.Read,
                                                System.IO.FileShare.Read)) {
          var deserializer = new System.Xml.Serialization.XmlSerializer(
              typeof(FileFormats.BraraTiaBinary.SoundArchiveBinaryXml));

          _binaryXmlSoundEffect = deserializer.Deserialize(stream) as FileFormats.BraraTiaBinary.SoundArchiveBinaryXml;
        }
      }
      catch (System.IO.FileNotFoundException) {
        // A missing file is handled by an XML object with empty lists, so every group gets -1, or
        // 0 when its output type is None.
        _binaryXmlSoundEffect = new FileFormats.BraraTiaBinary.SoundArchiveBinaryXml() {
          Sounds = new System.Collections.Generic.List<FileFormats.BraraTiaBinary.SoundArchiveXmlElements.SoundXml>(),
          SoundSetBanks = new System.Collections.Generic.List<FileFormats.BraraTiaBinary.SoundArchiveXmlElements.SoundSetBankXml>(),
          SoundGroups = new System.Collections.Generic.List<FileFormats.BraraTiaBinary.SoundArchiveXmlElements.SoundGroupXml>(),
          Groups = new System.Collections.Generic.List<FileFormats.BraraTiaBinary.SoundArchiveXmlElements.GroupXml>(),
          WaveArchives = new System.Collections.Generic.List<FileFormats.BraraTiaBinary.SoundArchiveXmlElements.WaveArchiveXml>(),
          Players = new System.Collections.Generic.List<FileFormats.BraraTiaBinary.SoundArchiveXmlElements.PlayerXml>(),
          Files = new System.Collections.Generic.List<FileFormats.BraraTiaBinary.SoundArchiveXmlElements.FileXml>()
        };
      }
      catch {
        // Any other failure leaves both fields null, so callers skip the size updates that depend
        // on them.
        UnloadXmlSoundEffect();
      }
    }

    private void UnloadXmlSoundEffect() {
      _dependencyManager = null;
      _binaryXmlSoundEffect = null;
    }

    /// <summary>
    /// For a project named Main this is Main.depend inside the project's intermediate output path.
    /// </summary>
    private string GetDependencyManagementFilePath() {
      return System.IO.Path.Combine(_soundProjectService.ProjectIntermediateOutputPath, 
        _soundProjectService.Project.Name + ".depend");
    }

    private string GetXmlSoundEffectFilePath() {
      return System.IO.Path.Combine(_soundProjectService.ProjectOutputPath,
        _soundProjectService.Project.Name + ".xml");
    }

    private void SetProjectWaveSoundBinaryInformations() {
      var waveSounds = _soundProjectService.WaveSounds;
      for (int i = 0; i < waveSounds.Length; ++i) {
        var waveSound = waveSounds[i];
        // The long size is cast to int, and -1 is stored when the output cannot be measured.
        waveSound.Parameters["DataSize"].Value = (int)GetComponentLength(waveSound);
      }
    }
    
    private void SetProjectGroupBinaryInformations() {
      if (_binaryXmlSoundEffect == null) {
        ClearGroupBinaryInformations();
        return;
      }

      try {
        // Dictionary.Add throws on a duplicate group name, and the catch below then sets every
        // group to -1.
        var groupXmlMap = new System.Collections.Generic.Dictionary<string, FileFormats.BraraTiaBinary.SoundArchiveXmlElements.GroupXml>();
        foreach (var groupXmlItem in _binaryXmlSoundEffect.Groups) {
          groupXmlMap.Add(groupXmlItem.Name, groupXmlItem);
        }

        var groups = _soundProjectService.Groups;

        foreach (var group in groups) {
          FileFormats.BraraTiaBinary.SoundArchiveXmlElements.GroupXml groupXml;
          // A group with no entry in the XML gets -1.
          if (false == groupXmlMap.TryGetValue(group.Name, out groupXml)) {
            SetGroupBinaryInformations(group, -1);
            continue;
          }

          SetGroupBinaryInformations(group, (int)groupXml.TotalSize);
        }
      }
      catch {
        ClearGroupBinaryInformations();
      }
    }

    private void SetGroupBinaryInformations(Projects.Group group, int groupTotalSize) {
      // A group whose output type is None always gets 0, whatever size is passed.
      group.DataSize = group.OutputType == Projects.GroupOutputType.None
                       ? 0 : groupTotalSize;
    }

    private void ClearGroupBinaryInformations() {
      var groups = _soundProjectService.Groups;
      foreach (var group in groups) {
        SetGroupBinaryInformations(group, -1);
      }
    }

    /// <summary>
    /// Each instrument and each velocity region is sized separately; an instrument's size is built
    /// from its velocity regions' files.
    /// </summary>
    private void SetProjectVelocityRegionBinaryInformations(Projects.BankService bankService) {
      if (bankService == null) {
        throw new System.ArgumentNullException("bankService");
      }

      foreach (var instrument in bankService.Instruments) {
        instrument.Parameters["DataSize"].Value = (int)GetComponentLength(instrument);
      }

      foreach (Projects.VelocityRegion velocityRegion in bankService.VelocityRegions) {
        velocityRegion.Parameters["DataSize"].Value = (int)GetComponentLength(velocityRegion);
      }
    }

    /// <summary>
    /// Returns the byte length of the component's output file, or -1 when there is no factory, or
    /// it has no FileID, no dependency record, or no file on disk.
    /// </summary>
    private long GetComponentLength(Projects.Component component) {
      if (component == null) {
        throw new System.ArgumentNullException("component");
      }

      if (_fileIDAggregateFactory == null) {
        return -1;
      }

      BraraTiaBinary.FileID fileID = _fileIDAggregateFactory.Create(component.GetType(), component);
      if (fileID == null) {
        return -1;
      }

      var outputFilePaths = this.GetOutputItems(fileID.Value);
      if (outputFilePaths.Length == 0) {
        return -1; // 要素が無いので無効なサイズを返す
      }

      var outputFilePath = outputFilePaths[0];  // 仕様上、要素は 1 件のはず
      if (false == System.IO.File.Exists(outputFilePath)) {
        return -1; // 出力されていないので無効なサイズを返す
      }

      var fileInfo = new System.IO.FileInfo(outputFilePath);
      return fileInfo.Length;
    }

    /// <summary>
    /// Sums the output sizes of the velocity regions under all key regions, so an instrument with
    /// no regions gives 0.
    /// </summary>
    private long GetComponentLength(Projects.Instrument instrument) {
      if (instrument == null) {
        throw new System.ArgumentNullException("component");
      }

      // Regions that share a FilePath are counted once; for example two regions on a 100-byte file
      // and one on a 50-byte file give 150, not 250.
      var keyRegionOutputItemFilePathSet = new System.Collections.Generic.HashSet<string>();
      long instrumentSize = 0;

      foreach(Projects.KeyRegion keyRegion in instrument.Children) {
        foreach (Projects.VelocityRegion velocityRegion in keyRegion.Children) {
          if (keyRegionOutputItemFilePathSet.Contains(velocityRegion.FilePath)) {
            continue;
          }

          var velocityRegionSize = this.GetComponentLength(velocityRegion);
          if (velocityRegionSize < 0) {
            return -1;  // 失敗が含まれているので無効なサイズを返す
          }

          keyRegionOutputItemFilePathSet.Add(velocityRegion.FilePath);
          instrumentSize += velocityRegionSize;
        }
      }

      return instrumentSize;
    }

    private string[] GetOutputItems(string sourceFilePath) {
      if (sourceFilePath == null) {
        return new string[0];
      }

      if (sourceFilePath.Length == 0) {
        return new string[0];
      }

      if (_dependencyManager == null) {
        return new string[0];
      }

      if (_dependencyManager.ManagementFilePath.Length == 0) {
        return new string[0];
      }

      BraraTiaBinary.FileID fileID = new BraraTiaBinary.FileID(sourceFilePath);

      // An absolute source is rewritten relative to the dependency record's base directory, with
      // '/' separators, before the lookup.
      if (System.IO.Path.IsPathRooted(fileID.Source)) {
        string relativeSource = Core.IO.PathEx.MakeRelative(
          fileID.Source,
          _dependencyManager.BaseDirectoryAbsolutePath + System.IO.Path.DirectorySeparatorChar)
          .Replace(System.IO.Path.DirectorySeparatorChar, '/');

        // Format and Sound are carried over unchanged, so only the Source part of the key changes.
        fileID = new BraraTiaBinary.FileID() {
          Source = relativeSource,
          Format = fileID.Format,
          Sound = fileID.Sound
        };
      }

      // A FileID that has no entry in the dependency record yields an empty array.
      if (false == this._dependencyManager.Outputs.ContainsUserKey("FileID", fileID.Value)) {
        return new string[0];
      }

      System.Collections.Generic.List<string> outputItems = new System.Collections.Generic.List<string>();

      IDependentOutput dependentOutput =
          _dependencyManager.Outputs["FileID", fileID.Value];

      foreach (IDependentOutputItem dependentOutputItem in dependentOutput.OutputItems) {
        // Absolute paths of all the output items, in the order the record lists them;
        // GetComponentLength measures only the first.
        outputItems.Add(dependentOutputItem.AbsoluteFilePath);
      }

      return outputItems.ToArray();
    }

    private void OpenedServiceEventHandler(object sender, System.EventArgs e) {
      // The factory's base directory is the folder that holds the .depend file, the project's
      // intermediate output path.
      _fileIDAggregateFactory = new BraraTiaBinary.FileIDAggregateFactory(
        System.IO.Path.GetDirectoryName(this.GetDependencyManagementFilePath()));
      LoadXmlSoundEffectWithCheck();
    }

    private void ClosedServiceEventHandler(object sender, System.EventArgs e) {
      // After Closed, every size update yields -1 and GetBinaryFilePath returns an empty array
      // until the next Opened event.
      UnloadXmlSoundEffect();
      _fileIDAggregateFactory = null;
    }
  }
}
