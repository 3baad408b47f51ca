/*
 * Generates component names that are unique within a ComponentDictionary. The short
 * CreateUniqueName overloads always append a counter. The file name variant first cleans and
 * reshapes a file's base name according to the naming settings. It then calls the core overload
 * with numbering off, so the plain name is used when free and a counter is added only on a clash.
 */
#region Using Directives

using System;
using System.Linq;

using System.IO;
using System.Text.RegularExpressions;

#endregion

namespace BraraTia.SoundFoundation.Projects {
  /// <summary>
  /// 各種サウンド データ コンポーネントに名前をつける機能を提供します。
  /// </summary>
  public static class ItemNamer {
    /// <summary>
    /// 指定したコンポーネント コレクションと指定したプレフィックスから、一意な名前を生成します。
    /// </summary>
    /// <param name="components">名前を検索するコンポーネント一覧</param>
    /// <param name="prefix">名前の先頭に付加する文字列プレフィックス</param>
    /// <returns>この一覧で一意な名前を返します。</returns>
    public static string CreateUniqueName(ComponentDictionary components, string prefix) {
      // Numbered with an empty suffix, so with prefix Seq the first free name is Seq0, then Seq1,
      // and so on.
      return CreateUniqueName(components, prefix, string.Empty, true);
    }

    /// <summary>
    /// 指定したコンポーネントコレクションと指定したプレフィックス、サフィックスから、一意な名前を生成します。
    /// </summary>
    /// <param name="components">名前を検索するコンポーネントの一覧</param>
    /// <param name="prefix">名前の先頭に付加する文字列</param>
    /// <param name="suffix">1 つ以上の番号で名前の末尾に付加する文字列</param>
    /// <returns>一覧で一意な名前を返します。</returns>
    public static string CreateUniqueName(ComponentDictionary components, string prefix, string suffix) {
      return CreateUniqueName(components, prefix, suffix, true);
    }

    /// <summary>
    /// A null prefix or suffix throws, and a null dictionary returns prefix plus suffix unchecked.
    /// With numbered false, the bare name is returned when free. Otherwise counting starts at 0,
    /// and the first name missing from the dictionary wins. Example: prefix A, suffix _, with A_
    /// and A_0 taken, gives A_1.
    /// </summary>
    public static string CreateUniqueName(ComponentDictionary components, string prefix, string suffix, bool numbered) {
      if (prefix == null) {
        throw new ArgumentNullException("prefix");
      }

      string name;
      int    uniqueId;

      if (suffix != null) {
        name = prefix + suffix;
      } else {
        throw new ArgumentNullException("suffix");
      }

      if (components == null) {
        return name;
      }

      if (!numbered) {
        if (!components.Contains(name)) {
          return name;
        }
      }

      uniqueId = 0;
      name = prefix + suffix + uniqueId.ToString();
      while (components.Contains(name)) {
        ++uniqueId;
        name = prefix + suffix + uniqueId.ToString();
      }

      return name;
    }

    /// <summary>
    /// 指定したファイル名と並び指定したプレフィックスから、新しい名前を生成します。
    /// </summary>
    /// <param name="components">名前を検索するコンポーネント一覧</param>
    /// <param name="settings">アイテムの命名規則</param>
    /// <param name="prefix">名前の先頭に付加する文字列</param>
    /// <param name="suffix">名前に付加する文字列</param>
    /// <param name="fileName">名前に使用するファイル名</param>
    /// <returns>指定したファイルから作った名前</returns>
    public static string CreateUniqueNameFromFileName(ComponentDictionary components, ItemNamingSettings settings, string prefix, string suffix, string fileName)
    {
      if (settings == null)
      {
        throw new ArgumentNullException("settings");
      }

      if (prefix == null)
      {
        throw new ArgumentNullException("prefix");
      }
            
      if (suffix == null)
      {
        throw new ArgumentNullException("suffix");
      }

      if (fileName == null)
      {
        throw new ArgumentNullException("fileName");
      }

      // Only the file name without directory or extension is used, so a path ending in Kick.wav
      // yields Kick.
      var baseName = Path.GetFileNameWithoutExtension(fileName);
      
      // Characters matched by ItemNameValidator.InvalidCharsRegex are replaced with underscores or
      // removed; any other setting keeps them.
      switch (settings.InvalidCharChange)
      {
        case InvalidCharChangeType.ReplaceToUnderscore:
          baseName = ItemNameValidator.InvalidCharsRegex.Replace(baseName, "_");
          break;
        case InvalidCharChangeType.RemoveChar:
          baseName = ItemNameValidator.InvalidCharsRegex.Replace(baseName, string.Empty);
          break;
      }

      // ToUpper and ToLower follow the current culture's casing rules; other settings leave the
      // case alone.
      switch (settings.CaseChange)
      {
        case CaseChangeType.ToUpper:
          baseName = baseName.ToUpper();
          break;
        case CaseChangeType.ToLower:
          baseName = baseName.ToLower();
          break;
      }

      // 名前の先頭にプレフィックスを付ける
      if (settings.HasPrefix)
      {
        // With HasPrefix, the prefix is prepended and the identifier check below is skipped.
        baseName = prefix + baseName;
      }
      // 有効な名前の形式でなければ、名前の先頭にアンダーバーをつける
      else
      {
        // A name not matching the pattern gets a leading underscore, so 1kick becomes _1kick and
        // an empty base name becomes _.
        var startWithNumAndCharReg = new Regex("^[a-zA-Z_][0-9a-zA-Z_]*$"); // 先頭が英字か_で、2文字目以降が_と数字と英字
        if (!startWithNumAndCharReg.IsMatch(baseName))
        {
          baseName = "_" + baseName;
        }
      }

      // Numbering is off here, so Kick with an empty suffix stays Kick when free and becomes Kick0
      // when Kick is taken.
      return CreateUniqueName(components, baseName, suffix, false);
    }
  }
}
