using System.Xml.Serialization;

namespace ThemeMaker
{
    public partial class TemplateColors
    {
        /// <summary>
        /// Reads a template list written by XmlSerializer, such as the TemplateColors.xml that ships
        /// beside the program.
        /// </summary>
        public static TemplateColors Load(string filePath)
        {
            using (var stream = System.IO.File.OpenRead(filePath))
            {
                return (TemplateColors)new XmlSerializer(typeof(TemplateColors)).Deserialize(stream);
            }
        }
    }
}
