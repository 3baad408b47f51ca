/*
 * Produces map data by running a sound archive binary XML stream through an XSLT stylesheet held
 * as the FileResource.SoundArchiveBinaryMap string. The result goes to the output stream indented
 * and without an XML declaration.
 */
using System.IO;
using BraraTia.SoundFoundation.Resources;
using System.Xml;
using System.Xml.Xsl;
using BraraTia.ToolDevelopmentKit;

namespace BraraTia.SoundFoundation.Conversion.BraraTiaBinary
{
    public class SoundArchiveBinaryMapExporter
    {
        // MapData の作成
        public void Export(Stream soundArchiveBinaryXml, Stream output)
        {
            Ensure.Argument.NotNull(soundArchiveBinaryXml);
            Ensure.Argument.NotNull(output);

            using (TextReader reader = new StringReader(FileResource.SoundArchiveBinaryMap))
            {
                var xslTransform = new XslCompiledTransform();
                var xmlWriterSettings = new XmlWriterSettings()
                {
                    Indent = true,
                    OmitXmlDeclaration = true,
                };

                // The stylesheet is parsed and compiled on every call to Export; nothing is kept
                // between calls.
                xslTransform.Load(XmlReader.Create(reader));
                xslTransform.Transform(XmlReader.Create(soundArchiveBinaryXml),
                                        XmlWriter.Create(output, xmlWriterSettings));
            }
        }
    }
}
