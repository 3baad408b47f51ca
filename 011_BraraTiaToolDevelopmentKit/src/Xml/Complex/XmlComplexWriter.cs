using System.IO;
using System.Text;
using System.Xml;

using BraraTia.ToolDevelopmentKit;

namespace BraraTia.ToolDevelopmentKit.Xml.Complex
{
	//--------------------------------------------------------------------------
	/// <summary>
	/// Writes IXmlComplexDocument according to target document format.
	/// </summary>
	public class XmlComplexWriter : IXmlComplexWriter
	{
		#region fields
		//--------------------------------------------------------------------------
		/// <summary>
		/// xml writer setting
		/// </summary>
		private XmlWriterSettings xmlWriterSettings;

		#endregion

		#region constructors
		//--------------------------------------------------------------------------
		/// <summary>
		/// ctor
		/// </summary>
		public XmlComplexWriter()
		{
			this.xmlWriterSettings = new XmlWriterSettings();
			this.xmlWriterSettings.Indent = true;
			this.xmlWriterSettings.IndentChars = "\t";
			this.xmlWriterSettings.OmitXmlDeclaration = false;
			// The caller's stream stays open after writing, so the caller owns and closes it.
			this.xmlWriterSettings.CloseOutput = false;
		}
		#endregion

		#region IXmlComplexWriter.Memebrs
		//--------------------------------------------------------------------------
		/// <summary>
		/// Writes IXmlComplexDocument to target file.
		/// </summary>
		public void Write( IXmlComplexDocument document, string path, FileMode mode )
		{
			Ensure.Argument.NotNull( document );
			Ensure.Argument.StringNotEmpty( path );

			using( FileStream fileStream = new FileStream( path, mode ) )
			{
				Write( document, fileStream );
			}
		}

		//--------------------------------------------------------------------------
		/// <summary>
		/// Writes IXmlComplexDocument to output memory stream.
		/// </summary>
		/// <param name="document"> complex xml document that will be wroten.</param>
		/// <param name="stream">stream to output document.</param>
		public void Write( IXmlComplexDocument document, Stream stream )
		{
			Ensure.Argument.NotNull( document );
			Ensure.Argument.NotNull( stream );

			XmlWriter writer = XmlWriter.Create( stream, this.xmlWriterSettings );
			WriteDocument( document, writer );
			// Flush is required because the XmlWriter is not disposed and would otherwise keep
			// buffered output.
			writer.Flush();
		}

		//--------------------------------------------------------------------------
		/// <summary>
		/// Writes IXmlComplexDocument to output memory stream.
		/// </summary>
		/// <param name="document"> complex xml document that will be wroten.</param>
		/// <param name="textWriter">text writer to output document.</param>
		public void Write( IXmlComplexDocument document, TextWriter textWriter )
		{
			Ensure.Argument.NotNull( document );
			Ensure.Argument.NotNull( textWriter );

			XmlWriter writer = XmlWriter.Create( textWriter, this.xmlWriterSettings );
			WriteDocument( document, writer );
			writer.Flush();
		}

		//--------------------------------------------------------------------------
		/// <summary>
		/// Creates xml string from document.
		/// </summary>
		/// <param name="document"> source document to be converted in string</param>
		/// <returns>converted xml string</returns>
		public string CreateString( IXmlComplexDocument document )
		{
			Ensure.Argument.NotNull( document );

			MemoryStream memoryStream = new MemoryStream();
			XmlWriter writer = XmlWriter.Create( memoryStream, this.xmlWriterSettings );
			WriteDocument( document, writer );
			// Close writes the end of the document and flushes into the memory stream before it is
			// read back.
			writer.Close();

			memoryStream.Position = 0;
			// The text is decoded as UTF-16, but the writer settings here leave the output
			// encoding at the XmlWriter default.
			StreamReader streamReader = new StreamReader( memoryStream, Encoding.Unicode );
			return streamReader.ReadToEnd();
		}
		#endregion

		#region sub routines
		//--------------------------------------------------------------------------
		/// <summary>
		/// Sub routine to output IXmlComplexDocument to the target xml writer.
		/// </summary>
		/// <param name="document">souce document to be wroten</param>
		/// <param name="writer">output target writer</param>
		private static void WriteDocument( IXmlComplexDocument document, XmlWriter writer )
		{
			Ensure.Argument.NotNull( document );
			Ensure.Argument.NotNull( writer );

			// The declaration is written here; each content's Export writes only its own element.
			writer.WriteStartDocument();

			writer.WriteStartElement( document.RootElementName );

			foreach( IXmlContent content in document.Contents )
			{
				content.Export( writer );
			}

			// Only the root is closed here; the document end is left to Close or Flush on the
			// writer.
			writer.WriteEndElement();
		}
		#endregion
	}
}
