namespace ThemeMaker.Properties {
    /// <summary>
    ///   厳密に型指定されたリソース クラスです。文字列を検索したりするなどします。
    /// </summary>
    // このクラスは StronglyTypedResourceBuilder という
    // ツールを ResGen または Visual Studio のようなツールから使用して自動生成されました。
    // メンバーを追加または削除するには、.ResX ファイルを編集して、/str オプションと共に
    // ResGen を実行し直すか、または VS プロジェクトをビルドし直します。
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        /// <summary>
        ///   このクラスで使用されているキャッシュされた ResourceManager インスタンスを返します。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("ThemeMaker.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   現在のスレッドの CurrentUICulture プロパティをオーバーライドします。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        public static string AnimSE_1 {
            get {
                return ResourceManager.GetString("AnimSE_1", resourceCulture);
            }
        }
        
        public static string AnimSE_1_NoUse {
            get {
                return ResourceManager.GetString("AnimSE_1_NoUse", resourceCulture);
            }
        }
        
        public static string AnimSE_2 {
            get {
                return ResourceManager.GetString("AnimSE_2", resourceCulture);
            }
        }
        
        public static string AnimSE_2_NoUse {
            get {
                return ResourceManager.GetString("AnimSE_2_NoUse", resourceCulture);
            }
        }
        
        public static string AnimSE_3 {
            get {
                return ResourceManager.GetString("AnimSE_3", resourceCulture);
            }
        }
        
        public static string AnimSE_3_NoUse {
            get {
                return ResourceManager.GetString("AnimSE_3_NoUse", resourceCulture);
            }
        }
        
        public static string AnimSE_About {
            get {
                return ResourceManager.GetString("AnimSE_About", resourceCulture);
            }
        }
        
        public static string AnimSE_Name {
            get {
                return ResourceManager.GetString("AnimSE_Name", resourceCulture);
            }
        }
        
        public static string BGDown_About {
            get {
                return ResourceManager.GetString("BGDown_About", resourceCulture);
            }
        }
        
        public static string BGDown_Color_BG {
            get {
                return ResourceManager.GetString("BGDown_Color_BG", resourceCulture);
            }
        }
        
        public static string BGDown_Color_IconPlate {
            get {
                return ResourceManager.GetString("BGDown_Color_IconPlate", resourceCulture);
            }
        }
        
        public static string BGDown_Default_About {
            get {
                return ResourceManager.GetString("BGDown_Default_About", resourceCulture);
            }
        }
        
        public static string BGDown_Name {
            get {
                return ResourceManager.GetString("BGDown_Name", resourceCulture);
            }
        }
        
        public static string BGDown_UseOriginal {
            get {
                return ResourceManager.GetString("BGDown_UseOriginal", resourceCulture);
            }
        }
        
        public static string BGDown_Wallpaper_About {
            get {
                return ResourceManager.GetString("BGDown_Wallpaper_About", resourceCulture);
            }
        }
        
        public static string BGDown_Wallpaper_AnimPattern {
            get {
                return ResourceManager.GetString("BGDown_Wallpaper_AnimPattern", resourceCulture);
            }
        }
        
        public static string BGDown_Wallpaper_AnimPattern_Type1 {
            get {
                return ResourceManager.GetString("BGDown_Wallpaper_AnimPattern_Type1", resourceCulture);
            }
        }
        
        public static string BGDown_Wallpaper_AnimPattern_Type2 {
            get {
                return ResourceManager.GetString("BGDown_Wallpaper_AnimPattern_Type2", resourceCulture);
            }
        }
        
        public static string BGDown_Wallpaper_Fix {
            get {
                return ResourceManager.GetString("BGDown_Wallpaper_Fix", resourceCulture);
            }
        }
        
        public static string BGDown_Wallpaper_Fix_About {
            get {
                return ResourceManager.GetString("BGDown_Wallpaper_Fix_About", resourceCulture);
            }
        }
        
        public static string BGDown_Wallpaper_Fix_Format {
            get {
                return ResourceManager.GetString("BGDown_Wallpaper_Fix_Format", resourceCulture);
            }
        }
        
        public static string BGDown_Wallpaper_Move {
            get {
                return ResourceManager.GetString("BGDown_Wallpaper_Move", resourceCulture);
            }
        }
        
        public static string BGDown_Wallpaper_Move_Float {
            get {
                return ResourceManager.GetString("BGDown_Wallpaper_Move_Float", resourceCulture);
            }
        }
        
        public static string BGDown_Wallpaper_Move_Normal {
            get {
                return ResourceManager.GetString("BGDown_Wallpaper_Move_Normal", resourceCulture);
            }
        }
        
        public static string BGDown_Wallpaper_Panorama {
            get {
                return ResourceManager.GetString("BGDown_Wallpaper_Panorama", resourceCulture);
            }
        }
        
        public static string BGDown_Wallpaper_Panorama_About {
            get {
                return ResourceManager.GetString("BGDown_Wallpaper_Panorama_About", resourceCulture);
            }
        }
        
        public static string BGDown_Wallpaper_Panorama_Format {
            get {
                return ResourceManager.GetString("BGDown_Wallpaper_Panorama_Format", resourceCulture);
            }
        }
        
        public static string BGDown_Wallpaper_Parapara {
            get {
                return ResourceManager.GetString("BGDown_Wallpaper_Parapara", resourceCulture);
            }
        }
        
        public static string BGDown_Wallpaper_Parapara_About {
            get {
                return ResourceManager.GetString("BGDown_Wallpaper_Parapara_About", resourceCulture);
            }
        }
        
        public static string BGDown_Wallpaper_Parapara_Format {
            get {
                return ResourceManager.GetString("BGDown_Wallpaper_Parapara_Format", resourceCulture);
            }
        }
        
        public static string BGDown_Wallpaper_Random {
            get {
                return ResourceManager.GetString("BGDown_Wallpaper_Random", resourceCulture);
            }
        }
        
        public static string BGDown_Wallpaper_Random_About {
            get {
                return ResourceManager.GetString("BGDown_Wallpaper_Random_About", resourceCulture);
            }
        }
        
        public static string BGDown_Wallpaper_Random_Format {
            get {
                return ResourceManager.GetString("BGDown_Wallpaper_Random_Format", resourceCulture);
            }
        }
        
        public static string BGDown_Wallpaper_SelectImage {
            get {
                return ResourceManager.GetString("BGDown_Wallpaper_SelectImage", resourceCulture);
            }
        }
        
        public static string BGM_About {
            get {
                return ResourceManager.GetString("BGM_About", resourceCulture);
            }
        }
        
        public static System.IO.UnmanagedMemoryStream BGM_CTR_HOME {
            get {
                return ResourceManager.GetStream("BGM_CTR_HOME", resourceCulture);
            }
        }
        
        public static string BGM_Default_About {
            get {
                return ResourceManager.GetString("BGM_Default_About", resourceCulture);
            }
        }
        
        public static string BGM_Name {
            get {
                return ResourceManager.GetString("BGM_Name", resourceCulture);
            }
        }
        
        public static string BGUp_About {
            get {
                return ResourceManager.GetString("BGUp_About", resourceCulture);
            }
        }
        
        public static string BGUp_Default_About {
            get {
                return ResourceManager.GetString("BGUp_Default_About", resourceCulture);
            }
        }
        
        public static string BGUp_Name {
            get {
                return ResourceManager.GetString("BGUp_Name", resourceCulture);
            }
        }
        
        public static string BGUp_Pattern_Alpha {
            get {
                return ResourceManager.GetString("BGUp_Pattern_Alpha", resourceCulture);
            }
        }
        
        public static string BGUp_Pattern_Alpha_Dark {
            get {
                return ResourceManager.GetString("BGUp_Pattern_Alpha_Dark", resourceCulture);
            }
        }
        
        public static string BGUp_Pattern_Alpha_Light {
            get {
                return ResourceManager.GetString("BGUp_Pattern_Alpha_Light", resourceCulture);
            }
        }
        
        public static string BGUp_Pattern_Alpha_Normal {
            get {
                return ResourceManager.GetString("BGUp_Pattern_Alpha_Normal", resourceCulture);
            }
        }
        
        public static string BGUp_Pattern_Alpha_Slider {
            get {
                return ResourceManager.GetString("BGUp_Pattern_Alpha_Slider", resourceCulture);
            }
        }
        
        public static string BGUp_Pattern_Alpha2 {
            get {
                return ResourceManager.GetString("BGUp_Pattern_Alpha2", resourceCulture);
            }
        }
        
        public static string BGUp_Pattern_Color {
            get {
                return ResourceManager.GetString("BGUp_Pattern_Color", resourceCulture);
            }
        }
        
        public static string BGUp_Pattern_Format {
            get {
                return ResourceManager.GetString("BGUp_Pattern_Format", resourceCulture);
            }
        }
        
        public static string BGUp_Pattern_Grad_Alpha_Dark {
            get {
                return ResourceManager.GetString("BGUp_Pattern_Grad_Alpha_Dark", resourceCulture);
            }
        }
        
        public static string BGUp_Pattern_Grad_Alpha_Light {
            get {
                return ResourceManager.GetString("BGUp_Pattern_Grad_Alpha_Light", resourceCulture);
            }
        }
        
        public static string BGUp_Pattern_Grad_Alpha_Normal {
            get {
                return ResourceManager.GetString("BGUp_Pattern_Grad_Alpha_Normal", resourceCulture);
            }
        }
        
        public static string BGUp_Pattern_GradAlpha {
            get {
                return ResourceManager.GetString("BGUp_Pattern_GradAlpha", resourceCulture);
            }
        }
        
        public static string BGUp_Pattern_GradAlpha_Slider {
            get {
                return ResourceManager.GetString("BGUp_Pattern_GradAlpha_Slider", resourceCulture);
            }
        }
        
        public static string BGUp_Pattern_Image {
            get {
                return ResourceManager.GetString("BGUp_Pattern_Image", resourceCulture);
            }
        }
        
        public static string BGUp_Pattern_Image2 {
            get {
                return ResourceManager.GetString("BGUp_Pattern_Image2", resourceCulture);
            }
        }
        
        public static string BGUp_Pattern_Num {
            get {
                return ResourceManager.GetString("BGUp_Pattern_Num", resourceCulture);
            }
        }
        
        public static string BGUp_Pattern_Use1Image {
            get {
                return ResourceManager.GetString("BGUp_Pattern_Use1Image", resourceCulture);
            }
        }
        
        public static string BGUp_Pattern_Use2Image {
            get {
                return ResourceManager.GetString("BGUp_Pattern_Use2Image", resourceCulture);
            }
        }
        
        public static string BGUp_Pattern_UseImage {
            get {
                return ResourceManager.GetString("BGUp_Pattern_UseImage", resourceCulture);
            }
        }
        
        public static string BGUp_UseOriginal {
            get {
                return ResourceManager.GetString("BGUp_UseOriginal", resourceCulture);
            }
        }
        
        public static string BGUp_Wallpaper_About {
            get {
                return ResourceManager.GetString("BGUp_Wallpaper_About", resourceCulture);
            }
        }
        
        public static string BGUp_Wallpaper_Fix {
            get {
                return ResourceManager.GetString("BGUp_Wallpaper_Fix", resourceCulture);
            }
        }
        
        public static string BGUp_Wallpaper_Fix_About {
            get {
                return ResourceManager.GetString("BGUp_Wallpaper_Fix_About", resourceCulture);
            }
        }
        
        public static string BGUp_Wallpaper_Fix_Format {
            get {
                return ResourceManager.GetString("BGUp_Wallpaper_Fix_Format", resourceCulture);
            }
        }
        
        public static string BGUp_Wallpaper_Move {
            get {
                return ResourceManager.GetString("BGUp_Wallpaper_Move", resourceCulture);
            }
        }
        
        public static string BGUp_Wallpaper_Move_Float {
            get {
                return ResourceManager.GetString("BGUp_Wallpaper_Move_Float", resourceCulture);
            }
        }
        
        public static string BGUp_Wallpaper_Move_Normal {
            get {
                return ResourceManager.GetString("BGUp_Wallpaper_Move_Normal", resourceCulture);
            }
        }
        
        public static string BGUp_Wallpaper_Panorama {
            get {
                return ResourceManager.GetString("BGUp_Wallpaper_Panorama", resourceCulture);
            }
        }
        
        public static string BGUp_Wallpaper_Panorama_About {
            get {
                return ResourceManager.GetString("BGUp_Wallpaper_Panorama_About", resourceCulture);
            }
        }
        
        public static string BGUp_Wallpaper_Panorama_Format {
            get {
                return ResourceManager.GetString("BGUp_Wallpaper_Panorama_Format", resourceCulture);
            }
        }
        
        public static string BGUp_Wallpaper_SelectImage {
            get {
                return ResourceManager.GetString("BGUp_Wallpaper_SelectImage", resourceCulture);
            }
        }
        
        public static string BinExport_About {
            get {
                return ResourceManager.GetString("BinExport_About", resourceCulture);
            }
        }
        
        public static string BinExport_Btn_Cancel {
            get {
                return ResourceManager.GetString("BinExport_Btn_Cancel", resourceCulture);
            }
        }
        
        public static string BinExport_Btn_Export {
            get {
                return ResourceManager.GetString("BinExport_Btn_Export", resourceCulture);
            }
        }
        
        public static string BinExport_Capture_Down {
            get {
                return ResourceManager.GetString("BinExport_Capture_Down", resourceCulture);
            }
        }
        
        public static string BinExport_Capture_Title {
            get {
                return ResourceManager.GetString("BinExport_Capture_Title", resourceCulture);
            }
        }
        
        public static string BinExport_Capture_Up {
            get {
                return ResourceManager.GetString("BinExport_Capture_Up", resourceCulture);
            }
        }
        
        public static string BinExport_FileList {
            get {
                return ResourceManager.GetString("BinExport_FileList", resourceCulture);
            }
        }
        
        public static string BinExport_Name {
            get {
                return ResourceManager.GetString("BinExport_Name", resourceCulture);
            }
        }
        
        public static string BinExport_Path_About {
            get {
                return ResourceManager.GetString("BinExport_Path_About", resourceCulture);
            }
        }
        
        public static string BinExport_Path_Name {
            get {
                return ResourceManager.GetString("BinExport_Path_Name", resourceCulture);
            }
        }
        
        public static string BottomButton_About {
            get {
                return ResourceManager.GetString("BottomButton_About", resourceCulture);
            }
        }
        
        public static string BottomButton_Color_About {
            get {
                return ResourceManager.GetString("BottomButton_Color_About", resourceCulture);
            }
        }
        
        public static string BottomButton_Color_Close {
            get {
                return ResourceManager.GetString("BottomButton_Color_Close", resourceCulture);
            }
        }
        
        public static string BottomButton_Color_Close_About {
            get {
                return ResourceManager.GetString("BottomButton_Color_Close_About", resourceCulture);
            }
        }
        
        public static string BottomButton_Color_Normal {
            get {
                return ResourceManager.GetString("BottomButton_Color_Normal", resourceCulture);
            }
        }
        
        public static string BottomButton_Default_About {
            get {
                return ResourceManager.GetString("BottomButton_Default_About", resourceCulture);
            }
        }
        
        public static string BottomButton_Name {
            get {
                return ResourceManager.GetString("BottomButton_Name", resourceCulture);
            }
        }
        
        public static string ButtonSE_About {
            get {
                return ResourceManager.GetString("ButtonSE_About", resourceCulture);
            }
        }
        
        public static string ButtonSE_Cancel_Default {
            get {
                return ResourceManager.GetString("ButtonSE_Cancel_Default", resourceCulture);
            }
        }
        
        public static string ButtonSE_Cancel_Name {
            get {
                return ResourceManager.GetString("ButtonSE_Cancel_Name", resourceCulture);
            }
        }
        
        public static string ButtonSE_Name {
            get {
                return ResourceManager.GetString("ButtonSE_Name", resourceCulture);
            }
        }
        
        public static string ButtonSE_OK_Default {
            get {
                return ResourceManager.GetString("ButtonSE_OK_Default", resourceCulture);
            }
        }
        
        public static string ButtonSE_OK_Name {
            get {
                return ResourceManager.GetString("ButtonSE_OK_Name", resourceCulture);
            }
        }
        
        public static string CaptureSet_Name {
            get {
                return ResourceManager.GetString("CaptureSet_Name", resourceCulture);
            }
        }
        
        public static string CaptureSet_Path {
            get {
                return ResourceManager.GetString("CaptureSet_Path", resourceCulture);
            }
        }
        
        public static string CaptureSet_Path_Select {
            get {
                return ResourceManager.GetString("CaptureSet_Path_Select", resourceCulture);
            }
        }
        
        public static string CaptureSet_Path_Show {
            get {
                return ResourceManager.GetString("CaptureSet_Path_Show", resourceCulture);
            }
        }
        
        public static string CaptureSet_Type {
            get {
                return ResourceManager.GetString("CaptureSet_Type", resourceCulture);
            }
        }
        
        public static string CaptureSet_Type_Both {
            get {
                return ResourceManager.GetString("CaptureSet_Type_Both", resourceCulture);
            }
        }
        
        public static string CaptureSet_Type_Down {
            get {
                return ResourceManager.GetString("CaptureSet_Type_Down", resourceCulture);
            }
        }
        
        public static string CaptureSet_Type_Up {
            get {
                return ResourceManager.GetString("CaptureSet_Type_Up", resourceCulture);
            }
        }
        
        public static string ColorSet_CurrentColor {
            get {
                return ResourceManager.GetString("ColorSet_CurrentColor", resourceCulture);
            }
        }
        
        public static string ColorSet_HueName_1 {
            get {
                return ResourceManager.GetString("ColorSet_HueName_1", resourceCulture);
            }
        }
        
        public static string ColorSet_HueName_10 {
            get {
                return ResourceManager.GetString("ColorSet_HueName_10", resourceCulture);
            }
        }
        
        public static string ColorSet_HueName_11 {
            get {
                return ResourceManager.GetString("ColorSet_HueName_11", resourceCulture);
            }
        }
        
        public static string ColorSet_HueName_12 {
            get {
                return ResourceManager.GetString("ColorSet_HueName_12", resourceCulture);
            }
        }
        
        public static string ColorSet_HueName_13 {
            get {
                return ResourceManager.GetString("ColorSet_HueName_13", resourceCulture);
            }
        }
        
        public static string ColorSet_HueName_14 {
            get {
                return ResourceManager.GetString("ColorSet_HueName_14", resourceCulture);
            }
        }
        
        public static string ColorSet_HueName_15 {
            get {
                return ResourceManager.GetString("ColorSet_HueName_15", resourceCulture);
            }
        }
        
        public static string ColorSet_HueName_16 {
            get {
                return ResourceManager.GetString("ColorSet_HueName_16", resourceCulture);
            }
        }
        
        public static string ColorSet_HueName_17 {
            get {
                return ResourceManager.GetString("ColorSet_HueName_17", resourceCulture);
            }
        }
        
        public static string ColorSet_HueName_18 {
            get {
                return ResourceManager.GetString("ColorSet_HueName_18", resourceCulture);
            }
        }
        
        public static string ColorSet_HueName_19 {
            get {
                return ResourceManager.GetString("ColorSet_HueName_19", resourceCulture);
            }
        }
        
        public static string ColorSet_HueName_2 {
            get {
                return ResourceManager.GetString("ColorSet_HueName_2", resourceCulture);
            }
        }
        
        public static string ColorSet_HueName_20 {
            get {
                return ResourceManager.GetString("ColorSet_HueName_20", resourceCulture);
            }
        }
        
        public static string ColorSet_HueName_21 {
            get {
                return ResourceManager.GetString("ColorSet_HueName_21", resourceCulture);
            }
        }
        
        public static string ColorSet_HueName_22 {
            get {
                return ResourceManager.GetString("ColorSet_HueName_22", resourceCulture);
            }
        }
        
        public static string ColorSet_HueName_23 {
            get {
                return ResourceManager.GetString("ColorSet_HueName_23", resourceCulture);
            }
        }
        
        public static string ColorSet_HueName_24 {
            get {
                return ResourceManager.GetString("ColorSet_HueName_24", resourceCulture);
            }
        }
        
        public static string ColorSet_HueName_25 {
            get {
                return ResourceManager.GetString("ColorSet_HueName_25", resourceCulture);
            }
        }
        
        public static string ColorSet_HueName_26 {
            get {
                return ResourceManager.GetString("ColorSet_HueName_26", resourceCulture);
            }
        }
        
        public static string ColorSet_HueName_27 {
            get {
                return ResourceManager.GetString("ColorSet_HueName_27", resourceCulture);
            }
        }
        
        public static string ColorSet_HueName_3 {
            get {
                return ResourceManager.GetString("ColorSet_HueName_3", resourceCulture);
            }
        }
        
        public static string ColorSet_HueName_4 {
            get {
                return ResourceManager.GetString("ColorSet_HueName_4", resourceCulture);
            }
        }
        
        public static string ColorSet_HueName_5 {
            get {
                return ResourceManager.GetString("ColorSet_HueName_5", resourceCulture);
            }
        }
        
        public static string ColorSet_HueName_6 {
            get {
                return ResourceManager.GetString("ColorSet_HueName_6", resourceCulture);
            }
        }
        
        public static string ColorSet_HueName_7 {
            get {
                return ResourceManager.GetString("ColorSet_HueName_7", resourceCulture);
            }
        }
        
        public static string ColorSet_HueName_8 {
            get {
                return ResourceManager.GetString("ColorSet_HueName_8", resourceCulture);
            }
        }
        
        public static string ColorSet_HueName_9 {
            get {
                return ResourceManager.GetString("ColorSet_HueName_9", resourceCulture);
            }
        }
        
        public static string ColorSet_Name {
            get {
                return ResourceManager.GetString("ColorSet_Name", resourceCulture);
            }
        }
        
        public static string ColorSet_SelectAll {
            get {
                return ResourceManager.GetString("ColorSet_SelectAll", resourceCulture);
            }
        }
        
        public static string ColorSet_SelectedColor {
            get {
                return ResourceManager.GetString("ColorSet_SelectedColor", resourceCulture);
            }
        }
        
        public static string ColorSet_SelectHue {
            get {
                return ResourceManager.GetString("ColorSet_SelectHue", resourceCulture);
            }
        }
        
        public static string ColorSet_SelectTone {
            get {
                return ResourceManager.GetString("ColorSet_SelectTone", resourceCulture);
            }
        }
        
        public static string ColorSet_ToneList {
            get {
                return ResourceManager.GetString("ColorSet_ToneList", resourceCulture);
            }
        }
        
        public static string ColorSet_ToneName_B {
            get {
                return ResourceManager.GetString("ColorSet_ToneName_B", resourceCulture);
            }
        }
        
        public static string ColorSet_ToneName_B_Plus {
            get {
                return ResourceManager.GetString("ColorSet_ToneName_B_Plus", resourceCulture);
            }
        }
        
        public static string ColorSet_ToneName_CG {
            get {
                return ResourceManager.GetString("ColorSet_ToneName_CG", resourceCulture);
            }
        }
        
        public static string ColorSet_ToneName_D {
            get {
                return ResourceManager.GetString("ColorSet_ToneName_D", resourceCulture);
            }
        }
        
        public static string ColorSet_ToneName_DK {
            get {
                return ResourceManager.GetString("ColorSet_ToneName_DK", resourceCulture);
            }
        }
        
        public static string ColorSet_ToneName_DKG {
            get {
                return ResourceManager.GetString("ColorSet_ToneName_DKG", resourceCulture);
            }
        }
        
        public static string ColorSet_ToneName_DP {
            get {
                return ResourceManager.GetString("ColorSet_ToneName_DP", resourceCulture);
            }
        }
        
        public static string ColorSet_ToneName_G {
            get {
                return ResourceManager.GetString("ColorSet_ToneName_G", resourceCulture);
            }
        }
        
        public static string ColorSet_ToneName_LB {
            get {
                return ResourceManager.GetString("ColorSet_ToneName_LB", resourceCulture);
            }
        }
        
        public static string ColorSet_ToneName_LT {
            get {
                return ResourceManager.GetString("ColorSet_ToneName_LT", resourceCulture);
            }
        }
        
        public static string ColorSet_ToneName_LT_Plus {
            get {
                return ResourceManager.GetString("ColorSet_ToneName_LT_Plus", resourceCulture);
            }
        }
        
        public static string ColorSet_ToneName_LTG {
            get {
                return ResourceManager.GetString("ColorSet_ToneName_LTG", resourceCulture);
            }
        }
        
        public static string ColorSet_ToneName_NG {
            get {
                return ResourceManager.GetString("ColorSet_ToneName_NG", resourceCulture);
            }
        }
        
        public static string ColorSet_ToneName_P {
            get {
                return ResourceManager.GetString("ColorSet_ToneName_P", resourceCulture);
            }
        }
        
        public static string ColorSet_ToneName_P_Plus {
            get {
                return ResourceManager.GetString("ColorSet_ToneName_P_Plus", resourceCulture);
            }
        }
        
        public static string ColorSet_ToneName_SF {
            get {
                return ResourceManager.GetString("ColorSet_ToneName_SF", resourceCulture);
            }
        }
        
        public static string ColorSet_ToneName_V {
            get {
                return ResourceManager.GetString("ColorSet_ToneName_V", resourceCulture);
            }
        }
        
        public static string ColorSet_ToneName_W {
            get {
                return ResourceManager.GetString("ColorSet_ToneName_W", resourceCulture);
            }
        }
        
        public static string ColorSet_ToneName_WG {
            get {
                return ResourceManager.GetString("ColorSet_ToneName_WG", resourceCulture);
            }
        }
        
        public static string Common_BGM_Format {
            get {
                return ResourceManager.GetString("Common_BGM_Format", resourceCulture);
            }
        }
        
        public static string Common_BGM_Volume_About {
            get {
                return ResourceManager.GetString("Common_BGM_Volume_About", resourceCulture);
            }
        }
        
        public static string Common_Cancel {
            get {
                return ResourceManager.GetString("Common_Cancel", resourceCulture);
            }
        }
        
        public static string Common_Change {
            get {
                return ResourceManager.GetString("Common_Change", resourceCulture);
            }
        }
        
        public static string Common_ChangeColor {
            get {
                return ResourceManager.GetString("Common_ChangeColor", resourceCulture);
            }
        }
        
        public static string Common_ColorRGB {
            get {
                return ResourceManager.GetString("Common_ColorRGB", resourceCulture);
            }
        }
        
        public static string Common_ColorSetName {
            get {
                return ResourceManager.GetString("Common_ColorSetName", resourceCulture);
            }
        }
        
        public static string Common_Decide {
            get {
                return ResourceManager.GetString("Common_Decide", resourceCulture);
            }
        }
        
        public static string Common_Default {
            get {
                return ResourceManager.GetString("Common_Default", resourceCulture);
            }
        }
        
        public static string Common_Frame {
            get {
                return ResourceManager.GetString("Common_Frame", resourceCulture);
            }
        }
        
        public static string Common_Image {
            get {
                return ResourceManager.GetString("Common_Image", resourceCulture);
            }
        }
        
        public static string Common_Invisible {
            get {
                return ResourceManager.GetString("Common_Invisible", resourceCulture);
            }
        }
        
        public static string Common_MaxValue {
            get {
                return ResourceManager.GetString("Common_MaxValue", resourceCulture);
            }
        }
        
        public static string Common_MinValue {
            get {
                return ResourceManager.GetString("Common_MinValue", resourceCulture);
            }
        }
        
        public static string Common_Must {
            get {
                return ResourceManager.GetString("Common_Must", resourceCulture);
            }
        }
        
        public static string Common_NoChange {
            get {
                return ResourceManager.GetString("Common_NoChange", resourceCulture);
            }
        }
        
        public static string Common_Preview {
            get {
                return ResourceManager.GetString("Common_Preview", resourceCulture);
            }
        }
        
        public static string Common_ProgramName {
            get {
                return ResourceManager.GetString("Common_ProgramName", resourceCulture);
            }
        }
        
        public static string Common_SE_Format {
            get {
                return ResourceManager.GetString("Common_SE_Format", resourceCulture);
            }
        }
        
        public static string Common_SE_Volume_About {
            get {
                return ResourceManager.GetString("Common_SE_Volume_About", resourceCulture);
            }
        }
        
        public static string Common_Sec {
            get {
                return ResourceManager.GetString("Common_Sec", resourceCulture);
            }
        }
        
        public static string Common_SoundData {
            get {
                return ResourceManager.GetString("Common_SoundData", resourceCulture);
            }
        }
        
        public static string Common_UseOriginal {
            get {
                return ResourceManager.GetString("Common_UseOriginal", resourceCulture);
            }
        }
        
        public static string Common_UsePattern {
            get {
                return ResourceManager.GetString("Common_UsePattern", resourceCulture);
            }
        }
        
        public static string Common_Volume {
            get {
                return ResourceManager.GetString("Common_Volume", resourceCulture);
            }
        }
        
        public static string Common_Volume_Value {
            get {
                return ResourceManager.GetString("Common_Volume_Value", resourceCulture);
            }
        }
        
        public static string Design_Name {
            get {
                return ResourceManager.GetString("Design_Name", resourceCulture);
            }
        }
        
        public static string Dialog_Btn_Save_Cancel {
            get {
                return ResourceManager.GetString("Dialog_Btn_Save_Cancel", resourceCulture);
            }
        }
        
        public static string Dialog_Btn_Save_No {
            get {
                return ResourceManager.GetString("Dialog_Btn_Save_No", resourceCulture);
            }
        }
        
        public static string Dialog_Btn_Save_Yes {
            get {
                return ResourceManager.GetString("Dialog_Btn_Save_Yes", resourceCulture);
            }
        }
        
        public static string Dialog_Capture_Finish {
            get {
                return ResourceManager.GetString("Dialog_Capture_Finish", resourceCulture);
            }
        }
        
        public static string Dialog_CheckSave {
            get {
                return ResourceManager.GetString("Dialog_CheckSave", resourceCulture);
            }
        }
        
        public static string Dialog_Convert {
            get {
                return ResourceManager.GetString("Dialog_Convert", resourceCulture);
            }
        }
        
        public static string Dialog_Err_AnimSE_1_NoFile {
            get {
                return ResourceManager.GetString("Dialog_Err_AnimSE_1_NoFile", resourceCulture);
            }
        }
        
        public static string Dialog_Err_AnimSE_2_NoFile {
            get {
                return ResourceManager.GetString("Dialog_Err_AnimSE_2_NoFile", resourceCulture);
            }
        }
        
        public static string Dialog_Err_AnimSE_3_NoFile {
            get {
                return ResourceManager.GetString("Dialog_Err_AnimSE_3_NoFile", resourceCulture);
            }
        }
        
        public static string Dialog_Err_BGDown_NoImage_Fix {
            get {
                return ResourceManager.GetString("Dialog_Err_BGDown_NoImage_Fix", resourceCulture);
            }
        }
        
        public static string Dialog_Err_BGDown_NoImage_Panorama {
            get {
                return ResourceManager.GetString("Dialog_Err_BGDown_NoImage_Panorama", resourceCulture);
            }
        }
        
        public static string Dialog_Err_BGDown_NoImage_Parapara {
            get {
                return ResourceManager.GetString("Dialog_Err_BGDown_NoImage_Parapara", resourceCulture);
            }
        }
        
        public static string Dialog_Err_BGDown_SetSize {
            get {
                return ResourceManager.GetString("Dialog_Err_BGDown_SetSize", resourceCulture);
            }
        }
        
        public static string Dialog_Err_BGM_NoFile {
            get {
                return ResourceManager.GetString("Dialog_Err_BGM_NoFile", resourceCulture);
            }
        }
        
        public static string Dialog_Err_BGUp_NoImage_Fix {
            get {
                return ResourceManager.GetString("Dialog_Err_BGUp_NoImage_Fix", resourceCulture);
            }
        }
        
        public static string Dialog_Err_BGUp_NoImage_Panorama {
            get {
                return ResourceManager.GetString("Dialog_Err_BGUp_NoImage_Panorama", resourceCulture);
            }
        }
        
        public static string Dialog_Err_BGUp_NoImage_Pattern1 {
            get {
                return ResourceManager.GetString("Dialog_Err_BGUp_NoImage_Pattern1", resourceCulture);
            }
        }
        
        public static string Dialog_Err_BGUp_NoImage_Pattern2 {
            get {
                return ResourceManager.GetString("Dialog_Err_BGUp_NoImage_Pattern2", resourceCulture);
            }
        }
        
        public static string Dialog_Err_BGUp_SetSize {
            get {
                return ResourceManager.GetString("Dialog_Err_BGUp_SetSize", resourceCulture);
            }
        }
        
        public static string Dialog_Err_ButtonSE_Cancel_NoFile {
            get {
                return ResourceManager.GetString("Dialog_Err_ButtonSE_Cancel_NoFile", resourceCulture);
            }
        }
        
        public static string Dialog_Err_ButtonSE_OK_NoFile {
            get {
                return ResourceManager.GetString("Dialog_Err_ButtonSE_OK_NoFile", resourceCulture);
            }
        }
        
        public static string Dialog_Err_CapturePath {
            get {
                return ResourceManager.GetString("Dialog_Err_CapturePath", resourceCulture);
            }
        }
        
        public static string Dialog_Err_CapturePath_NotFound {
            get {
                return ResourceManager.GetString("Dialog_Err_CapturePath_NotFound", resourceCulture);
            }
        }
        
        public static string Dialog_Err_ConflictDefaultImage {
            get {
                return ResourceManager.GetString("Dialog_Err_ConflictDefaultImage", resourceCulture);
            }
        }
        
        public static string Dialog_Err_ConflictDefaultImage_Long {
            get {
                return ResourceManager.GetString("Dialog_Err_ConflictDefaultImage_Long", resourceCulture);
            }
        }
        
        public static string Dialog_Err_ConflictImage {
            get {
                return ResourceManager.GetString("Dialog_Err_ConflictImage", resourceCulture);
            }
        }
        
        public static string Dialog_Err_ConflictImage_Long {
            get {
                return ResourceManager.GetString("Dialog_Err_ConflictImage_Long", resourceCulture);
            }
        }
        
        public static string Dialog_Err_Convert {
            get {
                return ResourceManager.GetString("Dialog_Err_Convert", resourceCulture);
            }
        }
        
        public static string Dialog_Err_FileNotFound {
            get {
                return ResourceManager.GetString("Dialog_Err_FileNotFound", resourceCulture);
            }
        }
        
        public static string Dialog_Err_Folder_NoImage_Normal {
            get {
                return ResourceManager.GetString("Dialog_Err_Folder_NoImage_Normal", resourceCulture);
            }
        }
        
        public static string Dialog_Err_Folder_NoImage_Open {
            get {
                return ResourceManager.GetString("Dialog_Err_Folder_NoImage_Open", resourceCulture);
            }
        }
        
        public static string Dialog_Err_Format {
            get {
                return ResourceManager.GetString("Dialog_Err_Format", resourceCulture);
            }
        }
        
        public static string Dialog_Err_Format_Long {
            get {
                return ResourceManager.GetString("Dialog_Err_Format_Long", resourceCulture);
            }
        }
        
        public static string Dialog_Err_Format_Parts_Format {
            get {
                return ResourceManager.GetString("Dialog_Err_Format_Parts_Format", resourceCulture);
            }
        }
        
        public static string Dialog_Err_Format_Parts_Height {
            get {
                return ResourceManager.GetString("Dialog_Err_Format_Parts_Height", resourceCulture);
            }
        }
        
        public static string Dialog_Err_Format_Parts_Original {
            get {
                return ResourceManager.GetString("Dialog_Err_Format_Parts_Original", resourceCulture);
            }
        }
        
        public static string Dialog_Err_Format_Parts_Width {
            get {
                return ResourceManager.GetString("Dialog_Err_Format_Parts_Width", resourceCulture);
            }
        }
        
        public static string Dialog_Err_Header {
            get {
                return ResourceManager.GetString("Dialog_Err_Header", resourceCulture);
            }
        }
        
        public static string Dialog_Err_IconBase_NoImage_Normal {
            get {
                return ResourceManager.GetString("Dialog_Err_IconBase_NoImage_Normal", resourceCulture);
            }
        }
        
        public static string Dialog_Err_IconBase_NoImage_Small {
            get {
                return ResourceManager.GetString("Dialog_Err_IconBase_NoImage_Small", resourceCulture);
            }
        }
        
        public static string Dialog_Err_IconTouchSE_Decide_NoFile {
            get {
                return ResourceManager.GetString("Dialog_Err_IconTouchSE_Decide_NoFile", resourceCulture);
            }
        }
        
        public static string Dialog_Err_IconTouchSE_Select_NoFile {
            get {
                return ResourceManager.GetString("Dialog_Err_IconTouchSE_Select_NoFile", resourceCulture);
            }
        }
        
        public static string Dialog_Err_Invalid_ReportFolderName {
            get {
                return ResourceManager.GetString("Dialog_Err_Invalid_ReportFolderName", resourceCulture);
            }
        }
        
        public static string Dialog_Err_Invalid_ReportFolderName_Long {
            get {
                return ResourceManager.GetString("Dialog_Err_Invalid_ReportFolderName_Long", resourceCulture);
            }
        }
        
        public static string Dialog_Err_InvalidFilePath {
            get {
                return ResourceManager.GetString("Dialog_Err_InvalidFilePath", resourceCulture);
            }
        }
        
        public static string Dialog_Err_NewFile {
            get {
                return ResourceManager.GetString("Dialog_Err_NewFile", resourceCulture);
            }
        }
        
        public static string Dialog_Err_NoInput_ReportFolderName {
            get {
                return ResourceManager.GetString("Dialog_Err_NoInput_ReportFolderName", resourceCulture);
            }
        }
        
        public static string Dialog_Err_NoInput_ReportFolderName_Long {
            get {
                return ResourceManager.GetString("Dialog_Err_NoInput_ReportFolderName_Long", resourceCulture);
            }
        }
        
        public static string Dialog_Err_OldToolVersion {
            get {
                return ResourceManager.GetString("Dialog_Err_OldToolVersion", resourceCulture);
            }
        }
        
        public static string Dialog_Err_ProgramNotFound {
            get {
                return ResourceManager.GetString("Dialog_Err_ProgramNotFound", resourceCulture);
            }
        }
        
        public static string Dialog_Err_ScrollSE_NoFile {
            get {
                return ResourceManager.GetString("Dialog_Err_ScrollSE_NoFile", resourceCulture);
            }
        }
        
        public static string Dialog_Err_ShopIcon_NoImage {
            get {
                return ResourceManager.GetString("Dialog_Err_ShopIcon_NoImage", resourceCulture);
            }
        }
        
        public static string Dialog_Err_SleepSE_NoFile {
            get {
                return ResourceManager.GetString("Dialog_Err_SleepSE_NoFile", resourceCulture);
            }
        }
        
        public static string Dialog_Err_Sound_BgmCaption {
            get {
                return ResourceManager.GetString("Dialog_Err_Sound_BgmCaption", resourceCulture);
            }
        }
        
        public static string Dialog_Err_Sound_BgmLowerVolume {
            get {
                return ResourceManager.GetString("Dialog_Err_Sound_BgmLowerVolume", resourceCulture);
            }
        }
        
        public static string Dialog_Err_Sound_BgmLowerVolume_Warning {
            get {
                return ResourceManager.GetString("Dialog_Err_Sound_BgmLowerVolume_Warning", resourceCulture);
            }
        }
        
        public static string Dialog_Err_Sound_BgmNotExistPath {
            get {
                return ResourceManager.GetString("Dialog_Err_Sound_BgmNotExistPath", resourceCulture);
            }
        }
        
        public static string Dialog_Err_Sound_BgmNotLoop {
            get {
                return ResourceManager.GetString("Dialog_Err_Sound_BgmNotLoop", resourceCulture);
            }
        }
        
        public static string Dialog_Err_Sound_BgmNotSetPath {
            get {
                return ResourceManager.GetString("Dialog_Err_Sound_BgmNotSetPath", resourceCulture);
            }
        }
        
        public static string Dialog_Err_Sound_BgmOverVolume {
            get {
                return ResourceManager.GetString("Dialog_Err_Sound_BgmOverVolume", resourceCulture);
            }
        }
        
        public static string Dialog_Err_Sound_BgmOverVolume_Warning {
            get {
                return ResourceManager.GetString("Dialog_Err_Sound_BgmOverVolume_Warning", resourceCulture);
            }
        }
        
        public static string Dialog_Err_Sound_BgmSizeOver {
            get {
                return ResourceManager.GetString("Dialog_Err_Sound_BgmSizeOver", resourceCulture);
            }
        }
        
        public static string Dialog_Err_Sound_BitRateError {
            get {
                return ResourceManager.GetString("Dialog_Err_Sound_BitRateError", resourceCulture);
            }
        }
        
        public static string Dialog_Err_Sound_DesideSeSecOver {
            get {
                return ResourceManager.GetString("Dialog_Err_Sound_DesideSeSecOver", resourceCulture);
            }
        }
        
        public static string Dialog_Err_Sound_NotSupportedWav {
            get {
                return ResourceManager.GetString("Dialog_Err_Sound_NotSupportedWav", resourceCulture);
            }
        }
        
        public static string Dialog_Err_Sound_NotWav {
            get {
                return ResourceManager.GetString("Dialog_Err_Sound_NotWav", resourceCulture);
            }
        }
        
        public static string Dialog_Err_Sound_OverChannel {
            get {
                return ResourceManager.GetString("Dialog_Err_Sound_OverChannel", resourceCulture);
            }
        }
        
        public static string Dialog_Err_Sound_SampleRateError {
            get {
                return ResourceManager.GetString("Dialog_Err_Sound_SampleRateError", resourceCulture);
            }
        }
        
        public static string Dialog_Err_Sound_SeCaption {
            get {
                return ResourceManager.GetString("Dialog_Err_Sound_SeCaption", resourceCulture);
            }
        }
        
        public static string Dialog_Err_Sound_SeHasLoop {
            get {
                return ResourceManager.GetString("Dialog_Err_Sound_SeHasLoop", resourceCulture);
            }
        }
        
        public static string Dialog_Err_Sound_SeNotExistPath {
            get {
                return ResourceManager.GetString("Dialog_Err_Sound_SeNotExistPath", resourceCulture);
            }
        }
        
        public static string Dialog_Err_Sound_SeNotSetPath {
            get {
                return ResourceManager.GetString("Dialog_Err_Sound_SeNotSetPath", resourceCulture);
            }
        }
        
        public static string Dialog_Err_Sound_SeSizeOver {
            get {
                return ResourceManager.GetString("Dialog_Err_Sound_SeSizeOver", resourceCulture);
            }
        }
        
        public static string Dialog_Err_Tail {
            get {
                return ResourceManager.GetString("Dialog_Err_Tail", resourceCulture);
            }
        }
        
        public static string Dialog_Export_Finish {
            get {
                return ResourceManager.GetString("Dialog_Export_Finish", resourceCulture);
            }
        }
        
        public static string Dialog_Export_OverwriteDirectory {
            get {
                return ResourceManager.GetString("Dialog_Export_OverwriteDirectory", resourceCulture);
            }
        }
        
        public static string Dialog_Export_SetPath {
            get {
                return ResourceManager.GetString("Dialog_Export_SetPath", resourceCulture);
            }
        }
        
        public static string Dialog_NewFile_CheckOpen {
            get {
                return ResourceManager.GetString("Dialog_NewFile_CheckOpen", resourceCulture);
            }
        }
        
        public static string Dialog_NewFile_SaveTheme {
            get {
                return ResourceManager.GetString("Dialog_NewFile_SaveTheme", resourceCulture);
            }
        }
        
        public static string Dialog_Open_Theme {
            get {
                return ResourceManager.GetString("Dialog_Open_Theme", resourceCulture);
            }
        }
        
        public static string Dialog_OpenFile_CheckOpen2 {
            get {
                return ResourceManager.GetString("Dialog_OpenFile_CheckOpen2", resourceCulture);
            }
        }
        
        public static string Dialog_OpenFile_SaveTheme {
            get {
                return ResourceManager.GetString("Dialog_OpenFile_SaveTheme", resourceCulture);
            }
        }
        
        public static string Dialog_PleaseWait {
            get {
                return ResourceManager.GetString("Dialog_PleaseWait", resourceCulture);
            }
        }
        
        public static string Dialog_Quit_CheckQuit {
            get {
                return ResourceManager.GetString("Dialog_Quit_CheckQuit", resourceCulture);
            }
        }
        
        public static string Dialog_Sound_AudioBgmVolumeMin {
            get {
                return ResourceManager.GetString("Dialog_Sound_AudioBgmVolumeMin", resourceCulture);
            }
        }
        
        public static string Dialog_Sound_AudioBgmVolumeTitile {
            get {
                return ResourceManager.GetString("Dialog_Sound_AudioBgmVolumeTitile", resourceCulture);
            }
        }
        
        public static string Dialog_Sound_AutoBgmVolume {
            get {
                return ResourceManager.GetString("Dialog_Sound_AutoBgmVolume", resourceCulture);
            }
        }
        
        public static string Focus_About {
            get {
                return ResourceManager.GetString("Focus_About", resourceCulture);
            }
        }
        
        public static string Focus_Color {
            get {
                return ResourceManager.GetString("Focus_Color", resourceCulture);
            }
        }
        
        public static string Focus_Color_About {
            get {
                return ResourceManager.GetString("Focus_Color_About", resourceCulture);
            }
        }
        
        public static string Focus_Default_About {
            get {
                return ResourceManager.GetString("Focus_Default_About", resourceCulture);
            }
        }
        
        public static string Focus_Name {
            get {
                return ResourceManager.GetString("Focus_Name", resourceCulture);
            }
        }
        
        public static string Folder_About {
            get {
                return ResourceManager.GetString("Folder_About", resourceCulture);
            }
        }
        
        public static string Folder_Default_About {
            get {
                return ResourceManager.GetString("Folder_Default_About", resourceCulture);
            }
        }
        
        public static string Folder_Image_About {
            get {
                return ResourceManager.GetString("Folder_Image_About", resourceCulture);
            }
        }
        
        public static string Folder_Image_Banner {
            get {
                return ResourceManager.GetString("Folder_Image_Banner", resourceCulture);
            }
        }
        
        public static string Folder_Image_Banner_About {
            get {
                return ResourceManager.GetString("Folder_Image_Banner_About", resourceCulture);
            }
        }
        
        public static string Folder_Image_Normal {
            get {
                return ResourceManager.GetString("Folder_Image_Normal", resourceCulture);
            }
        }
        
        public static string Folder_Image_Normal_Format {
            get {
                return ResourceManager.GetString("Folder_Image_Normal_Format", resourceCulture);
            }
        }
        
        public static string Folder_Image_Open {
            get {
                return ResourceManager.GetString("Folder_Image_Open", resourceCulture);
            }
        }
        
        public static string Folder_Image_Open_Format {
            get {
                return ResourceManager.GetString("Folder_Image_Open_Format", resourceCulture);
            }
        }
        
        public static string Folder_Name {
            get {
                return ResourceManager.GetString("Folder_Name", resourceCulture);
            }
        }
        
        public static string FolderPlate_About {
            get {
                return ResourceManager.GetString("FolderPlate_About", resourceCulture);
            }
        }
        
        public static string FolderPlate_Color_About {
            get {
                return ResourceManager.GetString("FolderPlate_Color_About", resourceCulture);
            }
        }
        
        public static string FolderPlate_Color_Close {
            get {
                return ResourceManager.GetString("FolderPlate_Color_Close", resourceCulture);
            }
        }
        
        public static string FolderPlate_Color_Plate {
            get {
                return ResourceManager.GetString("FolderPlate_Color_Plate", resourceCulture);
            }
        }
        
        public static string FolderPlate_Default_About {
            get {
                return ResourceManager.GetString("FolderPlate_Default_About", resourceCulture);
            }
        }
        
        public static string FolderPlate_Name {
            get {
                return ResourceManager.GetString("FolderPlate_Name", resourceCulture);
            }
        }
        
        public static string IconBase_About {
            get {
                return ResourceManager.GetString("IconBase_About", resourceCulture);
            }
        }
        
        public static string IconBase_Default_About {
            get {
                return ResourceManager.GetString("IconBase_Default_About", resourceCulture);
            }
        }
        
        public static string IconBase_Image_About {
            get {
                return ResourceManager.GetString("IconBase_Image_About", resourceCulture);
            }
        }
        
        public static string IconBase_Image_InFolder {
            get {
                return ResourceManager.GetString("IconBase_Image_InFolder", resourceCulture);
            }
        }
        
        public static string IconBase_Image_InFolder_About {
            get {
                return ResourceManager.GetString("IconBase_Image_InFolder_About", resourceCulture);
            }
        }
        
        public static string IconBase_Image_Normal {
            get {
                return ResourceManager.GetString("IconBase_Image_Normal", resourceCulture);
            }
        }
        
        public static string IconBase_Image_Normal_Format {
            get {
                return ResourceManager.GetString("IconBase_Image_Normal_Format", resourceCulture);
            }
        }
        
        public static string IconBase_Image_Small {
            get {
                return ResourceManager.GetString("IconBase_Image_Small", resourceCulture);
            }
        }
        
        public static string IconBase_Image_Small_Format {
            get {
                return ResourceManager.GetString("IconBase_Image_Small_Format", resourceCulture);
            }
        }
        
        public static string IconBase_Name {
            get {
                return ResourceManager.GetString("IconBase_Name", resourceCulture);
            }
        }
        
        public static string IconTouchSE_About {
            get {
                return ResourceManager.GetString("IconTouchSE_About", resourceCulture);
            }
        }
        
        public static string IconTouchSE_Decide_Default {
            get {
                return ResourceManager.GetString("IconTouchSE_Decide_Default", resourceCulture);
            }
        }
        
        public static string IconTouchSE_Decide_Name {
            get {
                return ResourceManager.GetString("IconTouchSE_Decide_Name", resourceCulture);
            }
        }
        
        public static string IconTouchSE_Name {
            get {
                return ResourceManager.GetString("IconTouchSE_Name", resourceCulture);
            }
        }
        
        public static string IconTouchSE_Select_Default {
            get {
                return ResourceManager.GetString("IconTouchSE_Select_Default", resourceCulture);
            }
        }
        
        public static string IconTouchSE_Select_Name {
            get {
                return ResourceManager.GetString("IconTouchSE_Select_Name", resourceCulture);
            }
        }
        
        public static string Info_Name {
            get {
                return ResourceManager.GetString("Info_Name", resourceCulture);
            }
        }
        
        public static string InfoThemeIcon_About {
            get {
                return ResourceManager.GetString("InfoThemeIcon_About", resourceCulture);
            }
        }
        
        public static string InfoThemeIcon_Format {
            get {
                return ResourceManager.GetString("InfoThemeIcon_Format", resourceCulture);
            }
        }
        
        public static string InfoThemeIcon_Name {
            get {
                return ResourceManager.GetString("InfoThemeIcon_Name", resourceCulture);
            }
        }
        
        public static string InfoThemeProjectSetting_About {
            get {
                return ResourceManager.GetString("InfoThemeProjectSetting_About", resourceCulture);
            }
        }
        
        public static string InfoThemeProjectSetting_CodeName {
            get {
                return ResourceManager.GetString("InfoThemeProjectSetting_CodeName", resourceCulture);
            }
        }
        
        public static string InfoThemeProjectSetting_CodeName_Format {
            get {
                return ResourceManager.GetString("InfoThemeProjectSetting_CodeName_Format", resourceCulture);
            }
        }
        
        public static string InfoThemeProjectSetting_CompanyName {
            get {
                return ResourceManager.GetString("InfoThemeProjectSetting_CompanyName", resourceCulture);
            }
        }
        
        public static string InfoThemeProjectSetting_CompanyName_Format {
            get {
                return ResourceManager.GetString("InfoThemeProjectSetting_CompanyName_Format", resourceCulture);
            }
        }
        
        public static string InfoThemeProjectSetting_Name {
            get {
                return ResourceManager.GetString("InfoThemeProjectSetting_Name", resourceCulture);
            }
        }
        
        public static string InfoThemeProjectSetting_ReportDate {
            get {
                return ResourceManager.GetString("InfoThemeProjectSetting_ReportDate", resourceCulture);
            }
        }
        
        public static string InfoThemeProjectSetting_ReportDate_Format {
            get {
                return ResourceManager.GetString("InfoThemeProjectSetting_ReportDate_Format", resourceCulture);
            }
        }
        
        public static string LRButton_About {
            get {
                return ResourceManager.GetString("LRButton_About", resourceCulture);
            }
        }
        
        public static string LRButton_Color_Arrow {
            get {
                return ResourceManager.GetString("LRButton_Color_Arrow", resourceCulture);
            }
        }
        
        public static string LRButton_Color_Base {
            get {
                return ResourceManager.GetString("LRButton_Color_Base", resourceCulture);
            }
        }
        
        public static string LRButton_Default_About {
            get {
                return ResourceManager.GetString("LRButton_Default_About", resourceCulture);
            }
        }
        
        public static string LRButton_Name {
            get {
                return ResourceManager.GetString("LRButton_Name", resourceCulture);
            }
        }
        
        public static string Menu_Capture {
            get {
                return ResourceManager.GetString("Menu_Capture", resourceCulture);
            }
        }
        
        public static string Menu_CaptureSet {
            get {
                return ResourceManager.GetString("Menu_CaptureSet", resourceCulture);
            }
        }
        
        public static string Menu_Export {
            get {
                return ResourceManager.GetString("Menu_Export", resourceCulture);
            }
        }
        
        public static string Menu_Preview {
            get {
                return ResourceManager.GetString("Menu_Preview", resourceCulture);
            }
        }
        
        public static string MenuItem_About {
            get {
                return ResourceManager.GetString("MenuItem_About", resourceCulture);
            }
        }
        
        public static string MenuItem_Close {
            get {
                return ResourceManager.GetString("MenuItem_Close", resourceCulture);
            }
        }
        
        public static string MenuItem_Export {
            get {
                return ResourceManager.GetString("MenuItem_Export", resourceCulture);
            }
        }
        
        public static string MenuItem_File {
            get {
                return ResourceManager.GetString("MenuItem_File", resourceCulture);
            }
        }
        
        public static string MenuItem_Help {
            get {
                return ResourceManager.GetString("MenuItem_Help", resourceCulture);
            }
        }
        
        public static string MenuItem_New {
            get {
                return ResourceManager.GetString("MenuItem_New", resourceCulture);
            }
        }
        
        public static string MenuItem_Open {
            get {
                return ResourceManager.GetString("MenuItem_Open", resourceCulture);
            }
        }
        
        public static string MenuItem_OpenHelp {
            get {
                return ResourceManager.GetString("MenuItem_OpenHelp", resourceCulture);
            }
        }
        
        public static string MenuItem_OpenRecent {
            get {
                return ResourceManager.GetString("MenuItem_OpenRecent", resourceCulture);
            }
        }
        
        public static string MenuItem_Preview {
            get {
                return ResourceManager.GetString("MenuItem_Preview", resourceCulture);
            }
        }
        
        public static string MenuItem_PreviewSettings {
            get {
                return ResourceManager.GetString("MenuItem_PreviewSettings", resourceCulture);
            }
        }
        
        public static string MenuItem_Quit {
            get {
                return ResourceManager.GetString("MenuItem_Quit", resourceCulture);
            }
        }
        
        public static string MenuItem_Save {
            get {
                return ResourceManager.GetString("MenuItem_Save", resourceCulture);
            }
        }
        
        public static string MenuItem_SaveAs {
            get {
                return ResourceManager.GetString("MenuItem_SaveAs", resourceCulture);
            }
        }
        
        public static string MenuItem_Settings {
            get {
                return ResourceManager.GetString("MenuItem_Settings", resourceCulture);
            }
        }
        
        public static string MenuItem_StartPreview {
            get {
                return ResourceManager.GetString("MenuItem_StartPreview", resourceCulture);
            }
        }
        
        public static string PreviewSet_BGOnly {
            get {
                return ResourceManager.GetString("PreviewSet_BGOnly", resourceCulture);
            }
        }
        
        public static string PreviewSet_BGOnly_About {
            get {
                return ResourceManager.GetString("PreviewSet_BGOnly_About", resourceCulture);
            }
        }
        
        public static string PreviewSet_ButtonTouch {
            get {
                return ResourceManager.GetString("PreviewSet_ButtonTouch", resourceCulture);
            }
        }
        
        public static string PreviewSet_ButtonTouch_About {
            get {
                return ResourceManager.GetString("PreviewSet_ButtonTouch_About", resourceCulture);
            }
        }
        
        public static string PreviewSet_FolderMove {
            get {
                return ResourceManager.GetString("PreviewSet_FolderMove", resourceCulture);
            }
        }
        
        public static string PreviewSet_FolderMove_About {
            get {
                return ResourceManager.GetString("PreviewSet_FolderMove_About", resourceCulture);
            }
        }
        
        public static string PreviewSet_FolderOpen {
            get {
                return ResourceManager.GetString("PreviewSet_FolderOpen", resourceCulture);
            }
        }
        
        public static string PreviewSet_FolderOpen_About {
            get {
                return ResourceManager.GetString("PreviewSet_FolderOpen_About", resourceCulture);
            }
        }
        
        public static string PreviewSet_FolderPlate {
            get {
                return ResourceManager.GetString("PreviewSet_FolderPlate", resourceCulture);
            }
        }
        
        public static string PreviewSet_FolderPlate_About {
            get {
                return ResourceManager.GetString("PreviewSet_FolderPlate_About", resourceCulture);
            }
        }
        
        public static string PreviewSet_IconColumn {
            get {
                return ResourceManager.GetString("PreviewSet_IconColumn", resourceCulture);
            }
        }
        
        public static string PreviewSet_IconColumn_1 {
            get {
                return ResourceManager.GetString("PreviewSet_IconColumn_1", resourceCulture);
            }
        }
        
        public static string PreviewSet_IconColumn_2 {
            get {
                return ResourceManager.GetString("PreviewSet_IconColumn_2", resourceCulture);
            }
        }
        
        public static string PreviewSet_IconColumn_3 {
            get {
                return ResourceManager.GetString("PreviewSet_IconColumn_3", resourceCulture);
            }
        }
        
        public static string PreviewSet_IconColumn_4 {
            get {
                return ResourceManager.GetString("PreviewSet_IconColumn_4", resourceCulture);
            }
        }
        
        public static string PreviewSet_IconColumn_5 {
            get {
                return ResourceManager.GetString("PreviewSet_IconColumn_5", resourceCulture);
            }
        }
        
        public static string PreviewSet_IconColumn_6 {
            get {
                return ResourceManager.GetString("PreviewSet_IconColumn_6", resourceCulture);
            }
        }
        
        public static string PreviewSet_IconLess {
            get {
                return ResourceManager.GetString("PreviewSet_IconLess", resourceCulture);
            }
        }
        
        public static string PreviewSet_IconLess_About {
            get {
                return ResourceManager.GetString("PreviewSet_IconLess_About", resourceCulture);
            }
        }
        
        public static string PreviewSet_IconMore {
            get {
                return ResourceManager.GetString("PreviewSet_IconMore", resourceCulture);
            }
        }
        
        public static string PreviewSet_IconMore_About {
            get {
                return ResourceManager.GetString("PreviewSet_IconMore_About", resourceCulture);
            }
        }
        
        public static string PreviewSet_IconMove {
            get {
                return ResourceManager.GetString("PreviewSet_IconMove", resourceCulture);
            }
        }
        
        public static string PreviewSet_IconMove_About {
            get {
                return ResourceManager.GetString("PreviewSet_IconMove_About", resourceCulture);
            }
        }
        
        public static string PreviewSet_Name {
            get {
                return ResourceManager.GetString("PreviewSet_Name", resourceCulture);
            }
        }
        
        public static string PreviewSet_Pause {
            get {
                return ResourceManager.GetString("PreviewSet_Pause", resourceCulture);
            }
        }
        
        public static string PreviewSet_Pause_About {
            get {
                return ResourceManager.GetString("PreviewSet_Pause_About", resourceCulture);
            }
        }
        
        public static string PreviewSet_Slide {
            get {
                return ResourceManager.GetString("PreviewSet_Slide", resourceCulture);
            }
        }
        
        public static string PreviewSet_Slide_About {
            get {
                return ResourceManager.GetString("PreviewSet_Slide_About", resourceCulture);
            }
        }
        
        public static string PreviewSet_Thumbnail {
            get {
                return ResourceManager.GetString("PreviewSet_Thumbnail", resourceCulture);
            }
        }
        
        public static string PreviewSet_Thumbnail_About {
            get {
                return ResourceManager.GetString("PreviewSet_Thumbnail_About", resourceCulture);
            }
        }
        
        public static string PreviewSet_Ticker {
            get {
                return ResourceManager.GetString("PreviewSet_Ticker", resourceCulture);
            }
        }
        
        public static string PreviewSet_Ticker_About {
            get {
                return ResourceManager.GetString("PreviewSet_Ticker_About", resourceCulture);
            }
        }
        
        public static string PreviewSet_VisibleImageID {
            get {
                return ResourceManager.GetString("PreviewSet_VisibleImageID", resourceCulture);
            }
        }
        
        public static string PreviewSet_VisibleImageID_1 {
            get {
                return ResourceManager.GetString("PreviewSet_VisibleImageID_1", resourceCulture);
            }
        }
        
        public static string PreviewSet_VisibleImageID_2 {
            get {
                return ResourceManager.GetString("PreviewSet_VisibleImageID_2", resourceCulture);
            }
        }
        
        public static string PreviewSet_VisibleImageID_3 {
            get {
                return ResourceManager.GetString("PreviewSet_VisibleImageID_3", resourceCulture);
            }
        }
        
        public static string RecommendRow_About {
            get {
                return ResourceManager.GetString("RecommendRow_About", resourceCulture);
            }
        }
        
        public static string RecommendRow_Default_About {
            get {
                return ResourceManager.GetString("RecommendRow_Default_About", resourceCulture);
            }
        }
        
        public static string RecommendRow_Name {
            get {
                return ResourceManager.GetString("RecommendRow_Name", resourceCulture);
            }
        }
        
        public static string ScrollSE_About {
            get {
                return ResourceManager.GetString("ScrollSE_About", resourceCulture);
            }
        }
        
        public static string ScrollSE_Default {
            get {
                return ResourceManager.GetString("ScrollSE_Default", resourceCulture);
            }
        }
        
        public static string ScrollSE_Name {
            get {
                return ResourceManager.GetString("ScrollSE_Name", resourceCulture);
            }
        }
        
        public static string ScrollSE_Pitch {
            get {
                return ResourceManager.GetString("ScrollSE_Pitch", resourceCulture);
            }
        }
        
        public static string ScrollSE_Pitch_About {
            get {
                return ResourceManager.GetString("ScrollSE_Pitch_About", resourceCulture);
            }
        }
        
        public static string ScrollSE_Pitch_Name {
            get {
                return ResourceManager.GetString("ScrollSE_Pitch_Name", resourceCulture);
            }
        }
        
        public static string ScrollSE_StopFrame {
            get {
                return ResourceManager.GetString("ScrollSE_StopFrame", resourceCulture);
            }
        }
        
        public static string ScrollSE_StopFrame_About {
            get {
                return ResourceManager.GetString("ScrollSE_StopFrame_About", resourceCulture);
            }
        }
        
        public static string ScrollSE_StopFrame_Name {
            get {
                return ResourceManager.GetString("ScrollSE_StopFrame_Name", resourceCulture);
            }
        }
        
        public static string ScrollSE_Volume {
            get {
                return ResourceManager.GetString("ScrollSE_Volume", resourceCulture);
            }
        }
        
        public static string ScrollSE_Volume_About {
            get {
                return ResourceManager.GetString("ScrollSE_Volume_About", resourceCulture);
            }
        }
        
        public static string ScrollSE_Volume_Name {
            get {
                return ResourceManager.GetString("ScrollSE_Volume_Name", resourceCulture);
            }
        }
        
        public static System.IO.UnmanagedMemoryStream SE_CTR_COMMON_BUTTON {
            get {
                return ResourceManager.GetStream("SE_CTR_COMMON_BUTTON", resourceCulture);
            }
        }
        
        public static System.IO.UnmanagedMemoryStream SE_CTR_COMMON_RETURN {
            get {
                return ResourceManager.GetStream("SE_CTR_COMMON_RETURN", resourceCulture);
            }
        }
        
        public static System.IO.UnmanagedMemoryStream SE_CTR_HOME_ICON_SCROLL {
            get {
                return ResourceManager.GetStream("SE_CTR_HOME_ICON_SCROLL", resourceCulture);
            }
        }
        
        public static System.IO.UnmanagedMemoryStream SE_CTR_HOME_ICON_SELECT {
            get {
                return ResourceManager.GetStream("SE_CTR_HOME_ICON_SELECT", resourceCulture);
            }
        }
        
        public static System.IO.UnmanagedMemoryStream SE_CTR_HOME_NONE {
            get {
                return ResourceManager.GetStream("SE_CTR_HOME_NONE", resourceCulture);
            }
        }
        
        public static System.IO.UnmanagedMemoryStream SE_CTR_HOME_START {
            get {
                return ResourceManager.GetStream("SE_CTR_HOME_START", resourceCulture);
            }
        }
        
        public static string Setting_Language {
            get {
                return ResourceManager.GetString("Setting_Language", resourceCulture);
            }
        }
        
        public static string Setting_Language_EN {
            get {
                return ResourceManager.GetString("Setting_Language_EN", resourceCulture);
            }
        }
        
        public static string Setting_Language_JP {
            get {
                return ResourceManager.GetString("Setting_Language_JP", resourceCulture);
            }
        }
        
        public static string Setting_Name {
            get {
                return ResourceManager.GetString("Setting_Name", resourceCulture);
            }
        }
        
        public static string SettingButton_About {
            get {
                return ResourceManager.GetString("SettingButton_About", resourceCulture);
            }
        }
        
        public static string SettingButton_Color_Base {
            get {
                return ResourceManager.GetString("SettingButton_Color_Base", resourceCulture);
            }
        }
        
        public static string SettingButton_Color_Pict {
            get {
                return ResourceManager.GetString("SettingButton_Color_Pict", resourceCulture);
            }
        }
        
        public static string SettingButton_Default_About {
            get {
                return ResourceManager.GetString("SettingButton_Default_About", resourceCulture);
            }
        }
        
        public static string SettingButton_Name {
            get {
                return ResourceManager.GetString("SettingButton_Name", resourceCulture);
            }
        }
        
        public static string SleepSE_About {
            get {
                return ResourceManager.GetString("SleepSE_About", resourceCulture);
            }
        }
        
        public static string SleepSE_Name {
            get {
                return ResourceManager.GetString("SleepSE_Name", resourceCulture);
            }
        }
        
        public static string SleepSE_NoUse {
            get {
                return ResourceManager.GetString("SleepSE_NoUse", resourceCulture);
            }
        }
        
        public static string Sound_AutoVolume {
            get {
                return ResourceManager.GetString("Sound_AutoVolume", resourceCulture);
            }
        }
        
        public static string Sound_Name {
            get {
                return ResourceManager.GetString("Sound_Name", resourceCulture);
            }
        }
        
        public static string Theme_NoName {
            get {
                return ResourceManager.GetString("Theme_NoName", resourceCulture);
            }
        }
        
        public static string Ticker_About {
            get {
                return ResourceManager.GetString("Ticker_About", resourceCulture);
            }
        }
        
        public static string Ticker_Color_BannerText {
            get {
                return ResourceManager.GetString("Ticker_Color_BannerText", resourceCulture);
            }
        }
        
        public static string Ticker_Color_BannerText_About {
            get {
                return ResourceManager.GetString("Ticker_Color_BannerText_About", resourceCulture);
            }
        }
        
        public static string Ticker_Color_CameraBase {
            get {
                return ResourceManager.GetString("Ticker_Color_CameraBase", resourceCulture);
            }
        }
        
        public static string Ticker_Default_About {
            get {
                return ResourceManager.GetString("Ticker_Default_About", resourceCulture);
            }
        }
        
        public static string Ticker_Name {
            get {
                return ResourceManager.GetString("Ticker_Name", resourceCulture);
            }
        }
        
        public static string TitleBalloon_About {
            get {
                return ResourceManager.GetString("TitleBalloon_About", resourceCulture);
            }
        }
        
        public static string TitleBalloon_Default_About {
            get {
                return ResourceManager.GetString("TitleBalloon_Default_About", resourceCulture);
            }
        }
        
        public static string TitleBalloon_Invisible {
            get {
                return ResourceManager.GetString("TitleBalloon_Invisible", resourceCulture);
            }
        }
        
        public static string TitleBalloon_Name {
            get {
                return ResourceManager.GetString("TitleBalloon_Name", resourceCulture);
            }
        }
    }
}
