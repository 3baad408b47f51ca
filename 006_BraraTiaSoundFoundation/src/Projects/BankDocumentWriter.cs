/*
 * Serializes a bank document to an XML file. Write checks that it got a file resource and a bank
 * document, and wraps this writer's version and platform in an XmlBankFile with a fixed header
 * title. It then converts the bank model to its XML form with BankModel2XmlTranslator and writes
 * the result with XmlSerializer to the file named by the resource key. The five string properties
 * are plain settable fields, and only DocumentVersion has a default.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using BraraTia.ToolDevelopmentKit;
using BraraTia.SoundFoundation.Core.Resources;
using BraraTia.SoundFoundation.Documents;
using BraraTia.SoundFoundation.FileFormats.BraraTiaIntermediate;

namespace BraraTia.SoundFoundation.Projects
{
    public class BankDocumentWriter : IDocumentWriter
    {
        #region - IDocumentWriter

        public string DocumentTypeName
        {
            get { return this.documentTypeName; }
            set { this.documentTypeName = value; }
        }

        public string DocumentVersion
        {
            get { return this.documentVersion; }
            set { this.documentVersion = value; }
        }

        public string Platform
        {
            get { return this.platform; }
            set { this.platform = value; }
        }

        public string ProductName
        {
            get { return this.productName; }
            set { this.productName = value; }
        }

        public string ProductVersion
        {
            get { return this.productVersion; }
            set { this.productVersion = value; }
        }

        #endregion

        #region - Methods

        public BankDocumentWriter()
            : base()
        {
            this.DocumentVersion = "1.0.0.0";
        }

        public void Write(IStreamResource resource, Document document)
        {
            // Both checks run before anything is built or any file is opened.
            Ensure.Argument.True(resource is FileResource);
            Ensure.Argument.True(document is BankDocument);

            var xmlFile = new XmlBankFile()
            {
                Version = this.DocumentVersion,
                Platform = this.Platform,
                Header = new XmlCommonFileHeader()
                {
                    Title = "TestBank",
                },
            };

            var bank_model2xml = new BankModel2XmlTranslator();
            // The translator's path resolver gets the full directory of the target file as its
            // base, and it is set before Run so the conversion sees it; a key of banks\a.xml
            // resolved under C:\work gives C:\work\banks.
            bank_model2xml.PathResolver.BasePath = Path.GetDirectoryName(Path.GetFullPath(resource.Key));
            xmlFile.Body.Bank = bank_model2xml.Run((document as BankDocument).Bank);

            // FileMode.Create replaces any existing file, and FileShare.None keeps other handles
            // off it until the using block closes the stream.
            using (var stream = File.Open(resource.Key, FileMode.Create, FileAccess.Write, FileShare.None))
            {
                var serializer = new XmlSerializer(typeof(XmlBankFile));
                serializer.Serialize(stream, xmlFile);
            }
        }

        #endregion

        #region - Records

        private string documentTypeName;
        private string documentVersion;
        private string platform;
        private string productName;
        private string productVersion;

        #endregion
    }
}
