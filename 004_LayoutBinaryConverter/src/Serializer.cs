namespace VALLELIO.LayoutBinaryConverter.Serializer
{
    /// <summary>
    /// The XML namespace of the layout (.clyt) and animation (.clan) files; the schema classes map
    /// their elements into it.
    /// </summary>
    public static class XmlNames
    {
        public const string LayoutEditor = "http://www.nintendo.co.jp/VALLELIO/LayoutEditor";
    }
}
