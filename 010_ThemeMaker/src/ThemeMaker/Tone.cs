/*
 * Holds only a name string, stored exactly as given with no parsing or checks.
 */
namespace ThemeMaker
{
    public class Tone
    {
        private string _name;

        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                _name = value;
            }
        }

    }
}
