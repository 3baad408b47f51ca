using ThemeMaker.Views;

namespace ThemeMaker
{
    /// <summary>
    /// Makes the preview of the theme: LayoutManager writes the themed menu layouts (the _00 copies
    /// of the DEMO layouts). Showing and capturing them needs the external layout viewer, which is
    /// not part of this repository: those calls are plain stand-ins that do nothing.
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

        public void CaptureReportImage(ref Theme theme, string filePathBase) { }
        public void OpenPreview() { }
        public void ClosePreview() { }
        public void ReloadPreviewImage() { }
        public void ReloadPreviewWithDynamicLayout() { }
        public void ChangePreviewAnimationParam(int animType) { }
        public void ChangePreviewPositionPaneParam(string paneName, int x, int y) { }
        public void Capture(string captureFolderPath, int animationNum) { }
    }
}
