using ThemeMaker.Views;

namespace ThemeMaker
{
    /// <summary>
    /// Makes the preview of the theme: LayoutManager writes the themed menu layouts (the _00 copies
    /// of the DEMO layouts). Showing and capturing them needs the external layout viewer, which is
    /// not part of this repository: those calls are plain stand-ins that do nothing, except that
    /// CaptureReportImage writes blank screens where the viewer's capture would be.
    /// </summary>
    class PreviewMaker
    {
        public RootWindow rootWindow;

        public void MakePreview(ref Theme theme)
        {
            LayoutManager layoutManager = new LayoutManager();
            layoutManager.rootWindow = rootWindow;
            layoutManager.setThemeInfo(theme);
            if (layoutManager.changeLayout())
            {
                theme.IsFirstConvert = false;
                theme.IsUpChanged = false;
                theme.IsDownChanged = false;
            }
        }

        /// <summary>
        /// Writes the upper (400x240) and lower (320x240) screen as filePathBase + "_upper.bmp" and
        /// "_lower.bmp", blank, as the viewer's plain stand-in.
        /// </summary>
        public void CaptureReportImage(ref Theme theme, string filePathBase)
        {
            SaveBlankBmp(filePathBase + "_upper.bmp", 400, 240);
            SaveBlankBmp(filePathBase + "_lower.bmp", 320, 240);
        }

        static void SaveBlankBmp(string filePath, int width, int height)
        {
            using (var bitmap = new System.Drawing.Bitmap(width, height, System.Drawing.Imaging.PixelFormat.Format24bppRgb))
            {
                bitmap.Save(filePath, System.Drawing.Imaging.ImageFormat.Bmp);
            }
        }

        public void OpenPreview() { }
        public void ClosePreview() { }
        public void ReloadPreviewImage() { }
        public void ReloadPreviewWithDynamicLayout() { }
        public void ChangePreviewAnimationParam(int animType) { }
        public void ChangePreviewPositionPaneParam(string paneName, int x, int y) { }
        public void Capture(string captureFolderPath, int animationNum) { }
    }
}
