using System.Xml.Serialization;

namespace ThemeMaker
{
    public partial class TemplateColors
    {
    }
}
