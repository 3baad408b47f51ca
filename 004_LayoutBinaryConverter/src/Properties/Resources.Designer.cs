namespace VALLELIO.LayoutBinaryConverter.Properties
{
    using System.Globalization;
    using System.Resources;

    /// <summary>
    /// The message texts of Resources.resx.
    /// </summary>
    internal class Resources
    {
        private static ResourceManager resourceMan;

        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new ResourceManager("VALLELIO.LayoutBinaryConverter.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        internal static CultureInfo Culture { get; set; }

        private static string Get(string name)
        {
            return ResourceManager.GetString(name, Culture);
        }

        internal static string ErrorEmptyData { get { return Get("ErrorEmptyData"); } }
        internal static string ErrorFileVersion { get { return Get("ErrorFileVersion"); } }
        internal static string ErrorInvalidLayoutFileName { get { return Get("ErrorInvalidLayoutFileName"); } }
        internal static string ErrorInvalidAnimationFileName { get { return Get("ErrorInvalidAnimationFileName"); } }
        internal static string ErrorInvalidPaneName { get { return Get("ErrorInvalidPaneName"); } }
        internal static string ErrorInvalidGroupName { get { return Get("ErrorInvalidGroupName"); } }
        internal static string ErrorInvalidUserData { get { return Get("ErrorInvalidUserData"); } }
        internal static string ErrorInvalidMaterialName { get { return Get("ErrorInvalidMaterialName"); } }
        internal static string ErrorInvalidFileName { get { return Get("ErrorInvalidFileName"); } }
        internal static string ErrorInvalidTextureFileName { get { return Get("ErrorInvalidTextureFileName"); } }
        internal static string ErrorInvalidFontFileName { get { return Get("ErrorInvalidFontFileName"); } }
        internal static string ErrorSamePaneNameExist { get { return Get("ErrorSamePaneNameExist"); } }
        internal static string ErrorSameTexFileNameExist { get { return Get("ErrorSameTexFileNameExist"); } }
        internal static string ErrorSameFontFileNameExist { get { return Get("ErrorSameFontFileNameExist"); } }
        internal static string ErrorSameMaterialNameExist { get { return Get("ErrorSameMaterialNameExist"); } }
        internal static string ErrorSameUserDataNameExist { get { return Get("ErrorSameUserDataNameExist"); } }
        internal static string ErrorTexFileNameNotFound { get { return Get("ErrorTexFileNameNotFound"); } }
        internal static string ErrorFontFileNameNotFound { get { return Get("ErrorFontFileNameNotFound"); } }
        internal static string ErrorMissingFrameTexture { get { return Get("ErrorMissingFrameTexture"); } }
        internal static string ErrorCantUseTexFilter { get { return Get("ErrorCantUseTexFilter"); } }
        internal static string ErrorCanUseTextAlignment { get { return Get("ErrorCanUseTextAlignment"); } }
        internal static string ErrorCantUserExtUserData { get { return Get("ErrorCantUserExtUserData"); } }
        internal static string ErrorUnknownUserDataType { get { return Get("ErrorUnknownUserDataType"); } }
        internal static string ErrorUserDataNum { get { return Get("ErrorUserDataNum"); } }
        internal static string ErrorUserDataItemFormat { get { return Get("ErrorUserDataItemFormat"); } }
        internal static string ErrorUserDataItemNum { get { return Get("ErrorUserDataItemNum"); } }
        internal static string ErrorOutOfRangeAnimTexPatternTarget { get { return Get("ErrorOutOfRangeAnimTexPatternTarget"); } }
        internal static string ErrorInvalidTexPatternKeyType { get { return Get("ErrorInvalidTexPatternKeyType"); } }
        internal static string ErrorUnknownAnimationType { get { return Get("ErrorUnknownAnimationType"); } }
        internal static string ErrorInvalidVisibilityKeyType { get { return Get("ErrorInvalidVisibilityKeyType"); } }
        internal static string ErrorIncludeGroupName { get { return Get("ErrorIncludeGroupName"); } }
        internal static string ErrorCantUserAnimationShare { get { return Get("ErrorCantUserAnimationShare"); } }
        internal static string ErrorIncorrectFrameRange { get { return Get("ErrorIncorrectFrameRange"); } }
        internal static string ErrorInvalidAnimSecTagName { get { return Get("ErrorInvalidAnimSecTagName"); } }
        internal static string ErrorInvalidAnimTarget { get { return Get("ErrorInvalidAnimTarget"); } }
    }
}
