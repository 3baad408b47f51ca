/*
 * Turns a theme description read through YamlData into the settings that three exporters write as
 * binary body, icon and info data, and can print those settings as text. The constructor that
 * takes a YamlData runs init and then readYaml. readYaml reads each key, forces the background
 * move types into the cases the later steps handle, turns image names into full paths through
 * Converter.GetFullPath, and builds every multi-color group through readColorSet. exportBinary
 * then passes this whole object to each exporter, so readYaml must have run before it. readYaml
 * does not set the offset and size fields, which keep their starting values unless other code
 * assigns them.
 */
using System;

namespace ThemeBinaryConverter
{
    /// <summary>
    /// Holds one theme's settings as public fields that readYaml fills in and that the exporters
    /// and dump read back.
    /// </summary>
    class ThemeData
    {
        /// <summary>
        /// Taken as is from the FormatVersion key, with no range check.
        /// </summary>
        public uint version;

        /// <summary>
        /// None unless the recommend setting is turned on, in which case readYaml casts the row
        /// count straight to this enum.
        /// </summary>
        public RecommendRowType recommendRowType = 0;

        public bool useBGM = false;
        public BgType upBgType = 0;
        public BgMoveType upBgMoveType = 0;
        public bool upBgColorEnable = false;
        /// <summary>
        /// Zero here, and readYaml leaves it at zero; this class only prints it.
        /// </summary>
        public uint upBgColorOffset = 0;
        /// <summary>
        /// Two slots, like upBgImageFilePath; init creates the array so dump can index it even
        /// before readYaml runs.
        /// </summary>
        public uint[] upBgImageOffset;
        public UpBgColor upBgColor;
        /// <summary>
        /// Slot 0 holds the main image path and slot 1 the second pattern image; readYaml puts an
        /// empty string in slot 1 when there is no second image.
        /// </summary>
        public string[] upBgImageFilePath;
        public BgType downBgType = 0;
        public BgMoveType downBgMoveType = 0;
        public uint downBgImageOffset;
        public string downBgImageFilePath;
        public CommonType cursorType = 0;
        public uint cursorOffset;
        public ThemeColors cursorColor;
        public FolderType folderType = 0;
        public CommonType folderColorType = 0;
        public CommonType folderImageType = 0;
        public uint folderColorOffset = 0;
        public uint folderImageOffset_Close = 0;
        public uint folderImageOffset_Open = 0;
        public ThemeColors folderColor;
        public ThemeColors folderImageColor;
        public string folderImageFilePath_Close;
        public string folderImageFilePath_Open;
        public IconBaseType iconBaseType = 0;
        public CommonType iconBaseColorType = 0;
        public CommonType iconBaseImageType = 0;
        public uint iconBaseColorOffset = 0;
        public uint iconBaseOffset_Big = 0;
        public uint iconBaseOffset_Small = 0;
        public ThemeColors iconBaseColor;
        public ThemeColors iconBaseImageColor;
        public string iconBaseImageFilePath_Big;
        public string iconBaseImageFilePath_Small;
        public CommonType lrButtonBaseType = 0;
        public uint lrButtonBaseOffset = 0;
        public ThemeColors lrButtonBaseColor;
        public CommonType lrButtonArrowType = 0;
        public uint lrButtonArrowOffset = 0;
        public ThemeColors lrButtonArrowColor;
        public CommonType bottomButtonType = 0;
        public uint bottomButtonNormalOffset = 0;
        public uint bottomButtonQuitOffset = 0;
        public ThemeColors bottomButtonNormalColor;
        public ThemeColors bottomButtonQuitColor;
        public TitleBalloonType titleBalloonType = 0;
        public uint titleBalloonOffset = 0;
        public ThemeColors titleBalloonColor;
        public CommonType plateBgType = 0;
        public uint plateBgOffset = 0;
        public ThemeColors plateBgColor;
        public CommonType iconPlateType = 0;
        public uint iconPlateOffset = 0;
        public ThemeColors iconPlateColor;
        public CommonType folderPlateType = 0;
        public uint folderPlateOffset = 0;
        public ThemeColors folderPlateColor;
        public CommonType folderBackBtnType = 0;
        public uint folderBackBtnOffset = 0;
        public ThemeColors folderBackBtnColor;
        public CommonType settingButtonType = 0;
        public uint settingButtonOffset = 0;
        public ThemeColors settingButtonPictColor;
        public ThemeColors settingButtonBaseColor;
        public CommonType cameraGuideType = 0;
        public uint cameraGuideOffset = 0;
        public ThemeColors cameraGuideColor;
        public CommonType bannerTextType = 0;
        public uint bannerTextOffset = 0;
        public ThemeColors bannerTextColor;
        public CommonType seType = 0;
        public uint seSize = 0;
        public uint seOffset = 0;
        /// <summary>
        /// readYaml always sets a fixed file name in the temp folder here and never a path taken
        /// from the YAML.
        /// </summary>
        public string seFilePath;
        public uint upPreviewImageSize = 0;
        public uint upPreviewImageOffset = 0;
        public string upPreviewImageFilePath;
        public uint downPreviewImageSize = 0;
        public uint downPreviewImageOffset = 0;
        public string downPreviewImageFilePath;
        public string iconFilePath;

