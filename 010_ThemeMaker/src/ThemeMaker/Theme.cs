using System;

namespace ThemeMaker
{
    /// <summary>
    /// The theme being edited. Every setter that changes a value marks its part (information, upper
    /// screen, lower screen) unsaved; a change of the upper or lower screen also marks that layout
    /// for rebuilding (IsUpChanged / IsDownChanged). The sounds live in SoundTheme, and the editor
    /// marks IsSoundSaved itself.
    /// </summary>
    public class Theme
    {
        /// <summary>
        /// The parts of the menu whose colours LayoutManager sets.
        /// </summary>
        public enum eUIType
        {
            DownBG, BannerBGColor, BannerBGImage, IconPlate, Camera, BannerText, LRBase, LRArrow, Bottom, BottomQuit,
            IconBase, IconBaseInFolder, Cursor, PetitSet, ScaleButton, SettingButtonPict, SettingButtonBase, Folder,
            FolderPlate, FolderBackBtn, FolderBanner, TitleBalloon,
        }

        /// <summary>
        /// The image paths a theme file holds.
        /// </summary>
        public enum eFilePathType
        {
            IconImage, PreviewU, PreviewD, UpBgFixSize, UpBgPanoramaSize, UpBgPattern1, UpBgPattern2, DownBgFixSize,
            DownBgPanoramaSize, DownBgParaparaSize, DownBgRandomParapara, FolderClose, FolderOpen, IconBaseNormal, IconBaseSmall,
        }

        [Flags]
        enum ePart { None = 0, Info = 1, Up = 2, Down = 4, Sound = 8 }

        public bool IsInfoSaved = true;
        public bool IsUpSaved = true;
        public bool IsDownSaved = true;
        public bool IsSoundSaved = true;
        public bool IsUpChanged = false;
        public bool IsDownChanged = false;
        /// <summary>
        /// True until the layouts of this theme have been made once.
        /// </summary>
        public bool IsFirstConvert = true;

        public string FilePath = "";
        public uint Version;
        public uint FormatVersion;
        /// <summary>
        /// One flag for each icon row setting (Row1-Row6), stored as AvailableScale1-6.
        /// </summary>
        public bool[] availableScale = new bool[(int)eRecommendRowType.Row6];

        public DateTime UpBgFixSizeImageNameDateTime, UpBgPanoramaSizeImageNameDateTime, UpBgPatternImageName1DateTime, UpBgPatternImageName2DateTime;
        public DateTime DownBgFixSizeImageNameDateTime, DownBgPanoramaSizeImageNameDateTime, DownBgParaparaSizeImageNameDateTime;
        public DateTime FolderCloseImageNameDateTime, FolderOpenImageNameDateTime, IconBaseNormalImageNameDateTime, IconBaseSmallImageNameDateTime;

        string companyName, codeName, reportDate, iconImageName, previewImageUName, previewImageDName, previewImageUOrigName, previewImageDOrigName;
        public string CompanyName { get { return companyName; } set { Set(ref companyName, value, ePart.Info); } }
        public string CodeName { get { return codeName; } set { Set(ref codeName, value, ePart.Info); } }
        public string ReportDate { get { return reportDate; } set { Set(ref reportDate, value, ePart.Info); } }
        public string IconImageName { get { return iconImageName; } set { Set(ref iconImageName, value, ePart.Info); } }
        public string PreviewImageUName { get { return previewImageUName; } set { Set(ref previewImageUName, value, ePart.Info); } }
        public string PreviewImageDName { get { return previewImageDName; } set { Set(ref previewImageDName, value, ePart.Info); } }
        public string PreviewImageUOrigName { get { return previewImageUOrigName; } set { Set(ref previewImageUOrigName, value, ePart.Info); } }
        public string PreviewImageDOrigName { get { return previewImageDOrigName; } set { Set(ref previewImageDOrigName, value, ePart.Info); } }

