/*
 * Editable base for keyed metadata that reports Key changes through PropertyChanged and leaves
 * cloning and copying to subclasses. Its own key field replaces the base one, and the inherited
 * equality and hash still use it because they read the virtual Key.
 */
using System.ComponentModel;
using System.Xml.Serialization;

namespace BraraTia.ToolDevelopmentKit.Xml
{
    public abstract class EditMetaDataXml : ArrayMetaDataXml, IMetaData
    {
        public event PropertyChangedEventHandler PropertyChanged;

        string _key;

        public override string Key
        {
            get { return _key; }
            set
            {
                // Assigning an equal key raises nothing.
                if (_key != value)
                {
                    _key = value;
                    OnPropertyChanged("Key");
                }
            }
        }

        protected virtual void OnPropertyChanged(PropertyChangedEventArgs args)
        {
            if (this.PropertyChanged != null)
                PropertyChanged(this, args);
        }

        protected virtual void OnPropertyChanged(string propertyName)
        {
            this.OnPropertyChanged(new PropertyChangedEventArgs(propertyName));
        }

        public abstract object Clone();
        public abstract void Set(object source);
    }
}