        YamlData yaml;

        /// <summary>
        /// Set by exportBinary before any exporter runs.
        /// </summary>
        public string outputDirectoryPath;

        /// <summary>
        /// Only allocates storage. Most color groups stay null until readYaml runs, so dump and
        /// exportBinary need a later readYaml call.
        /// </summary>
        public ThemeData()
        {
            init();
        }

        /// <summary>
        /// The same as the empty constructor followed by readYaml, so a YAML read error is raised
        /// from the constructor.
        /// </summary>
        public ThemeData(YamlData yaml)
        {
            init();
            readYaml(yaml);
        }

        /// <summary>
        /// Creates only the objects that readYaml writes into element by element (the two path and
        /// offset arrays and upBgColor); readYaml replaces cursorColor with a new object.
        /// </summary>
        void init()
        {
            upBgImageOffset = new uint[2];
            upBgImageFilePath = new string[2];
            upBgColor = new UpBgColor();
            cursorColor = new ThemeColors();
        }

        public void readYaml(YamlData yaml)
        {
            this.yaml = yaml;

            this.version = yaml.getUint("FormatVersion");

            // When RecommendSettingType is 0, RecommendRowNum is never read; any other value makes
            // the row count, cast straight to RecommendRowType, the result.
            byte RecommendSettingType = yaml.getByte("RecommendSettingType");
            if (RecommendSettingType == 0)
                this.recommendRowType = RecommendRowType.None;
            else
                this.recommendRowType = (RecommendRowType)yaml.getByte("RecommendRowNum");

            this.useBGM = yaml.getBool("UseBGM");
            this.upBgType = (BgType)yaml.getUint("UpBgType");
            this.upBgMoveType = (BgMoveType)yaml.getUint("UpBgMoveType");
            // Only wallpaper backgrounds use a move type, so any other kind is reset to Normal;
            // the wallpaper branch below then sees only what the YAML asked for.
            if (!(this.upBgType == BgType.Wallpaper))
                this.upBgMoveType = (BgMoveType)BgMoveType.Normal;
            
            if (this.upBgType == BgType.Color)
            {
                // The Color and Pattern branches both turn 0-255 channels into 0-100; the cast
                // truncates, so 255 gives 100 and 128 gives 50 (from 50.196).
                TColor mainColor;
                mainColor = yaml.getColorSet("UpBgPatternColor_Main");
                this.upBgColor.values[0] = (byte)(mainColor.r * (100.0 / 255.0));
                this.upBgColor.values[1] = (byte)(mainColor.g * (100.0 / 255.0));
                this.upBgColor.values[2] = (byte)(mainColor.b * (100.0 / 255.0));
                // The two alpha values are stored as read, with no scaling.
                this.upBgColor.values[3] = yaml.getByte("UpBgGradAlphaVal");
                this.upBgColor.values[4] = yaml.getByte("UpBgAlphaVal");
                // Slots 5 and 6 are not written here, so a color background keeps whatever
                // upBgColor held before.
                this.upBgColorEnable = true;
            }
            else if (this.upBgType == BgType.Pattern)
            {
                TColor mainColor;
                mainColor = yaml.getColorSet("UpBgPatternColor_Main");
                this.upBgColor.values[0] = (byte)(mainColor.r * (100.0 / 255.0));
                this.upBgColor.values[1] = (byte)(mainColor.g * (100.0 / 255.0));
                this.upBgColor.values[2] = (byte)(mainColor.b * (100.0 / 255.0));
                this.upBgColor.values[3] = yaml.getByte("UpBgGradAlphaVal");
                this.upBgColor.values[4] = yaml.getByte("UpBgAlphaVal");
                this.upBgColor.values[5] = yaml.getByte("UpBgAlpha2Val");
                // Pattern mode always stores 100 in slot 6.
                this.upBgColor.values[6] = 100;
                this.upBgColorEnable = true;

                string str1 = yaml.getStr("UpBgPatternImageName1");
                // The check runs on the raw name before path resolution, so an empty first pattern
                // image stops the whole read with an exception.
                if (str1 == "")
                    throw new Exception("UpBgPatternImageName1 is Invalid.");

                this.upBgImageFilePath[0] = Converter.GetFullPath(yaml.getStr("UpBgPatternImageName1"));
                // When the second image is off, its alpha (slot 5) is zeroed as well, so nothing
                // is kept for a layer that does not exist.
                if (yaml.getUint("UpBgPatternImage2Enable") == 0)
                {
                    this.upBgImageFilePath[1] = "";
                    this.upBgColor.values[5] = 0;
                }
                else
                {
                    this.upBgImageFilePath[1] = Converter.GetFullPath(yaml.getStr("UpBgPatternImageName2"));
                }
            }
            else if (this.upBgType == BgType.Wallpaper)
            {
                // Each move type reads its own key, and Parapara reads the Panorama key. A move
                // type outside these four leaves slot 0 as it was, which is null after init.
                if (this.upBgMoveType == BgMoveType.Normal)
                    this.upBgImageFilePath[0] = Converter.GetFullPath(yaml.getStr("UpBgSlideNormalImageName"));
                else if (this.upBgMoveType == BgMoveType.Fix)
                    this.upBgImageFilePath[0] = Converter.GetFullPath(yaml.getStr("UpBgSlideFixImageName"));
                else if (this.upBgMoveType == BgMoveType.Parapara)
                    this.upBgImageFilePath[0] = Converter.GetFullPath(yaml.getStr("UpBgSlidePanoramaImageName"));
                else if (this.upBgMoveType == BgMoveType.Float)
                    this.upBgImageFilePath[0] = Converter.GetFullPath(yaml.getStr("UpBgSlideFloatImageName"));
                this.upBgImageFilePath[1] = "";
            }

            // The lower screen follows the same move-type reset as the upper screen, but it has no
            // color or pattern image handling.
            this.downBgType = (BgType)yaml.getUint("DownBgType");
            this.downBgMoveType = (BgMoveType)yaml.getUint("DownBgMoveType");
            if (!(this.downBgType == BgType.Wallpaper))
                this.downBgMoveType = BgMoveType.Normal;

            // A Parapara animation of Type2 turns into its own move type. This must happen before
            // the image choice below, which treats both Parapara kinds the same way.
            if (this.downBgType == BgType.Wallpaper && this.downBgMoveType == BgMoveType.Parapara)
            {
                BgParaparaAnimType paraparaAnimType = (BgParaparaAnimType)yaml.getUint("DownBgSlideParaparaAnimType");
                if (paraparaAnimType == BgParaparaAnimType.Type2)
                    this.downBgMoveType = BgMoveType.ParaparaType2;
            }

            if (this.downBgType == BgType.Wallpaper)
            {
                // Unlike the upper screen, Float here shares the Normal image key.
                if (this.downBgMoveType == BgMoveType.Normal || this.downBgMoveType == BgMoveType.Float)
                    this.downBgImageFilePath = Converter.GetFullPath(yaml.getStr("DownBgSlideNormalImageName"));
                else if (this.downBgMoveType == BgMoveType.Fix)
                    this.downBgImageFilePath = Converter.GetFullPath(yaml.getStr("DownBgSlideFixImageName"));
                else if (this.downBgMoveType == BgMoveType.Parapara || this.downBgMoveType == BgMoveType.ParaparaType2)
                    this.downBgImageFilePath = Converter.GetFullPath(yaml.getStr("DownBgSlideParaparaImageName"));
            }
            else if (this.downBgType == BgType.Color)
            {
                // The two plate switches are read only for a color lower background; other kinds
                // keep both types at 0.
                this.iconPlateType = (CommonType)yaml.getUint("DownBgColorPlateEnable");
                this.plateBgType = (CommonType)yaml.getUint("DownBgColorBgEnable");
            }
            // These two color groups are read whatever the background type, so the YAML must hold
            // their keys even when the plates are off.
            this.iconPlateColor = readColorSet(yaml, "DownBgColorPlate");
            this.plateBgColor = readColorSet(yaml, "DownBgColorBg");



            this.cursorType = (CommonType)yaml.getUint("CursorType");
            // Replaces the object that init created.
            this.cursorColor = readColorSet(yaml, "CursorColor");


            this.folderType = (FolderType)yaml.getUint("FolderType");
            this.folderColor = readColorSet(yaml, "FolderColor");
            // Both folder image paths are resolved whatever folderType says, so the exporters can
            // choose between color and image later.
            this.folderImageFilePath_Close = Converter.GetFullPath(yaml.getStr("FolderCloseImage"));
            this.folderImageFilePath_Open = Converter.GetFullPath(yaml.getStr("FolderOpenImage"));
            this.folderImageColor = readColorSet(yaml, "FolderImageColor");


            this.iconBaseType = (IconBaseType)yaml.getUint("IconBaseType");
            this.iconBaseImageFilePath_Big = Converter.GetFullPath(yaml.getStr("IconBaseImage_Big"));
            this.iconBaseImageFilePath_Small = Converter.GetFullPath(yaml.getStr("IconBaseImage_Small"));
            this.iconBaseColor = readColorSet(yaml, "IconBaseColor");
            // The IconBaseInFolderColor group is stored in iconBaseImageColor, and dump prints it
            // under the YAML name.
            this.iconBaseImageColor = readColorSet(yaml, "IconBaseInFolderColor");

            this.lrButtonBaseType = (CommonType)yaml.getUint("LRButtonBaseType");
            this.lrButtonBaseColor = readColorSet(yaml, "LRButtonBaseColor");

            this.lrButtonArrowType = (CommonType)yaml.getUint("LRButtonArrowType");
            this.lrButtonArrowColor = readColorSet(yaml, "LRButtonArrowColor");

            this.bottomButtonType = (CommonType)yaml.getUint("BottomButtonType");
            this.bottomButtonNormalColor = readColorSet(yaml, "BottomButtonNormalColor");
            this.bottomButtonQuitColor = readColorSet(yaml, "BottomButtonQuitColor");

            this.titleBalloonType = (TitleBalloonType)yaml.getUint("TitleBalloonType");
            this.titleBalloonColor = readColorSet(yaml, "TitleBalloonColor");

            this.folderPlateType = (CommonType)yaml.getUint("FolderPlateType");
            this.folderPlateColor = readColorSet(yaml, "FolderPlateNormalColor");

            this.folderBackBtnType = (CommonType)yaml.getUint("FolderBackBtnType");
            this.folderBackBtnColor = readColorSet(yaml, "FolderBackBtnColor");

            this.settingButtonType = (CommonType)yaml.getUint("SettingButtonType");
            this.settingButtonBaseColor = readColorSet(yaml, "SettingButtonBaseColor");
            this.settingButtonPictColor = readColorSet(yaml, "SettingButtonPictColor");

            this.cameraGuideType = (CommonType)yaml.getUint("CameraType");
            this.cameraGuideColor = readColorSet(yaml, "CameraColor");

            // The banner text has no type key of its own and copies the camera guide type; only
            // its colors come from BannerTextColor.
            this.bannerTextType = this.cameraGuideType;
            this.bannerTextColor = readColorSet(yaml, "BannerTextColor");

            this.seType = (CommonType)yaml.getUint("SePackageType");
            // Path.GetTempPath depends on the user's environment, so this path changes from
            // machine to machine.
            this.seFilePath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "SoundTheme.knysnd");