        eCommonType recommendSettingType;
        eRecommendRowType recommendRowNum;
        public eCommonType RecommendSettingType { get { return recommendSettingType; } set { Set(ref recommendSettingType, value, ePart.Info); } }
        public eRecommendRowType RecommendRowNum { get { return recommendRowNum; } set { Set(ref recommendRowNum, value, ePart.Info); } }
        public eCommonType sePackageType { get { return sePackageType_; } set { Set(ref sePackageType_, value, ePart.Sound); } }
        eCommonType sePackageType_;

        // 上画面
        eUpBgImageType upBgType;
        eBgImageSizeType upBgImageSizeType;
        eBgMoveType upBgMoveType, upBgSlidePanoramaMoveType;
        eCommonType upBgPatternUseImage, bannerBgUse2PatternImage, cameraType;
        eBannerAlphaType bannerBgAlphaType, bannerBgGradAlphaType, bannerBgAlpha2Type;
        int bannerBgAlphaVal, bannerBgGradAlphaVal, bannerBgAlpha2Val;
        string upBgFixSizeImageName, upBgPanoramaSizeImageName, upBgPatternImageName1, upBgPatternImageName2;
        TemplateColor upBgPatternColor, cameraColor, bannerTextColor;
        public eUpBgImageType UpBgType { get { return upBgType; } set { Set(ref upBgType, value, ePart.Up); } }
        public eBgImageSizeType UpBgImageSizeType { get { return upBgImageSizeType; } set { Set(ref upBgImageSizeType, value, ePart.Up); } }
        public eBgMoveType UpBgMoveType { get { return upBgMoveType; } set { Set(ref upBgMoveType, value, ePart.Up); } }
        public eBgMoveType UpBgSlidePanoramaMoveType { get { return upBgSlidePanoramaMoveType; } set { Set(ref upBgSlidePanoramaMoveType, value, ePart.Up); } }
        public eCommonType UpBgPatternUseImage { get { return upBgPatternUseImage; } set { Set(ref upBgPatternUseImage, value, ePart.Up); } }
        public eCommonType BannerBgUse2PatternImage { get { return bannerBgUse2PatternImage; } set { Set(ref bannerBgUse2PatternImage, value, ePart.Up); } }
        public eCommonType CameraType { get { return cameraType; } set { Set(ref cameraType, value, ePart.Up); } }
        public eBannerAlphaType BannerBgAlphaType { get { return bannerBgAlphaType; } set { Set(ref bannerBgAlphaType, value, ePart.Up); } }
        public eBannerAlphaType BannerBgGradAlphaType { get { return bannerBgGradAlphaType; } set { Set(ref bannerBgGradAlphaType, value, ePart.Up); } }
        public eBannerAlphaType BannerBgAlpha2Type { get { return bannerBgAlpha2Type; } set { Set(ref bannerBgAlpha2Type, value, ePart.Up); } }
        public int BannerBgAlphaVal { get { return bannerBgAlphaVal; } set { Set(ref bannerBgAlphaVal, value, ePart.Up); } }
        public int BannerBgGradAlphaVal { get { return bannerBgGradAlphaVal; } set { Set(ref bannerBgGradAlphaVal, value, ePart.Up); } }
        public int BannerBgAlpha2Val { get { return bannerBgAlpha2Val; } set { Set(ref bannerBgAlpha2Val, value, ePart.Up); } }
        public string UpBgFixSizeImageName { get { return upBgFixSizeImageName; } set { Set(ref upBgFixSizeImageName, value, ePart.Up); } }
        public string UpBgPanoramaSizeImageName { get { return upBgPanoramaSizeImageName; } set { Set(ref upBgPanoramaSizeImageName, value, ePart.Up); } }
        public string UpBgPatternImageName1 { get { return upBgPatternImageName1; } set { Set(ref upBgPatternImageName1, value, ePart.Up); } }
        public string UpBgPatternImageName2 { get { return upBgPatternImageName2; } set { Set(ref upBgPatternImageName2, value, ePart.Up); } }
        public TemplateColor UpBgPatternColor { get { return upBgPatternColor; } set { Set(ref upBgPatternColor, value, ePart.Up); } }
        public TemplateColor CameraColor { get { return cameraColor; } set { Set(ref cameraColor, value, ePart.Up); } }
        public TemplateColor BannerTextColor { get { return bannerTextColor; } set { Set(ref bannerTextColor, value, ePart.Up); } }

