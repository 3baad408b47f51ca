/*
 * Builds the outputs of a theme editor from one Theme and one SoundTheme. It writes the theme
 * settings as a YAML-style text file, turns that file into a binary theme through
 * ThemeBinaryConverter, and fills a report package made of a resource folder, a shop_data folder,
 * a report YAML and a CSV summary. setThemeInfo stores the output folder, Theme and SoundTheme
 * that every other public method reads, so it has to be called first. writeYaml is the single
 * serializer: its isReportData flag makes each file reference either a path relative to the YAML's
 * own folder or a fixed subfolder name, and setupYamlFolder copies the same files into subfolders
 * with those names. convertYaml2Bin points the pattern image paths at temporary copies for the
 * conversion, and setupYamlFolder later copies those temporary files into the package.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Media;
using Microsoft.Win32;
using System.Windows.Threading;
using System.Windows.Input;
using System.Windows.Controls;
using System.Xml.Serialization;
using System.Resources;

using NW4CTGARotator;
using ThemeBinaryConverter;

namespace ThemeMaker
{
    class ThemeWriter
    {
        private String reportResourceFolderName = "resource";
        private String reportShopDataFolderName = "shop_data";
        private String reportUpBgPattern1_FolderName = "UpBgPattern1";
        private String reportUpBgPattern2_FolderName = "UpBgPattern2";
        private String reportUpBgFix_FolderName = "UpBgFix";
        private String reportUpBgPanorama_FolderName = "UpBgPanorama";
        private String reportDownBgFix_FolderName = "DownBgFix";
        private String reportDownBgPanorama_FolderName = "DownBgPanorama";
        private String reportDownBgParapara_FolderName = "DownBgParapara";
        private String reportIconBaseNormal_FolderName = "IconBaseNormal";
        private String reportIconBaseSmall_FolderName = "IconBaseSmall";
        private String reportFolderOpen_FolderName = "FolderOpen";
        private String reportFolderClose_FolderName = "FolderClose";
        /// <summary>
        /// The sound folder names pair with SoundTheme.mData slots 0 to 9 in the order listed here:
        /// BGM, icon select, icon decide, OK, cancel, scroll, animations 1 to 3, then wakeup.
        /// </summary>
        private String reportBGM_FolderName = "SoundBGM";
        private String reportIconSelect_FolderName = "SoundIconSelect";
        private String reportIconDecide_FolderName = "SoundIconDecide";
        private String reportBtnOK_FolderName = "SoundBtnOK";
        private String reportBtnCancel_FolderName = "SoundBtnCancel";
        private String reportScroll_FolderName = "SoundScroll";
        private String reportAnim1_FolderName = "SoundAnim1";
        private String reportAnim2_FolderName = "SoundAnim2";
        private String reportAnim3_FolderName = "SoundAnim3";
        private String reportWakeup_FolderName = "SoundWakeup";

        // ファイルの出力先パス
        String outputFolderPath;
        // テーマ情報
        Theme theme;
        // 各種SEのテーマデータ
        SoundTheme soundTheme;

        /// <summary>
        /// Stores the output folder, theme and sound data that every other public method reads.
        /// Call it before any of them, since they use theme and soundTheme without checking them
        /// first.
        /// </summary>
        public void setThemeInfo(String _outputFolderPath, Theme _theme, SoundTheme _soundTheme)
        {
            outputFolderPath = _outputFolderPath;
            theme = _theme;
            soundTheme = _soundTheme;
        }

        /// <summary>
        /// Copies one file into a folder and creates the folder if it is missing. An empty filePath
        /// does nothing. The copy keeps the source's file name, and an existing file with that name
        /// is left alone rather than overwritten, so the first copy of a given name wins. Example:
        /// "D:\art\sky.tga" copied into "out\resource\UpBgFix" becomes
        /// "out\resource\UpBgFix\sky.tga".
        /// </summary>
        private void CopyThemeFile(String filePath, String themeFolderName)
        {
            if(filePath != "")
            {
                if(Directory.Exists(themeFolderName) == false)
                {
                    Directory.CreateDirectory(themeFolderName);
                }

                String fileName = Path.GetFileName(filePath);

                if(Util.IsExistFile(themeFolderName + "\\" + fileName) == false)
                {
                   File.Copy(filePath, themeFolderName + "\\" + fileName);
                }

            }
        }

        /// <summary>
        /// Fills the report package with the theme's resources and does nothing when
        /// outputFolderPath is empty. Only the variant selected by each type setting is copied, for
        /// example only the fixed or only the panorama upper wallpaper, even though writeYaml
        /// writes every non-empty image name. Pattern images are taken from the temp folder, where
        /// convertYaml2Bin writes them, so that method has to run first for a pattern theme.
        /// </summary>
        public void setupYamlFolder()
        {
            // データを作成するのに必要なリソース画像等を、たくさんの感じで作成する
            if (outputFolderPath != "" )
            {
                // リポートファイルのyaml
                String resourceFolderPath = outputFolderPath + "\\" + reportResourceFolderName;
                // resource receives the report YAML with its images and sounds. shop_data receives
                // the icon binary, the icon image, the previews and later the CSV.
                String shopDataFolderPath = outputFolderPath + "\\" + reportShopDataFolderName;
                // 書き出しフォルダを作成
                Directory.CreateDirectory(resourceFolderPath);
                Directory.CreateDirectory(shopDataFolderPath);

                // アイコンはファイルからバイナリ生成して、ローカル側とライブ側にに保存する
                {
                    // The icon binary is built only when an icon name is set and that file exists.
                    // The packager is called with the icon as input after -l and
                    // shop_data\icon.ctpk as output after -o, and both paths are quoted so that
                    // spaces in them survive the command line.
                    if( (this.theme.IconImageName != "")
                        && (Util.IsExistFile(theme.IconImageName) == true)
                        )
                    {
                        String iconBinaryPath = shopDataFolderPath + "\\" + "icon.ctpk";

                        // The packager's location is fixed under App.tmakeRootPath.
                        String execPath = App.tmakeRootPath + @"\tools\ctr_TexturePackager\ctr_TexturePackager32.exe";
                        String option = "-dsl -l " + "\"" + theme.IconImageName + "\"" + " -o " + "\"" + iconBinaryPath + "\"";

                        Util.Execute(execPath, option,true);
                    }
                    CopyThemeFile(theme.IconImageName, shopDataFolderPath);

                    // プレビュー画像はコピーしてだす
                    String tempPath = System.IO.Path.GetTempPath();
                    // The preview names are file names inside the temp folder. GetTempPath ends in
                    // a separator, so plain concatenation gives a full path. The report YAML
                    // refers to the U and D previews as "..\shop_data\<name>", which these copies
                    // satisfy. The Orig variants are copied too, but the YAML does not name them.
                    CopyThemeFile(tempPath + theme.PreviewImageUName, shopDataFolderPath);
                    CopyThemeFile(tempPath + theme.PreviewImageDName, shopDataFolderPath);
                    CopyThemeFile(tempPath + theme.PreviewImageUOrigName, shopDataFolderPath);
                    CopyThemeFile(tempPath + theme.PreviewImageDOrigName, shopDataFolderPath);
                }

                {
                    //パターン画像を精査してコピー
                    if (theme.UpBgType == eUpBgImageType.Pattern)
                    {
                        // These fixed temp names are the files convertYaml2Bin asks the rotator to
                        // write. The report YAML refers to them as UpBgPattern1\pattern1.tga and
                        // UpBgPattern2\pattern2.tga.
                        String tempPath = System.IO.Path.GetTempPath();
                        String pattern1_efImageName = tempPath + "pattern1.tga";
                        String pattern2_efImageName = tempPath + "pattern2.tga";

                        CopyThemeFile(pattern1_efImageName, resourceFolderPath + "\\" + reportUpBgPattern1_FolderName);

                        // The second pattern is copied only when the two-pattern option is on.
                        // convertYaml2Bin produces pattern2.tga under the same condition.
                        if(theme.BannerBgUse2PatternImage == eCommonType.Use)
                        {
                            CopyThemeFile(pattern2_efImageName, resourceFolderPath + "\\" + reportUpBgPattern2_FolderName);
                        }

                    }else if(theme.UpBgType == eUpBgImageType.Wallpaper)
                    {
                        // The upper wallpaper has folders only for the Fix and Panorama size
                        // types. Any other size type copies nothing here.
                        if(theme.UpBgImageSizeType == eBgImageSizeType.Fix)
                        {
                            CopyThemeFile(theme.UpBgFixSizeImageName, resourceFolderPath + "\\" + reportUpBgFix_FolderName);
                        }else if (theme.UpBgImageSizeType == eBgImageSizeType.Panorama){
                            CopyThemeFile(theme.UpBgPanoramaSizeImageName, resourceFolderPath + "\\" + reportUpBgPanorama_FolderName);
                        }
                    }

                    // The lower wallpaper also supports the two flip-book size types. The
                    // RandomParapara folder name is a literal, both here and in writeYaml, and the
                    // two literals must match.
                    if (theme.DownBgType == eDownBgImageType.Wallpaper)
                    {
                        if (theme.DownBgImageSizeType == eBgImageSizeType.Fix)
                        {
                            CopyThemeFile(theme.DownBgFixSizeImageName, resourceFolderPath + "\\" + reportDownBgFix_FolderName);
                        }else if (theme.DownBgImageSizeType == eBgImageSizeType.Panorama) { 
                            CopyThemeFile(theme.DownBgPanoramaSizeImageName, resourceFolderPath + "\\" + reportDownBgPanorama_FolderName);
                        }else if (theme.DownBgImageSizeType == eBgImageSizeType.Parapara) { 
                            CopyThemeFile(theme.DownBgParaparaSizeImageName, resourceFolderPath + "\\" + reportDownBgParapara_FolderName);
                        }else if (theme.DownBgImageSizeType == eBgImageSizeType.RandomParapara) {
                            CopyThemeFile(theme.DownBgRandomParaparaImageName, resourceFolderPath + "\\" + "DownBgRandomParapara");
                        }
                    }

                    // The normal and small icon base images are copied together whenever the image
                    // type is chosen. CopyThemeFile skips either one if its name is empty.
                    if (theme.IconBaseType == eIconBaseType.Image)
                    {
                        CopyThemeFile(theme.IconBaseNormalImageName, resourceFolderPath + "\\" + reportIconBaseNormal_FolderName);
                        CopyThemeFile(theme.IconBaseSmallImageName, resourceFolderPath + "\\" + reportIconBaseSmall_FolderName);

                    }

                    // The open and close folder images are copied as a pair when the folder type
                    // is Image.
                    if (theme.FolderType == eFolderType.Image)
                    {
                        CopyThemeFile(theme.FolderOpenImageName, resourceFolderPath + "\\" + reportFolderOpen_FolderName);
                        CopyThemeFile(theme.FolderCloseImageName, resourceFolderPath + "\\" + reportFolderClose_FolderName);
                    }

                    // 各種SEのメモリ上のファイル群をフォルダにコピー！

                    if(soundTheme.mData[0].isChange == true)
                    {
                        // The BGM file is copied from bgmResourceFile, not from the slot's own
                        // filePath. The report YAML's BGM entry is built from the file name of
                        // mData[0].filePath.
                        CopyThemeFile(soundTheme.bgmResourceFile, resourceFolderPath + "\\" + reportBGM_FolderName);
                    }

                    // Slots 1 to 9 are each copied from their own filePath when isChange is set.
                    // An unchanged slot is left out even if it has a path, and a changed slot with
                    // an empty path copies nothing.
                    if (soundTheme.mData[1].isChange == true)
                    {
                        CopyThemeFile(soundTheme.mData[1].filePath, resourceFolderPath + "\\" + reportIconSelect_FolderName);
                    }

                    if (soundTheme.mData[2].isChange == true)
                    {
                        CopyThemeFile(soundTheme.mData[2].filePath, resourceFolderPath + "\\" + reportIconDecide_FolderName);
                    }
                
                    if (soundTheme.mData[3].isChange == true)
                    {
                        CopyThemeFile(soundTheme.mData[3].filePath, resourceFolderPath + "\\" + reportBtnOK_FolderName);
                    }

                    if (soundTheme.mData[4].isChange == true)
                    {
                        CopyThemeFile(soundTheme.mData[4].filePath, resourceFolderPath + "\\" + reportBtnCancel_FolderName);
                    }

                    if (soundTheme.mData[5].isChange == true)
                    {
                        CopyThemeFile(soundTheme.mData[5].filePath, resourceFolderPath + "\\" + reportScroll_FolderName);
                    }

                    if (soundTheme.mData[6].isChange == true)
                    {
                        CopyThemeFile(soundTheme.mData[6].filePath, resourceFolderPath + "\\" + reportAnim1_FolderName);
                    }

                    if (soundTheme.mData[7].isChange == true)
                    {
                        CopyThemeFile(soundTheme.mData[7].filePath, resourceFolderPath + "\\" + reportAnim2_FolderName);
                    }

                    if (soundTheme.mData[8].isChange == true)
                    {
                        CopyThemeFile(soundTheme.mData[8].filePath, resourceFolderPath + "\\" + reportAnim3_FolderName);
                    }

                    if (soundTheme.mData[9].isChange == true)
                    {
                        CopyThemeFile(soundTheme.mData[9].filePath, resourceFolderPath + "\\" + reportWakeup_FolderName);
                    }
                 }
            }
        }

        /// <summary>
        /// Writes a color as a YAML mapping: the label line, then r, g and b indented by two
        /// spaces, each a byte from 0 to 255. Example: pure red under "CursorColor_Main" gives
        /// "CursorColor_Main:", "  r: 255", "  g: 0", "  b: 0". Alpha is not written.
        /// </summary>
        private void writeYamlColorRGB (StreamWriter textFile, Color color, String labelName)
        {
            textFile.WriteLine(labelName + ":");
            textFile.WriteLine("  r: " + color.R);
            textFile.WriteLine("  g: " + color.G);
            textFile.WriteLine("  b: " + color.B);
        }

        /// <summary>
        /// Writes the same block plus an "  a:" line. The alpha comes from the separate int
        /// argument, not from color.A, and its range is not checked.
        /// </summary>
        private void writeYamlColorRGBA(StreamWriter textFile, Color color, String labelName, int a)
        {
            writeYamlColorRGB(textFile, color, labelName);
            textFile.WriteLine("  a: " + a);
        }

        private void writeSoundContent(StreamWriter textFile, SoundTheme.SoundContent soundContent, String labelName, String directoryName, Boolean isReportData)
        {
            textFile.WriteLine(labelName + ":");
            String directoryPath = "";
            if (soundContent.filePath != "")
            {
                if (isReportData == true)
                {
                    // These label strings, including "IconDesideSE", must match writeYaml's calls
                    // character for character, or the folder prefix is dropped from the report
                    // path.
                    if (labelName == "BGM")
                    {
                        directoryPath += this.reportBGM_FolderName + "\\";
                    }
                    else if (labelName == "IconSelectSE")
                    {
                        directoryPath += this.reportIconSelect_FolderName + "\\";
                    }
                    else if (labelName == "IconDesideSE")
                    {
                        directoryPath += this.reportIconDecide_FolderName + "\\";
                    }
                    else if (labelName == "OKButtonSE")
                    {
                        directoryPath += this.reportBtnOK_FolderName + "\\";
                    }
                    else if (labelName == "CancelButtonSE")
                    {
                        directoryPath += this.reportBtnCancel_FolderName + "\\";
                    }
                    else if (labelName == "ScrollSE")
                    {
                        directoryPath += this.reportScroll_FolderName + "\\";
                    }
                    else if (labelName == "AnimationSE1")
                    {
                        directoryPath += this.reportAnim1_FolderName + "\\";
                    }
                    else if (labelName == "AnimationSE2")
                    {
                        directoryPath += this.reportAnim2_FolderName + "\\";
                    }
                    else if (labelName == "AnimationSE3")
                    {
                        directoryPath += this.reportAnim3_FolderName + "\\";
                    }
                    else if (labelName == "WakeupSE")
                    {
                        directoryPath += this.reportWakeup_FolderName + "\\";
                    }

                    // Only the file name of the source is kept, because setupYamlFolder copies the
                    // sound into the chosen folder under that same name.
                    directoryPath += Path.GetFileName(soundContent.filePath);
                }
                else
                {
                    directoryPath = Util.getRelativeFilePath(soundContent.filePath, directoryName);
                }

            }
            textFile.WriteLine("  filePath: " + directoryPath);
            textFile.WriteLine("  volume: " + soundContent.volume);
            // A bool concatenated into a string is written as True or False, not as 1 or 0.
            textFile.WriteLine("  isChange: " + soundContent.isChange);
        }

        /// <summary>
        /// The scalar writers all produce "label: value" using the value's default string
        /// conversion. Example: writeYamlInt(f, 3, "CursorType") writes "CursorType: 3".
        /// </summary>
        private void writeYamlInt(StreamWriter textFile, Int32 value, String labelName)
        {
            textFile.WriteLine(labelName + ": " + value);
        }

        private void writeYamlUInt(StreamWriter textFile, UInt32 value, String labelName)
        {
            textFile.WriteLine(labelName + ": " + value);
        }

        private void writeYamlByte(StreamWriter textFile, Byte value, String labelName)
        {
            textFile.WriteLine(labelName + ": " + value);
        }

        /// <summary>
        /// The double is formatted with the current culture, so the decimal separator follows the
        /// machine's locale setting.
        /// </summary>
        private void writeYamlDouble(StreamWriter textFile, Double value, String labelName)
        {
            textFile.WriteLine(labelName + ": " + value);
        }

        /// <summary>
        /// Expands a TemplateColor into twelve keys that share labelName as a prefix. These are
        /// eight RGB blocks (_Dark, _Main, _Light, _Shadow, _Grow, _TextShadow, _TextMain,
        /// _TextSelect), then _ShadowA as a byte, _TextShadowPosition as a double, the ID under
        /// _ListIndex, and _Name as raw text. Example: "FolderColor" yields keys from
        /// "FolderColor_Dark:" through "FolderColor_Name: &lt;name&gt;".
        /// </summary>
        private void writeYamlTemplateColor(StreamWriter textFile, TemplateColor value, String labelName)
        {
            writeYamlColorRGB(textFile, value.DarkColor, labelName + "_Dark");
            writeYamlColorRGB(textFile, value.MainColor, labelName + "_Main");
            writeYamlColorRGB(textFile, value.LightColor, labelName + "_Light");
            writeYamlColorRGB(textFile, value.ShadowColor, labelName + "_Shadow");
            writeYamlColorRGB(textFile, value.GrowColor, labelName + "_Grow");
            writeYamlColorRGB(textFile, value.TextShadowColor, labelName + "_TextShadow");
            writeYamlColorRGB(textFile, value.TextMainColor, labelName + "_TextMain");
            writeYamlColorRGB(textFile, value.TextSelectColor, labelName + "_TextSelect");
            writeYamlByte(textFile, value.ShadowA, labelName + "_ShadowA");
            writeYamlDouble(textFile, value.TextShadowPosition, labelName + "_TextShadowPosition");
            writeYamlInt(textFile, value.ID, labelName + "_ListIndex");
            textFile.WriteLine(labelName + "_Name: " + value.Name);
        }

        /// <summary>
        /// Serializes the whole theme to theme.FilePath, overwriting that file, and does nothing
        /// when FilePath is empty. With isReportData false, file references are relative to the
        /// YAML's folder. With true, they follow the package layout: images and sounds in
        /// subfolders beside the YAML, shop_data files one level up. Before writing them, it also
        /// sets theme.UpBgMoveType and DownBgMoveType from the size types, so each call changes the
        /// theme.
        /// </summary>
        private void writeYaml(Boolean isReportData)
        {
            if (theme.FilePath  != "")
            {
                String newFilePath = theme.FilePath;
                // The base folder for relative paths, with a trailing backslash. Example: FilePath
                // "C:\t\a.yaml" gives "C:\t\".
                String directoryName = System.IO.Path.GetDirectoryName(theme.FilePath) + "\\";

                // The writer is closed at the end of the method. The brace block below only groups
                // the writes.
                StreamWriter textFile = new System.IO.StreamWriter(newFilePath);
                {
                    writeYamlUInt(textFile, theme.Version, "Version");
                    writeYamlUInt(textFile, theme.FormatVersion, "FormatVersion");

                    // Blank lines separate groups of keys in the output and carry no data.
                    textFile.WriteLine("");

                    // CompanyName, CodeName and ReportDate are left out entirely when empty,
                    // rather than written with empty values.
                    if(theme.CompanyName != "")
                    {
                        textFile.WriteLine("CompanyName: " + theme.CompanyName);
                    }


                    if (theme.CodeName != "")
                    {
                        textFile.WriteLine("CodeName: " + theme.CodeName);
                    }

                    if (theme.ReportDate != "")
                    {
                        textFile.WriteLine("ReportDate: " + theme.ReportDate);
                    }

                    // アイコン画像
                    if (theme.IconImageName != "")
                    {
                        String path = ""; 

                        // The report YAML sits in resource, so "..\shop_data\" reaches the sibling
                        // folder where setupYamlFolder copies the icon.
                        if (isReportData == true)
                        {
                            path = "..\\" + reportShopDataFolderName + "\\" + System.IO.Path.GetFileName(theme.IconImageName);
                        }
                        else
                        {
                            path = Util.getRelativeFilePath(theme.IconImageName, directoryName);
                        }
                        textFile.WriteLine("IconImageName: " + path);
                    }

                    // プレビュー画像
                    if (theme.PreviewImageDName != "")
                    {
                        String path = "";
                        if (isReportData == true)
                        {
                            // Preview names are used as stored, without GetFileName, because they
                            // are already bare names in the temp folder, which is how
                            // setupYamlFolder copies them.
                            path = "..\\" + reportShopDataFolderName + "\\" + theme.PreviewImageDName;
                        }
                        else
                        {
                            path = Util.getRelativeFilePath(theme.PreviewImageDName, directoryName);
                        }
                        textFile.WriteLine("PreviewImageD: " + path);
                    }

                    if (theme.PreviewImageUName != "")
                    {
                        String path = "";
                        if (isReportData == true)
                        {
                            path = "..\\" + reportShopDataFolderName + "\\" + theme.PreviewImageUName;
                        }
                        else
                        {
                            path = Util.getRelativeFilePath(theme.PreviewImageUName, directoryName);
                        }
                        textFile.WriteLine("PreviewImageU: " + path);
                    }
                     

                    //拡大縮小の対応状況
                    textFile.WriteLine("");
                    // Writes one key per entry, numbered from 1. Example: {true, false, true}
                    // writes AvailableScale1: 1, AvailableScale2: 0 and AvailableScale3: 1.
                    for(int i = 0;i < (int)theme.availableScale.Length; i++)
                    {
                        int value = theme.availableScale[i] == true ? 1 : 0;
                        writeYamlInt(textFile, value, "AvailableScale" + (i + 1));
                    }

                    //画面上部全体の背景設定
                    textFile.WriteLine("");
                    // Enums are written by their integer value, so changing the order of any
                    // enum's members changes what the file holds.
                    writeYamlInt(textFile, (int)theme.UpBgType, "UpBgType");

                    //上背景バナーの背景の移動形態
                    switch (theme.UpBgImageSizeType)
                    {
                        // The move type is derived, not written as set. A Fix size forces Fix
                        // movement. A Panorama size copies UpBgSlidePanoramaMoveType only when
                        // that is Normal or Float. Any other combination leaves UpBgMoveType as it
                        // was. The assignment stays on theme after the write. Example: Panorama
                        // with slide type Float writes the integer of eBgMoveType.Float.
                        case eBgImageSizeType.Fix:
                            theme.UpBgMoveType = eBgMoveType.Fix;
                            break;

                        case eBgImageSizeType.Panorama:
                            switch (theme.UpBgSlidePanoramaMoveType)
                            {
                                case eBgMoveType.Normal:
                                    theme.UpBgMoveType = eBgMoveType.Normal;
                                    break;

                                case eBgMoveType.Float:
                                    theme.UpBgMoveType = eBgMoveType.Float;
                                    break;
                            }
                            break;
                    }
                    writeYamlInt(textFile, (int)theme.UpBgMoveType, "UpBgMoveType");


                    //上背景画像のタイプ
                    writeYamlInt(textFile, (int)theme.UpBgImageSizeType, "UpBgImageSizeType");
                    
                    //上背景画像　固定
                    if (theme.UpBgFixSizeImageName != "")
                    {
                        String path = "";


                        if (isReportData == true)
                        {
                            // The report path is relative to the resource folder that holds the
                            // YAML. The fixed and panorama names are both written whenever they
                            // are non-empty, whatever size type is selected.
                            path = reportUpBgFix_FolderName + "\\" + System.IO.Path.GetFileName(theme.UpBgFixSizeImageName);
                        }
                        else
                        {
                            path = Util.getRelativeFilePath(theme.UpBgFixSizeImageName, directoryName);
                        }
                        textFile.WriteLine("UpBgSlideFixImageName: " + path);
                    }
                    
                    //上背景画像　パノラマ
                    if (theme.UpBgPanoramaSizeImageName != "")
                    {
                        String path = "";
                        
                        if (isReportData == true)
                        {
                            path = reportUpBgPanorama_FolderName + "\\" + System.IO.Path.GetFileName(theme.UpBgPanoramaSizeImageName);
                        }
                        else
                        {
                            path = Util.getRelativeFilePath(theme.UpBgPanoramaSizeImageName, directoryName);
                        }
                        textFile.WriteLine("UpBgSlidePanoramaImageName: " + path);

                        // The panorama path is repeated under the normal and float slide keys, so
                        // all three keys carry the same value.
                        textFile.WriteLine("UpBgSlideNormalImageName: " + path);
                        textFile.WriteLine("UpBgSlideFloatImageName: " + path);
                    }

                    //パターン画像

                    textFile.WriteLine("");
                    if (theme.UpBgPatternImageName1 != "")
                    {
                        String path = "";
                        if (isReportData == true)
                        {
                            // Report mode uses the fixed names of the rotated files instead of the
                            // user's file, matching what setupYamlFolder copies from the temp
                            // folder. In editable mode during convertYaml2Bin,
                            // UpBgPatternImageName1 holds the temp pattern1.tga path, so the YAML
                            // given to the converter points at the rotated image.
                            path = reportUpBgPattern1_FolderName + "\\" + "pattern1.tga";
                        }
                        else
                        {
                            path = Util.getRelativeFilePath(theme.UpBgPatternImageName1, directoryName);
                        }
                        textFile.WriteLine("UpBgPatternImageName1: " + path);
                    }
                    if (theme.UpBgPatternImageName2 != "")
                    {
                        String path = "";
                        if (isReportData == true)
                        {
                            path = reportUpBgPattern2_FolderName + "\\" + "pattern2.tga";
                        }
                        else
                        {
                            path = Util.getRelativeFilePath(theme.UpBgPatternImageName2, directoryName);
                        }
                        textFile.WriteLine("UpBgPatternImageName2: " + path);
                    }
                    writeYamlTemplateColor(textFile, theme.UpBgPatternColor, "UpBgPatternColor");
                    // The pattern color enable flag is always 1 and UpBgAlpha2Val is always 100.
                    // The BannerBg settings below are written under UpBg key names.
                    textFile.WriteLine("UpBgPatternColorEnable: 1");

                    writeYamlInt(textFile, (int)theme.BannerBgAlphaType, "UpBgAlphaType");
                    writeYamlInt(textFile, (int)theme.BannerBgAlphaVal, "UpBgAlphaVal");
                    writeYamlInt(textFile, (int)theme.BannerBgGradAlphaType, "UpBgGradAlphaType");
                    writeYamlInt(textFile, (int)theme.BannerBgGradAlphaVal, "UpBgGradAlphaVal");
                    writeYamlInt(textFile, (int)100, "UpBgAlpha2Val");
                    // The enum value of BannerBgUse2PatternImage is written as
                    // UpBgPatternImage2Enable.
                    writeYamlInt(textFile, (int)theme.BannerBgUse2PatternImage, "UpBgPatternImage2Enable");
                    writeYamlInt(textFile, (int)theme.UpBgSlidePanoramaMoveType, "UpBgSlidePanoramaMoveType");
                    writeYamlInt(textFile, (int)theme.UpBgPatternUseImage, "UpBgPatternUseImage");

                    //下側背景の種類
                    textFile.WriteLine("");
                    writeYamlInt(textFile, (int)theme.DownBgType, "DownBgType");

                    //背景の移動形態
                    switch (theme.DownBgImageSizeType)
                    {
                        // The lower switch handles all four size types. Fix, Parapara and
                        // RandomParapara each set DownBgMoveType directly. Panorama copies the
                        // slide type only when it is Normal or Float. An unlisted case leaves the
                        // previous value.
                        case eBgImageSizeType.Fix:
                            theme.DownBgMoveType = eBgMoveType.Fix;
                            break;

                        case eBgImageSizeType.Panorama:
                            switch (theme.DownBgSlidePanoramaMoveType)
                            {
                                case eBgMoveType.Normal:
                                    theme.DownBgMoveType = eBgMoveType.Normal;
                                    break;

                                case eBgMoveType.Float:
                                    theme.DownBgMoveType = eBgMoveType.Float;
                                    break;
                            }
                            break;

                        case eBgImageSizeType.Parapara:
                            theme.DownBgMoveType = eBgMoveType.Parapara;
                            break;

                        case eBgImageSizeType.RandomParapara:
                            theme.DownBgMoveType = eBgMoveType.RandomParapara;
                            break;
                    }
                    writeYamlInt(textFile, (int)theme.DownBgMoveType, "DownBgMoveType");


                    //下側背景画像のタイプ
                    writeYamlInt(textFile, (int)theme.DownBgImageSizeType, "DownBgImageSizeType");

                    


                    if (theme.DownBgFixSizeImageName != "")
                    {
                        String path = "";
                        if (isReportData == true)
                        {
                            // Like the upper screen, every non-empty lower image name is written,
                            // each with its own report subfolder, whatever size type is selected.
                            path = reportDownBgFix_FolderName + "\\" + System.IO.Path.GetFileName(theme.DownBgFixSizeImageName);
                        }
                        else
                        {

                            path = Util.getRelativeFilePath(theme.DownBgFixSizeImageName, directoryName);
                        }
                        textFile.WriteLine("DownBgSlideFixImageName: " + path);
                    }
                    if (theme.DownBgPanoramaSizeImageName != "")
                    {
                        String path = "";
                        if (isReportData == true)
                        {
                            path = reportDownBgPanorama_FolderName + "\\" + System.IO.Path.GetFileName(theme.DownBgPanoramaSizeImageName);
                        }
                        else
                        {
                            path = Util.getRelativeFilePath(theme.DownBgPanoramaSizeImageName, directoryName);
                        }
                        textFile.WriteLine("DownBgSlidePanoramaImageName: " + path);

                        // The panorama path is again repeated under the normal and float keys.
                        textFile.WriteLine("DownBgSlideNormalImageName: " + path);
                        textFile.WriteLine("DownBgSlideFloatImageName: " + path);
                    }
                    if (theme.DownBgParaparaSizeImageName != "")
                    {
                        String path = "";
                        if (isReportData == true)
                        {
                            path = reportDownBgParapara_FolderName + "\\" + System.IO.Path.GetFileName(theme.DownBgParaparaSizeImageName);
                        }
                        else
                        {
                            path = Util.getRelativeFilePath(theme.DownBgParaparaSizeImageName, directoryName);
                        }
                        textFile.WriteLine("DownBgSlideParaparaImageName: " + path);
                    }
                    if (theme.DownBgRandomParaparaImageName != "")
                    {
                        String path = "";
                        if (isReportData == true)
                        {
                            // This literal folder name must stay equal to the one setupYamlFolder
                            // copies the random flip-book image into.
                            path = "DownBgRandomParapara" + "\\" + System.IO.Path.GetFileName(theme.DownBgRandomParaparaImageName);
                        }
                        else
                        {
                            path = Util.getRelativeFilePath(theme.DownBgRandomParaparaImageName, directoryName);
                        }
                        textFile.WriteLine("DownBgRandomParaparaImageName: " + path);
                    }
                    // DownBgColor is written as DownBgColorBg and IconPlateColor as
                    // DownBgColorPlate. Both enable flags are fixed at 1.
                    writeYamlTemplateColor(textFile, theme.DownBgColor, "DownBgColorBg");
                    writeYamlTemplateColor(textFile, theme.IconPlateColor, "DownBgColorPlate");
                    textFile.WriteLine("DownBgColorPlateEnable: 1");
                    textFile.WriteLine("DownBgColorBgEnable: 1");

                    writeYamlInt(textFile, (int)theme.DownBgSlidePanoramaMoveType, "DownBgSlidePanoramaMoveType");
                    writeYamlInt(textFile, (int)theme.DownBgSlideParaparaAnimType, "DownBgSlideParaparaAnimType");

                    //カーソル
                    textFile.WriteLine("");
                    writeYamlInt(textFile, (int)theme.CursorType, "CursorType");
                    writeYamlTemplateColor(textFile, theme.CursorColor, "CursorColor");

                    //フォルダ
                    textFile.WriteLine("");
                    writeYamlInt(textFile, (int)theme.FolderType, "FolderType");
                    writeYamlInt(textFile, (int)theme.FolderPatternType, "FolderPatternType");
                    writeYamlTemplateColor(textFile, theme.FolderColor, "FolderColor");

                    //フォルダ開閉画像
                    textFile.WriteLine("");
                    if (theme.FolderCloseImageName != "")
                    {
                        String path = "";
                        if (isReportData == true)
                        {
                            // The folder images use the FolderClose and FolderOpen subfolders that
                            // setupYamlFolder fills when the folder type is Image.
                            path = reportFolderClose_FolderName + "\\" + System.IO.Path.GetFileName(theme.FolderCloseImageName);
                        }
                        else
                        {
                            path = Util.getRelativeFilePath(theme.FolderCloseImageName, directoryName);
                        }
                        textFile.WriteLine("FolderCloseImage: " + path);
                    }
                    if (theme.FolderOpenImageName != "")
                    {
                        String path = "";
                        if (isReportData == true)
                        {
                            path = reportFolderOpen_FolderName + "\\" + System.IO.Path.GetFileName(theme.FolderOpenImageName);
                        }
                        else
                        {
                            path = Util.getRelativeFilePath(theme.FolderOpenImageName, directoryName);
                        }
                        textFile.WriteLine("FolderOpenImage: " + path);
                    }
                    writeYamlTemplateColor(textFile, theme.FolderImageColor, "FolderImageColor");

                    //ソフトアイコン
                    textFile.WriteLine("");
                    writeYamlInt(textFile, (int)theme.IconBaseType, "IconBaseType");
                    writeYamlTemplateColor(textFile, theme.IconBaseColor, "IconBaseColor");

                    textFile.WriteLine("");
                    if (theme.IconBaseNormalImageName != "")
                    {
                        String path = "";
                        if (isReportData == true)
                        {
                            path = reportIconBaseNormal_FolderName + "\\" + System.IO.Path.GetFileName(theme.IconBaseNormalImageName);
                        }
                        else
                        {
                            path = Util.getRelativeFilePath(theme.IconBaseNormalImageName, directoryName);
                        }
                        // The normal-size icon base image is written as IconBaseImage_Big and the
                        // small one as IconBaseImage_Small.
                        textFile.WriteLine("IconBaseImage_Big: " + path);
                    }
                    if (theme.IconBaseSmallImageName != "")
                    {
                        String path = "";
                        if (isReportData == true)
                        {
                            path = reportIconBaseSmall_FolderName + "\\" + System.IO.Path.GetFileName(theme.IconBaseSmallImageName);
                        }
                        else
                        {
                            path = Util.getRelativeFilePath(theme.IconBaseSmallImageName, directoryName);
                        }
                        textFile.WriteLine("IconBaseImage_Small: " + path);
                    }

                    textFile.WriteLine("");
                    writeYamlTemplateColor(textFile, theme.IconBaseInFolderColor, "IconBaseInFolderColor");

                    //フォルダ左右リング
                    textFile.WriteLine("");
                    // LRButtonType fills three keys (button, base and arrow type), so all three
                    // always carry the same value.
                    writeYamlInt(textFile, (int)theme.LRButtonType, "LRButtonType");
                    writeYamlInt(textFile, (int)theme.LRButtonType, "LRButtonBaseType");
                    writeYamlInt(textFile, (int)theme.LRButtonType, "LRButtonArrowType");
                    writeYamlTemplateColor(textFile, theme.LRButtonBaseColor, "LRButtonBaseColor");

                    textFile.WriteLine("");
                    writeYamlTemplateColor(textFile, theme.LRButtonArrowColor, "LRButtonArrowColor");

                    //フォルダ入口部
                    textFile.WriteLine("");
                    // FolderPlateType is written for both the plate type and the back button type.
                    // FolderPlateCloseColor appears under FolderBackBtnColor.
                    writeYamlInt(textFile, (int)theme.FolderPlateType, "FolderPlateType");
                    writeYamlInt(textFile, (int)theme.FolderPlateType, "FolderBackBtnType");
                    writeYamlTemplateColor(textFile, theme.FolderPlateNormalColor, "FolderPlateNormalColor");

                    textFile.WriteLine("");
                    writeYamlTemplateColor(textFile, theme.FolderPlateCloseColor, "FolderBackBtnColor");

                    //フォルダ終了部
                    textFile.WriteLine("");
                    writeYamlInt(textFile, (int)theme.BottomButtonType, "BottomButtonType");
                    // BottomButtonColor is written under the key BottomButtonNormalColor.
                    writeYamlTemplateColor(textFile, theme.BottomButtonColor, "BottomButtonNormalColor");

                    textFile.WriteLine("");
                    writeYamlTemplateColor(textFile, theme.BottomButtonQuitColor, "BottomButtonQuitColor");

                    //設定ボタン
                    textFile.WriteLine("");
                    writeYamlInt(textFile, (int)theme.SettingButtonType, "SettingButtonType");
                    writeYamlTemplateColor(textFile, theme.SettingButtonPictColor, "SettingButtonPictColor");
                    writeYamlTemplateColor(textFile, theme.SettingButtonBaseColor, "SettingButtonBaseColor");

                    //タイトルバルーン
                    textFile.WriteLine("");
                    writeYamlInt(textFile, (int)theme.TitleBalloonType, "TitleBalloonType");
                    writeYamlTemplateColor(textFile, theme.TitleBalloonColor, "TitleBalloonColor");

                    //カメラボタン
                    textFile.WriteLine("");
                    writeYamlInt(textFile, (int)theme.CameraType, "CameraType");
                    writeYamlTemplateColor(textFile, theme.CameraColor, "CameraColor");
                    // BannerTextColor is its own key; it only sits next to the camera settings.
                    writeYamlTemplateColor(textFile, theme.BannerTextColor, "BannerTextColor");

                    //おすすめ
                    textFile.WriteLine("");
                    writeYamlInt(textFile, (int)theme.RecommendSettingType, "RecommendSettingType");
                    writeYamlInt(textFile, (int)theme.RecommendRowNum, "RecommendRowNum");

                    //SE
                    textFile.WriteLine("");
                    writeYamlInt(textFile, (int)theme.sePackageType, "SePackageType");

                    
                    // UseBGM repeats the BGM slot's isChange as True or False, ahead of the BGM
                    // block, which writes it again.
                    SoundTheme.SoundContent content = soundTheme.mData[0];
                    textFile.WriteLine("UseBGM: " + content.isChange);
                    
                    textFile.WriteLine("");
                    // Slots are written in index order 0 to 9, each with the label that
                    // writeSoundContent maps to a report folder. This slot-to-label pairing must
                    // match setupYamlFolder's slot-to-folder pairing.
                    writeSoundContent(textFile, soundTheme.mData[0], "BGM", directoryName, (isReportData));
                    writeSoundContent(textFile, soundTheme.mData[1], "IconSelectSE", directoryName, (isReportData));
                    writeSoundContent(textFile, soundTheme.mData[2], "IconDesideSE", directoryName, (isReportData));
                    writeSoundContent(textFile, soundTheme.mData[3], "OKButtonSE", directoryName, (isReportData));
                    writeSoundContent(textFile, soundTheme.mData[4], "CancelButtonSE", directoryName, (isReportData));
                    writeSoundContent(textFile, soundTheme.mData[5], "ScrollSE", directoryName, (isReportData));
                    writeSoundContent(textFile, soundTheme.mData[6], "AnimationSE1", directoryName, (isReportData));
                    writeSoundContent(textFile, soundTheme.mData[7], "AnimationSE2", directoryName, (isReportData));
                    writeSoundContent(textFile, soundTheme.mData[8], "AnimationSE3", directoryName, (isReportData));
                    writeSoundContent(textFile, soundTheme.mData[9], "WakeupSE", directoryName, (isReportData));

                    // The scroll sound parameters follow, in default string form, with the bool
                    // flags written as True or False.
                    textFile.WriteLine("SoundIsScrollWait: " + soundTheme.mIsScrollWait);
                    textFile.WriteLine("SoundIsScrollVolume: " + soundTheme.mIsScrollVolume);
                    textFile.WriteLine("SoundIsScrollPitch: " + soundTheme.mIsScrollPitch);
                    textFile.WriteLine("SoundScrollWaitFrame: " + soundTheme.mScrollWaitFrame);
                    textFile.WriteLine("SoundScrollVolumeMin: " + soundTheme.mScrollVolumeMin);
                    textFile.WriteLine("SoundScrollVolumeMax: " + soundTheme.mScrollVolumeMax);
                    textFile.WriteLine("SoundScrollPitchMin: " + soundTheme.mScrollPitchMin);
                    textFile.WriteLine("SoundScrollPitchMax: " + soundTheme.mScrollPitchMax);
                    textFile.WriteLine("");
                }
                // Close flushes the buffered text. Until it runs, the file on disk can be
                // incomplete.
                textFile.Close();
            }
        }

        /// <summary>
        /// Produces the binary theme in outputDirectoryPath and does nothing when theme.FilePath is
        /// empty. For a pattern upper background, the pattern images are passed through
        /// NW4CTGARotator into fixed temp files and the theme's pattern paths are pointed at them.
        /// The YAML is then written in editable mode and read back by ThemeBinaryConverter from
        /// theme.FilePath. The original pattern paths are restored afterwards, and the temp files
        /// stay in place for setupYamlFolder.
        /// </summary>
        public void convertYaml2Bin(String outputDirectoryPath)
        {
            if (theme.FilePath != "")
            {
                // パターン画像をリソースフォルダ下の　UpBgPattern1/2 にコピー
                String tempPath = System.IO.Path.GetTempPath();
                String pattern1_efImageName = tempPath + "pattern1.tga";
                String pattern2_efImageName = tempPath + "pattern2.tga";

                // 元画像を保管
                String backupPatternImage1 = theme.UpBgPatternImageName1;
                String backupPatternImage2 = theme.UpBgPatternImageName2;

                // IsNeedSave is read before the pattern paths are swapped and the YAML is
                // rewritten. Its result decides the extra rewrite at the end.
                Boolean is_writen = theme.IsNeedSave();
                NW4CTGARotator.Program rotator = new NW4CTGARotator.Program();

                //パターン画像を精査
                if (theme.UpBgType == eUpBgImageType.Pattern)
                {
                    // The first pattern is always converted for a pattern background, the second
                    // only with the two-pattern option. With that option off,
                    // UpBgPatternImageName2 keeps the user's path in the converter's YAML.
                    rotator.ConvertMain(backupPatternImage1, pattern1_efImageName);
                    

                    theme.UpBgPatternImageName1 = pattern1_efImageName;

                    if(theme.BannerBgUse2PatternImage == eCommonType.Use)
                    {
                        rotator.ConvertMain(backupPatternImage2, pattern2_efImageName);
                        theme.UpBgPatternImageName2 = pattern2_efImageName;
                    }
                }
                // This write must come before the converter call, which reads the file at
                // theme.FilePath.
                writeYaml(false);

                ThemeBinaryConverter.Program binConverter = new ThemeBinaryConverter.Program();
                binConverter.ConvertMainforThemeMaker(theme.FilePath, outputDirectoryPath);
                // パターン画像ファイルのパス覚えておいたのを戻す。
                theme.UpBgPatternImageName1 = backupPatternImage1;
                theme.UpBgPatternImageName2 = backupPatternImage2;

                // When IsNeedSave was false at the start, the YAML is rewritten from the restored
                // theme, so the file on disk names the user's pattern images again. createYamlData
                // already performs that write, and the next line writes the same content once
                // more.
                if (is_writen == false)
                {
                    createYamlData();
                    writeYaml(false);
                }
            }
        }

        /// <summary>
        /// Writes the editable YAML to theme.FilePath, with file references passed through
        /// Util.getRelativeFilePath against its folder.
        /// </summary>
        public void createYamlData()
        {
            writeYaml(false);
        }

        // レポートファイル用のYAMLの作成
        public void createReportYamlData()
        {
            // Points theme.FilePath at resource\report.byml for one report-mode write, then
            // restores it. The resource folder has to exist beforehand, which setupYamlFolder
            // ensures. The content has the same text format as the editable YAML; only the file
            // references differ.
            String backupFilePath = theme.FilePath;
            theme.FilePath = outputFolderPath + "\\" + reportResourceFolderName + "\\" + "report.byml";
            writeYaml(true);
            theme.FilePath = backupFilePath;
        }

        // レポートファイル用のCSVの作成
        public void createReportCsvData(String contentName)
        {
            // Writes shop_data\report.csv as two-column rows: CONTENT_NAME, UPPER_BG, LOWER_BG,
            // the sound rows, Folder Image, Software Icon Image, VERSION and FORMAT_VERSION. Does
            // nothing when outputFolderPath is empty. The shop_data folder has to exist, which
            // setupYamlFolder ensures. contentName is written exactly as given.
            if (outputFolderPath != "")
            {
                String csvPath = outputFolderPath + "\\" + reportShopDataFolderName + "\\" + "report.csv";

                StreamWriter textFile = new System.IO.StreamWriter(csvPath);
                textFile.WriteLine("CONTENT_NAME" + "," + contentName);
                // ----
                String upBgImage = "";
                // Maps the background type to a label. None, Color and Pattern map to their own
                // names. Wallpaper maps by size type, and both flip-book types are reported as
                // FlipBook. A type not listed leaves the label empty, giving "UPPER_BG," with
                // nothing after the comma.
                switch (theme.UpBgType)
                {
                    case eUpBgImageType.None:
                        upBgImage = "None";
                        break;
                    case eUpBgImageType.Color: // 画像ではないが
                        upBgImage = "Color";
                        break;
                    case eUpBgImageType.Pattern:
                        upBgImage = "Pattern";
                        break;
                    case eUpBgImageType.Wallpaper:
                        switch (theme.UpBgImageSizeType)
                        {
                            case eBgImageSizeType.Fix:
                                upBgImage = "Fix";
                                break;
                            case eBgImageSizeType.Panorama:
                                upBgImage = "Panorama";
                                break;
                            case eBgImageSizeType.Parapara:
                                upBgImage = "FlipBook";
                                break;
                            case eBgImageSizeType.RandomParapara:   // パラパラ
                                upBgImage = "FlipBook";
                                break;
                        }
                        break;
                }
                textFile.WriteLine("UPPER_BG" + "," + upBgImage);

                // ----
                String downBgImage = "";
                // Applies the same mapping as the upper row, read from the lower background's type
                // and size type.
                switch (theme.DownBgType)
                {
                    case eDownBgImageType.None:
                        downBgImage = "None";
                        break;
                    case eDownBgImageType.Color:    // 画像ではないが
                        downBgImage = "Color";
                        break;
                    case eDownBgImageType.Pattern:
                        downBgImage = "Pattern";
                        break;
                    case eDownBgImageType.Wallpaper:
                        switch (theme.DownBgImageSizeType)
                        {
                            case eBgImageSizeType.Fix:
                                downBgImage = "Fix";
                                break;
                            case eBgImageSizeType.Panorama:
                                downBgImage = "Panorama";
                                break;
                            case eBgImageSizeType.Parapara:
                                downBgImage = "FlipBook";
                                break;
                            case eBgImageSizeType.RandomParapara:   // パラパラ
                                downBgImage = "FlipBook";
                                break;
                        }
                        break;
                }
                textFile.WriteLine("LOWER_BG" + "," + downBgImage);

                // ----
                String se = "Use";
                String mute = "None";

                String iconSelectSE = "Icon Select SE,";
                // Slot 0 is BGM and is handled on its own.
                SoundTheme.SoundContent iconSelectContent = soundTheme.mData[1];
                String iconDecideSE = "Icon Decide SE,";
                SoundTheme.SoundContent iconDecideContent = soundTheme.mData[2];
                String okButtonSE = "OK Button SE,";
                SoundTheme.SoundContent okButtonContent = soundTheme.mData[3];
                String cancelButtonSE = "Cancel Button SE,";
                SoundTheme.SoundContent cancelButtonContent = soundTheme.mData[4];
                String scrollSE = "Scroll SE,";
                SoundTheme.SoundContent scrollContent = soundTheme.mData[5];
                String flipBookSE = "Flip-Book SE,";
                SoundTheme.SoundContent anim1Content = soundTheme.mData[6];
                SoundTheme.SoundContent anim2Content = soundTheme.mData[7];
                SoundTheme.SoundContent anim3Content = soundTheme.mData[8];
                String wakeSE = "Wake SE,";
                SoundTheme.SoundContent wakeupContent = soundTheme.mData[9];

                // The summary SE row is Use only when at least one of slots 1 to 9 has both a file
                // path and isChange set; BGM is not counted. The per-slot rows below test isChange
                // alone, so a changed slot with an empty path shows Use on its own row while SE
                // can still be None.
                String soundSE = "SE,";
                if (iconSelectContent.filePath != "" && iconSelectContent.isChange == true
                    || iconDecideContent.filePath != "" && iconDecideContent.isChange == true
                    || okButtonContent.filePath != "" && okButtonContent.isChange == true
                    || cancelButtonContent.filePath != "" && cancelButtonContent.isChange == true
                    || scrollContent.filePath != "" && scrollContent.isChange == true
                    || anim1Content.filePath != "" && anim1Content.isChange == true
                    || anim2Content.filePath != "" && anim2Content.isChange == true
                    || anim3Content.filePath != "" && anim3Content.isChange == true
                    || wakeupContent.filePath != "" && wakeupContent.isChange == true)
                {
                    textFile.WriteLine(soundSE + se);
                }
                else
                {
                    textFile.WriteLine(soundSE + mute);
                }

                String bgmSE = "BGM,";
                SoundTheme.SoundContent content = soundTheme.mData[0];
                // The BGM row follows slot 0's isChange alone, with no file path test.
                if (content.isChange == true)
                {
                    textFile.WriteLine(bgmSE + se);
                }
                else
                {
                    textFile.WriteLine(bgmSE + mute);
                }


                if (iconSelectContent.isChange == true)
                {
                    textFile.WriteLine(iconSelectSE + se);
                }
                else
                {
                    textFile.WriteLine(iconSelectSE + mute);
                }

                if (iconDecideContent.isChange == true)
                {
                    textFile.WriteLine(iconDecideSE + se);
                }
                else
                {
                    textFile.WriteLine(iconDecideSE + mute);
                }

                if (okButtonContent.isChange == true)
                {
                    textFile.WriteLine(okButtonSE + se);
                }
                else
                {
                    textFile.WriteLine(okButtonSE + mute);
                }

                if (cancelButtonContent.isChange == true)
                {
                    textFile.WriteLine(cancelButtonSE + se);
                }
                else
                {
                    textFile.WriteLine(cancelButtonSE + mute);
                }

                if (scrollContent.isChange == true)
                {
                    textFile.WriteLine(scrollSE + se);
                }
                else
                {
                    textFile.WriteLine(scrollSE + mute);
                }

                // The three animation slots share one Flip-Book SE row, which is Use if any of
                // them is changed. Example: only slot 7 changed gives "Flip-Book SE,Use".
                if (anim1Content.isChange == true || anim2Content.isChange == true || anim3Content.isChange == true)
                {
                    textFile.WriteLine(flipBookSE + se);
                }
                else
                {
                    textFile.WriteLine(flipBookSE + mute);
                }

                if (wakeupContent.isChange == true)
                {
                    textFile.WriteLine(wakeSE + se);
                }
                else
                {
                    textFile.WriteLine(wakeSE + mute);
                }

                // ----
                String folderImage = "Folder Image,";
                // The image rows report Use only when the corresponding type is Image, the same
                // condition under which setupYamlFolder copies those images.
                if (theme.FolderType == eFolderType.Image)
                {
                    textFile.WriteLine(folderImage + se);
                }
                else
                {
                    textFile.WriteLine(folderImage + mute);
                }

                // ----
                String softwareIconImage = "Software Icon Image,";
                if (theme.IconBaseType == eIconBaseType.Image)
                {
                    textFile.WriteLine(softwareIconImage + se);
                }
                else
                {
                    textFile.WriteLine(softwareIconImage + mute);
                }

                // VERSION and FORMAT_VERSION come from App constants, not from the theme.Version
                // and theme.FormatVersion values written to the YAML.
                textFile.WriteLine("VERSION" + "," + App.VERSION);
                textFile.WriteLine("FORMAT_VERSION" + "," + App.READABLE_FORMAT_VERSION_MAX);

                // Close flushes the CSV to disk.
                textFile.Close();
            }
        }
    }
}