            // These two paths decide later, in exportBinary, whether info data is written at all.
            this.upPreviewImageFilePath = Converter.GetFullPath(yaml.getStr("PreviewImageU"));
            this.downPreviewImageFilePath = Converter.GetFullPath(yaml.getStr("PreviewImageD"));

            // Used for the icon data, which exportBinary always exports.
            this.iconFilePath = Converter.GetFullPath(yaml.getStr("IconImageName"));
        }

        void readBinary(byte[] buffer)
        {

        }


        /// <summary>
        /// Reads nine keys built by adding a fixed suffix to prefix; for example "CursorColor"
        /// reads CursorColor_Dark, CursorColor_Main, and so on up to
        /// CursorColor_TextShadowPosition.
        /// </summary>
        ThemeColors readColorSet(YamlData yaml, string prefix)
        {
            var item = new ThemeColors();
            item.dark = yaml.getColorSet(prefix + "_Dark");
            item.main = yaml.getColorSet(prefix + "_Main");
            item.light = yaml.getColorSet(prefix + "_Light");
            item.shadow = yaml.getColorSet(prefix + "_Shadow");
            // Must come after the shadow color set is read, because it overwrites that set's alpha
            // with the separate _ShadowA byte.
            item.shadow.a = yaml.getByte(prefix + "_ShadowA");
            item.grow = yaml.getColorSet(prefix + "_Grow");
            item.textShadow = yaml.getColorSet(prefix + "_TextShadow");
            item.textMain = yaml.getColorSet(prefix + "_TextMain");
            item.textSelect = yaml.getColorSet(prefix + "_TextSelect");
            item.textShadowPos = yaml.getFloat(prefix + "_TextShadowPosition");
            return item;
        }