        // 上下画面
        eFolderType folderType;
        eIconBaseType iconBaseType;
        public eFolderType FolderType { get { return folderType; } set { Set(ref folderType, value, ePart.Up | ePart.Down); } }
        public eIconBaseType IconBaseType { get { return iconBaseType; } set { Set(ref iconBaseType, value, ePart.Up | ePart.Down); } }

        // 下画面
        eDownBgImageType downBgType;
        eBgImageSizeType downBgImageSizeType;
        eBgMoveType downBgMoveType, downBgSlidePanoramaMoveType;
        eBgParaparaAnimType downBgSlideParaparaAnimType;
        eCommonType bottomButtonType, cursorType, folderPlateType, lrButtonType, settingButtonType;
        eFolderPatternType folderPatternType;
        eTitleBalloonType titleBalloonType;
        string downBgFixSizeImageName, downBgPanoramaSizeImageName, downBgParaparaSizeImageName, downBgRandomParaparaImageName;
        string folderCloseImageName, folderOpenImageName, iconBaseNormalImageName, iconBaseSmallImageName;
        TemplateColor downBgColor, iconPlateColor, lrButtonBaseColor, lrButtonArrowColor, bottomButtonColor, bottomButtonQuitColor, iconBaseColor;
        TemplateColor iconBaseInFolderColor, cursorColor, settingButtonPictColor, settingButtonBaseColor, folderColor, folderImageColor;
        TemplateColor folderPlateNormalColor, folderPlateCloseColor, titleBalloonColor;
        public eDownBgImageType DownBgType { get { return downBgType; } set { Set(ref downBgType, value, ePart.Down); } }
        public eBgImageSizeType DownBgImageSizeType { get { return downBgImageSizeType; } set { Set(ref downBgImageSizeType, value, ePart.Down); } }
        public eBgMoveType DownBgMoveType { get { return downBgMoveType; } set { Set(ref downBgMoveType, value, ePart.Down); } }
        public eBgMoveType DownBgSlidePanoramaMoveType { get { return downBgSlidePanoramaMoveType; } set { Set(ref downBgSlidePanoramaMoveType, value, ePart.Down); } }
        public eBgParaparaAnimType DownBgSlideParaparaAnimType { get { return downBgSlideParaparaAnimType; } set { Set(ref downBgSlideParaparaAnimType, value, ePart.Down); } }
        public eCommonType BottomButtonType { get { return bottomButtonType; } set { Set(ref bottomButtonType, value, ePart.Down); } }
        public eCommonType CursorType { get { return cursorType; } set { Set(ref cursorType, value, ePart.Down); } }
        public eCommonType FolderPlateType { get { return folderPlateType; } set { Set(ref folderPlateType, value, ePart.Down); } }
        public eCommonType LRButtonType { get { return lrButtonType; } set { Set(ref lrButtonType, value, ePart.Down); } }
        public eCommonType SettingButtonType { get { return settingButtonType; } set { Set(ref settingButtonType, value, ePart.Down); } }
        public eFolderPatternType FolderPatternType { get { return folderPatternType; } set { Set(ref folderPatternType, value, ePart.Down); } }
        public eTitleBalloonType TitleBalloonType { get { return titleBalloonType; } set { Set(ref titleBalloonType, value, ePart.Down); } }
        public string DownBgFixSizeImageName { get { return downBgFixSizeImageName; } set { Set(ref downBgFixSizeImageName, value, ePart.Down); } }
        public string DownBgPanoramaSizeImageName { get { return downBgPanoramaSizeImageName; } set { Set(ref downBgPanoramaSizeImageName, value, ePart.Down); } }
        public string DownBgParaparaSizeImageName { get { return downBgParaparaSizeImageName; } set { Set(ref downBgParaparaSizeImageName, value, ePart.Down); } }
        public string DownBgRandomParaparaImageName { get { return downBgRandomParaparaImageName; } set { Set(ref downBgRandomParaparaImageName, value, ePart.Down); } }
        public string FolderCloseImageName { get { return folderCloseImageName; } set { Set(ref folderCloseImageName, value, ePart.Down); } }
        public string FolderOpenImageName { get { return folderOpenImageName; } set { Set(ref folderOpenImageName, value, ePart.Down); } }
        public string IconBaseNormalImageName { get { return iconBaseNormalImageName; } set { Set(ref iconBaseNormalImageName, value, ePart.Down); } }
        public string IconBaseSmallImageName { get { return iconBaseSmallImageName; } set { Set(ref iconBaseSmallImageName, value, ePart.Down); } }
        public TemplateColor DownBgColor { get { return downBgColor; } set { Set(ref downBgColor, value, ePart.Down); } }
        public TemplateColor IconPlateColor { get { return iconPlateColor; } set { Set(ref iconPlateColor, value, ePart.Down); } }
        public TemplateColor LRButtonBaseColor { get { return lrButtonBaseColor; } set { Set(ref lrButtonBaseColor, value, ePart.Down); } }
        public TemplateColor LRButtonArrowColor { get { return lrButtonArrowColor; } set { Set(ref lrButtonArrowColor, value, ePart.Down); } }
        public TemplateColor BottomButtonColor { get { return bottomButtonColor; } set { Set(ref bottomButtonColor, value, ePart.Down); } }
        public TemplateColor BottomButtonQuitColor { get { return bottomButtonQuitColor; } set { Set(ref bottomButtonQuitColor, value, ePart.Down); } }
        public TemplateColor IconBaseColor { get { return iconBaseColor; } set { Set(ref iconBaseColor, value, ePart.Down); } }
        public TemplateColor IconBaseInFolderColor { get { return iconBaseInFolderColor; } set { Set(ref iconBaseInFolderColor, value, ePart.Down); } }
        public TemplateColor CursorColor { get { return cursorColor; } set { Set(ref cursorColor, value, ePart.Down); } }
        public TemplateColor SettingButtonPictColor { get { return settingButtonPictColor; } set { Set(ref settingButtonPictColor, value, ePart.Down); } }
        public TemplateColor SettingButtonBaseColor { get { return settingButtonBaseColor; } set { Set(ref settingButtonBaseColor, value, ePart.Down); } }
        public TemplateColor FolderColor { get { return folderColor; } set { Set(ref folderColor, value, ePart.Down); } }
        public TemplateColor FolderImageColor { get { return folderImageColor; } set { Set(ref folderImageColor, value, ePart.Down); } }
        public TemplateColor FolderPlateNormalColor { get { return folderPlateNormalColor; } set { Set(ref folderPlateNormalColor, value, ePart.Down); } }
        public TemplateColor FolderPlateCloseColor { get { return folderPlateCloseColor; } set { Set(ref folderPlateCloseColor, value, ePart.Down); } }
        public TemplateColor TitleBalloonColor { get { return titleBalloonColor; } set { Set(ref titleBalloonColor, value, ePart.Down); } }

