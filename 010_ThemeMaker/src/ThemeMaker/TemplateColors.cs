/*
 * Holds a replaceable list of template colors and finds one by exact key name, returning the first
 * match or null.
 */
using System.Linq;
using System.Collections.ObjectModel;

namespace ThemeMaker
{
    public partial class TemplateColors
    {
        private ObservableCollection<TemplateColor> _TemplateColorList;
        public ObservableCollection<TemplateColor> TemplateColorList
        {
            get
            {
                return _TemplateColorList;
            }
            set
            {
                _TemplateColorList = value;
            }
        }
        public TemplateColor SearchTemplateColor(string keyName)
        {
            // Returns on the first match in list order, so later entries with a duplicate key name
            // are never reached.
            foreach (var TemplateColorValue in TemplateColorList.Where(x => x.KeyName == keyName))
            {
                return TemplateColorValue;
            }
            // Reached when nothing matches, including an empty list.
            return null;
        }
    }
}
