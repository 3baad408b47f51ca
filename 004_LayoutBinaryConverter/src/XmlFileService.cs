/*
 * Loads layout and animation documents by deserializing XML into the schema document classes. It
 * then wraps them in LayoutModel or AnimationSet with the option flags given to the constructor.
 * It also saves any object back as XML. When validation is on, each load checks the file against
 * its schema and reports problems through ConsoleLog.Error instead of stopping.
 */
using System;
using System.Xml;
using System.IO;
using System.Xml.Serialization;
using System.Xml.Schema;

internal class XmlFileService
{
        private readonly bool forceCreatePackingTexture;
        private readonly bool loadPackingTexture;
        private readonly bool skipVersionCheck;
        private readonly string layoutSchemaPath;
        private readonly string animationSchemaPath;
        public XmlFileService(bool forceCreatePackingTexture, bool loadPackingTexture, bool skipVersionCheck, bool validate)
        {
                this.forceCreatePackingTexture = forceCreatePackingTexture;
                this.loadPackingTexture = loadPackingTexture;
                this.skipVersionCheck = skipVersionCheck;
                // The schema paths stay null unless validate is set, and a null path turns
                // validation off in Deserialize. They are built from the VALLELIO_ROOT environment
                // variable.
                if(validate)
                {
                        // If VALLELIO_ROOT is not set, ExpandEnvironmentVariables leaves the
                        // %VALLELIO_ROOT% text unchanged, so the path is built from that literal.
                        string vallelioSchemaPath = Path.Combine(Environment.ExpandEnvironmentVariables("%VALLELIO_ROOT%"), "XMLSchemata", "LayoutEditorFileFormat", "ver_1_2");
                        layoutSchemaPath = Path.Combine(vallelioSchemaPath, "clyt.xsd");
                        animationSchemaPath = Path.Combine(vallelioSchemaPath, "clan.xsd");
                }
        }
        public LayoutModel LoadLayout(string filePath)
        {
                VALLELIO.LayoutBinaryConverter.Schema.Clyt.Document document = (VALLELIO.LayoutBinaryConverter.Schema.Clyt.Document)Deserialize(filePath, layoutSchemaPath, typeof(VALLELIO.LayoutBinaryConverter.Schema.Clyt.Document));
                return new LayoutModel(document, filePath, forceCreatePackingTexture, loadPackingTexture, skipVersionCheck);
        }
        public AnimationSet LoadAnimation(string filePath)
        {
                VALLELIO.LayoutBinaryConverter.Schema.Clan.Document document = (VALLELIO.LayoutBinaryConverter.Schema.Clan.Document)Deserialize(filePath, animationSchemaPath, typeof(VALLELIO.LayoutBinaryConverter.Schema.Clan.Document));
                return new AnimationSet(document, filePath, skipVersionCheck);
        }
        private static object Deserialize(string filePath, string schemaPath, Type type)
        {
                XmlReaderSettings xmlReaderSettings = new XmlReaderSettings();
                // The reader leaves the stream open, and the outer using disposes the FileStream
                // itself.
                xmlReaderSettings.CloseInput = false;
                if(schemaPath != null)
                {
                        xmlReaderSettings.ValidationType = ValidationType.Schema;
                        XmlSchemaSet xmlSchemaSet = new XmlSchemaSet();
                        // A null namespace makes the set take the target namespace from the schema
                        // file.
                        xmlSchemaSet.Add(null, schemaPath);
                        xmlReaderSettings.Schemas = xmlSchemaSet;
                        // Once a handler is attached, validation problems are passed to it rather
                        // than thrown, so deserialization continues after reporting them. Each
                        // reporter carries the path, so its messages name the file.
                        xmlReaderSettings.ValidationEventHandler += new ValidationEventHandler((new ValidationReporter(filePath)).ReportValidationError);
                }
                else
                {
                        xmlReaderSettings.ValidationType = ValidationType.None;
                }
                using(FileStream fileStream = new FileStream(filePath, FileMode.Open, FileAccess.Read))
                {
                        using(XmlReader xmlReader = XmlReader.Create(fileStream, xmlReaderSettings))
                        {
                                XmlSerializer xmlSerializer = new XmlSerializer(type);
                                // The serializer is built for the requested type, and the caller
                                // casts the result back to that type.
                                return xmlSerializer.Deserialize(xmlReader);
                        }
                }
        }
        public static void SaveXml(string filePath, object value)
        {
                // The serializer is built for the value's runtime type, so a null value throws at
                // GetType. FileMode.Create overwrites any existing file.
                XmlSerializer x = new XmlSerializer(value.GetType());
                FileStream f = new FileStream(filePath, FileMode.Create, FileAccess.Write);
                try
                {
                        x.Serialize(f, value);
                }
                finally
                {
                        if (f != null) ((IDisposable)f).Dispose();
                }
        }
        private class ValidationReporter
        {
                private readonly string filePath;

                public ValidationReporter(string filePath)
                {
                        this.filePath = filePath;
                }
                public void ReportValidationError(object sender, ValidationEventArgs e)
                {
                        // Each error takes three lines: file and line number, the tab-indented
                        // message, and a blank line. ConsoleLog sends them to the log file and to
                        // standard error as currently configured.
                        ConsoleLog.Error.WriteLine(string.Format("XML Validation error: {0}:{1}", filePath, e.Exception.LineNumber));
                        ConsoleLog.Error.WriteLine("\t" + e.Message);
                        ConsoleLog.Error.NewLine();
                }
        }
}