        public Theme()
        {
            TemplateColors noTemplates = null;
            SetDefaultColor(ref noTemplates);
            clear();
        }

        void Set<T>(ref T field, T value, ePart part)
        {
            if (Equals(field, value))
            {
                return;
            }
            field = value;
            if ((part & ePart.Info) != 0) IsInfoSaved = false;
            if ((part & ePart.Sound) != 0) IsSoundSaved = false;
            if ((part & ePart.Up) != 0) { IsUpSaved = false; IsUpChanged = true; }
            if ((part & ePart.Down) != 0) { IsDownSaved = false; IsDownChanged = true; }
        }

        /// <summary>
        /// Back to a new, empty theme of the tool's own version, with nothing to save.
        /// </summary>
        public void clear()
        {
            FilePath = "";
            Version = App.VERSION;
            FormatVersion = App.READABLE_FORMAT_VERSION_MAX;
            for (int i = 0; i < availableScale.Length; ++i) availableScale[i] = true;
            foreach (var field in typeof(Theme).GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic))
            {
                if (field.FieldType == typeof(string)) field.SetValue(this, "");
                else if (field.FieldType.IsEnum || field.FieldType == typeof(int)) field.SetValue(this, Activator.CreateInstance(field.FieldType));
            }
            UpBgFixSizeImageNameDateTime = UpBgPanoramaSizeImageNameDateTime = UpBgPatternImageName1DateTime = UpBgPatternImageName2DateTime = DateTime.MinValue;
            DownBgFixSizeImageNameDateTime = DownBgPanoramaSizeImageNameDateTime = DownBgParaparaSizeImageNameDateTime = DateTime.MinValue;
            FolderCloseImageNameDateTime = FolderOpenImageNameDateTime = IconBaseNormalImageNameDateTime = IconBaseSmallImageNameDateTime = DateTime.MinValue;
            SetLoaded();
            SetSaveFix();
        }

