using System.IO;
using System.Xml;
using System.Xml.Serialization;
using BraraTia.SoundFoundation.Core;
using BraraTia.SoundFoundation.Core.Resources;
using BraraTia.SoundFoundation.Documents;
using BraraTia.SoundFoundation.FileFormats;
using BraraTia.SoundFoundation.FileFormats.BraraTiaIntermediate;
using BraraTia.ToolDevelopmentKit;

namespace BraraTia.SoundFoundation.Projects
{
    /// <summary>
    /// BankModel reader from XML file
    /// </summary>
    public class BankDocumentReader : IDocumentReader
    {
        private readonly IObjectFactory<System.Type, Component> _componentFactory;

        /// <summary>
        /// Initializes BankModel Reader.
        /// </summary>
        public BankDocumentReader():this(new BankComponentFactory())
        {
        }

        /// <summary>
        /// The factory is passed to the translator, which uses it to create a component for each
        /// type it reads.
        /// </summary>
        public BankDocumentReader(IObjectFactory<System.Type, Component> componentFactory)
        {
            Ensure.Argument.NotNull(componentFactory);
            this._componentFactory = componentFactory;

            // Platform stays null unless the caller sets it, and that value is what validation
            // receives.
            this.DocumentVersion = "1.0.0.0";
        }

        public string DocumentTypeName { get; set; }
        public string DocumentVersion { get; set; }
        public string Platform { get; set; }
        public string Version { get; set; }

        /// <summary>
        /// Indicates whether someting is supported or not.
        /// </summary>
        /// <param name="resource">resource target</param>
        /// <returns>The value indicates whether supported or not.</returns>
        public bool IsSupported(IStreamResource resource)
        {
            // Only files on disk are considered, and any other stream resource is rejected before
            // anything is read.
            if (!(resource is FileResource))
            {
                return false;
            }

            using (var fileStream = File.Open(resource.Key, FileMode.Open, FileAccess.Read, FileShare.Read))
            using (var reader = XmlReader.Create(fileStream))
            {
                // Any validation exception means unsupported rather than propagating. File.Open
                // sits outside the try, so a missing or locked file still throws.
                try
                {
                    XmlBankFile.Validate(reader, this.Platform);
                }
                catch
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Reads the resource that is a xml file and make a model.
        /// </summary>
        /// <param name="resource">The resource of the file that is read.</param>
        /// <param name="document">The document used in making a model.</param>
        public void Read(
            IStreamResource resource,
            Document document)
        {
            Ensure.Argument.NotNull(resource);
            Ensure.Argument.True(resource is FileResource);

            // After this check, the as cast below cannot yield null.
            Ensure.Argument.True(document is BankDocument);
            var model = document as BankDocument;

            var xmlBankFile = this.LoadXmlBankFile(resource);

            // Relative paths inside the bank file are resolved against the directory of that file,
            // taken from its full path.
            string path = Path.GetFullPath(resource.Key);
            string dir = Path.GetDirectoryName(path);

            var translator = new BankXml2ModelTranslator(this._componentFactory);
            translator.PathResolver.BasePath = dir;
            model.Bank = translator.Run(xmlBankFile.Body.Bank);
        }

        /// <summary>
        /// The file is opened read-only with read sharing, so other readers can keep it open
        /// meanwhile.
        /// </summary>
        private XmlBankFile LoadXmlBankFile(IStreamResource resource)
        {
            using (var fileStream = File.Open(resource.Key, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                return new XmlSerializer(typeof(XmlBankFile)).Deserialize(fileStream) as XmlBankFile;
            }
        }
    }
}