        /// <summary>
        /// Saves the output folder first, since the exporters receive this object and may read it.
        /// The exporters return the bytes they wrote; infoSize stays 0 unless both preview images
        /// are TGA files (the jpg previews the theme maker captures are not put into info.dat).
        /// </summary>
        public void exportBinary(byte[] bodyBuffer, out int bodySize, byte[] infoBuffer, out int infoSize, byte[] iconBuffer, out int iconSize, string _outputDirectoryPath)
        {
            this.outputDirectoryPath = _outputDirectoryPath;

            //Body
            bodySize = 0;
            // All three out values are set to zero first, because the C# compiler requires every
            // out parameter to be assigned and the info branch may be skipped.
            infoSize = 0;
            iconSize = 0;

            {
                ThemeBodyExporter bodyExporter = new ThemeBodyExporter();
                // The body goes first and the icon second; each exporter gets the caller's buffer
                // and returns how many bytes it used.
                bodySize = bodyExporter.export(this, bodyBuffer);
            }

            {
                ThemeIconExporter iconExporter = new ThemeIconExporter();
                iconSize = iconExporter.export(this, iconBuffer);
            }

            // Both previews must exist and be TGA; for example a TGA upper image with a JPG lower
            // image skips info export entirely.
            if (isTgaFile(upPreviewImageFilePath) && isTgaFile(downPreviewImageFilePath))
            {
                ThemeInfoExporter infoExporter = new ThemeInfoExporter();
                infoSize = infoExporter.export(this, infoBuffer);
            }
        }