        /// <summary>
        /// Each colour set starts as the template colour whose KeyName is the name of the set
        /// (e.g. "CursorColor"), or a blank colour when the templates have none.
        /// </summary>
        public void SetDefaultColor(ref TemplateColors templateColors)
        {
            bool[] flags = { IsInfoSaved, IsUpSaved, IsDownSaved, IsSoundSaved, IsUpChanged, IsDownChanged };
            foreach (var property in typeof(Theme).GetProperties())
            {
                if (property.PropertyType != typeof(TemplateColor)) continue;
                TemplateColor color = null;
                if (templateColors != null && templateColors.TemplateColorList != null)
                {
                    color = templateColors.SearchTemplateColor(property.Name);
                }
                property.SetValue(this, color ?? new TemplateColor());
            }
            IsInfoSaved = flags[0]; IsUpSaved = flags[1]; IsDownSaved = flags[2]; IsSoundSaved = flags[3]; IsUpChanged = flags[4]; IsDownChanged = flags[5];
        }

        /// <summary>
        /// A theme has just been read: its layouts must be made anew.
        /// </summary>
        public void SetLoaded()
        {
            IsFirstConvert = true;
            IsUpChanged = false;
            IsDownChanged = false;
        }

        /// <summary>
        /// The theme has been written: nothing is left to save.
        /// </summary>
        public void SetSaveFix()
        {
            IsInfoSaved = true;
            IsUpSaved = true;
            IsDownSaved = true;
            IsSoundSaved = true;
        }

        public bool IsNeedSave()
        {
            return !(IsInfoSaved && IsUpSaved && IsDownSaved && IsSoundSaved);
        }

        public bool IsChanged()
        {
            return IsNeedSave();
        }

        public bool isUseUpBgWallpaperFix()
        {
            return UpBgType == eUpBgImageType.Wallpaper && UpBgImageSizeType == eBgImageSizeType.Fix;
        }

        public bool isUseUpBgWallpaperPanorama()
        {
            return UpBgType == eUpBgImageType.Wallpaper && UpBgImageSizeType == eBgImageSizeType.Panorama;
        }

        public bool isUseUpBgPattern()
        {
            return UpBgType == eUpBgImageType.Pattern && UpBgPatternUseImage == eCommonType.Use;
        }

        public bool isUseUpBgPatternUse2()
        {
            return isUseUpBgPattern() && BannerBgUse2PatternImage == eCommonType.Use;
        }

        public bool isUseDownBgWallpaperFix()
        {
            return DownBgType == eDownBgImageType.Wallpaper && DownBgImageSizeType == eBgImageSizeType.Fix;
        }

        public bool isUseDownBgWallpaperPanorama()
        {
            return DownBgType == eDownBgImageType.Wallpaper && DownBgImageSizeType == eBgImageSizeType.Panorama;
        }

        public bool isUseDownBgWallpaperParapara()
        {
            return DownBgType == eDownBgImageType.Wallpaper && DownBgImageSizeType == eBgImageSizeType.Parapara;
        }
    }
}