        static bool isTgaFile(string path)
        {
            // File.Exists returns false for null or missing paths, so the extension is checked
            // only on real files; the comparison ignores case, so ".TGA" passes.
            return System.IO.File.Exists(path) && System.IO.Path.GetExtension(path).ToLowerInvariant() == ".tga";
        }

        /// <summary>
        /// Builds a readable text report of the settings, each as a label and value line, with a
        /// blank line between groups; the color groups print through their own dump with a
        /// two-space indent.
        /// </summary>
        public string dump()
        {
            string str = "";

            str += "### Dump theme settings ###\n";
            str += "version: " + this.version + "\n";
            // Prints this header with no values under it.
            str += "availableScale:\n";
            str += "\n";
            str += "RecommendRowType: " + this.recommendRowType + "\n";
            str += "\n";
            str += "UpBgType: " + this.upBgType + "\n";
            str += "UpBgMoveType: " + this.upBgMoveType + "\n";
            // Shows the offset fields as they stand; within this class they are never changed from
            // their starting value.
            str += "upBgImageOffset[0]: " + this.upBgImageOffset[0] + "\n";
            str += "upBgImageOffset[1]: " + this.upBgImageOffset[1] + "\n";
            str += "upBgImageFilePath[0]: " + this.upBgImageFilePath[0] + "\n";
            str += "upBgImageFilePath[1]: " + this.upBgImageFilePath[1] + "\n";
            str += "\n";
            str += "upBgColorEnable: " + this.upBgColorEnable + "\n";
            str += "upBgColorOffset: " + this.upBgColorOffset + "\n";
            str += "upBgColor: \n";
            // upBgColor always exists after init, so this line works even for non-color
            // backgrounds, which show unset slots.
            str += this.upBgColor.dump("  ");
            str += "\n";
            str += "downBgType: " + this.downBgType + "\n";
            str += "downBgMoveType: " + this.downBgMoveType + "\n";
            str += "downBgImageOffset: " + this.downBgImageOffset + "\n";
            str += "downBgImageFilePath: " + this.downBgImageFilePath + "\n";
            str += "\n";

            
            // The lower-screen plate groups come before the cursor here, not in the order the
            // fields are declared.
            str += "iconPlateType: " + this.iconPlateType + "\n";
            str += "iconPlateOffset: " + this.iconPlateOffset + "\n";
            str += "iconPlateColor: \n";
            // Throws if readYaml has not run, because this color group is assigned only there.
            str += this.iconPlateColor.dump("  ");
            str += "\n";

            str += "plateBgType: " + this.plateBgType + "\n";
            str += "plateBgOffset: " + this.plateBgOffset + "\n";
            str += "plateBgColor: \n";
            str += this.plateBgColor.dump("  ");
            str += "\n";

            str += "cursorType: " + this.cursorType + "\n";
            str += "cursorOffset: " + this.cursorOffset + "\n";
            str += "cursorColor: \n";
            str += this.cursorColor.dump("  ");
            str += "\n";

            str += "folderType: " + this.folderType + "\n";
            // Some labels differ from the field names (folderOffset_Color is folderColorOffset),
            // so searching the output by field name can miss these lines.
            str += "folderOffset_Color: " + this.folderColorOffset + "\n";
            str += "folderOffset_CloseImage: " + this.folderImageOffset_Close + "\n";
            str += "folderOffset_OpenImage: " + this.folderImageOffset_Open + "\n";
            str += "folderImageFilePath_Close: " + this.folderImageFilePath_Close + "\n";
            str += "folderImageFilePath_Open: " + this.folderImageFilePath_Open + "\n";
            str += "folderColor: \n";
            str += this.folderColor.dump("  ");
            str += "folderImageColor: \n";
            str += this.folderImageColor.dump("  ");
            str += "\n";

            str += "iconBaseType: " + this.iconBaseType + "\n";
            str += "iconBaseOffset_Big: " + this.iconBaseOffset_Big + "\n";
            str += "iconBaseOffset_Small: " + this.iconBaseOffset_Small + "\n";
            str += "iconBaseImageFilePath_Big: " + this.iconBaseImageFilePath_Big + "\n";
            str += "iconBaseImageFilePath_Small: " + this.iconBaseImageFilePath_Small + "\n";
            str += "iconBaseColor: \n";
            str += this.iconBaseColor.dump("  ");
            str += "iconBaseInFolderColor: \n";
            str += this.iconBaseImageColor.dump("  ");
            str += "\n";

            // In the base group the offset line comes before the type line, the reverse of the
            // other groups.
            str += "lrButtonBaseOffset: " + this.lrButtonBaseOffset + "\n";
            str += "lrButtonBaseType: " + this.lrButtonBaseType + "\n";
            str += "lrButtonBaseColor: \n";
            str += this.lrButtonBaseColor.dump("  ");
            str += "\n";
            
            str += "lrButtonArrowType: " + this.lrButtonArrowType + "\n";
            str += "lrButtonArrowOffset: " + this.lrButtonArrowOffset + "\n";
            str += "lrButtonArrowColor: \n";
            str += this.lrButtonArrowColor.dump("  ");
            str += "\n";

            str += "bottomButtonType: " + this.bottomButtonType + "\n";
            str += "bottomButtonNormalOffset: " + this.bottomButtonNormalOffset + "\n";
            str += "bottomButtonQuitOffset: " + this.bottomButtonQuitOffset + "\n";
            str += "bottomButtonNormalColor: \n";
            str += this.bottomButtonNormalColor.dump("  ");
            str += "bottomButtonQuitColor: \n";
            str += this.bottomButtonQuitColor.dump("  ");
            str += "\n";

            str += "titleBalloonType: " + this.titleBalloonType + "\n";
            str += "titleBalloonOffset: " + this.titleBalloonOffset + "\n";
            str += "titleBalloonColor: \n";
            str += this.titleBalloonColor.dump("  ");
            str += "\n";

            str += "folderPlateType: " + this.folderPlateType + "\n";
            str += "folderPlateOffset: " + this.folderPlateOffset + "\n";
            str += "folderPlateColor: \n";
            str += this.folderPlateColor.dump("  ");
            str += "\n";

            str += "folderBackBtnType: " + this.folderBackBtnType + "\n";
            str += "folderBackBtnOffset: " + this.folderBackBtnOffset + "\n";
            str += "folderBackBtnColor: \n";
            str += this.folderBackBtnColor.dump("  ");
            str += "\n";

            str += "settingButtonType: " + this.settingButtonType + "\n";
            str += "settingButtonOffset: " + this.settingButtonOffset + "\n";
            str += "settingButtonBaseColor: \n";
            str += this.settingButtonBaseColor.dump("  ");
            str += "settingButtonPictColor: \n";
            str += this.settingButtonPictColor.dump("  ");
            str += "\n";

            str += "cameraGuideType: " + this.cameraGuideType + "\n";
            str += "cameraGuideOffset: " + this.cameraGuideOffset + "\n";
            str += "cameraGuideColor: \n";
            str += this.cameraGuideColor.dump("  ");
            str += "\n";

            // Always the same value as cameraGuideType, since readYaml copies it.
            str += "bannerTextType: " + this.bannerTextType + "\n";
            str += "bannerTextOffset: " + this.bannerTextOffset + "\n";
            str += "bannerTextColor: \n";
            str += this.bannerTextColor.dump("  ");
            str += "\n";

            str += "seType: " + this.seType + "\n";
            str += "seSize: " + this.seSize + "\n";
            str += "seOffset: " + this.seOffset + "\n";
            // Shows the fixed temp-folder path set by readYaml.
            str += "seFilePath: " + this.seFilePath + "\n";
            str += "\n";


            // Both preview lines use a label ending in U, even the lower one, so the labels alone
            // do not tell the two previews apart.
            str += "upPreviewImageU: " + this.upPreviewImageFilePath + "\n";
            str += "downPreviewImageU: " + this.downPreviewImageFilePath + "\n";

            str += "\n";

            // Returns the report as one string with '\n' line endings, whatever the platform's
            // newline is.
            return str;
        }
    }

    
}
