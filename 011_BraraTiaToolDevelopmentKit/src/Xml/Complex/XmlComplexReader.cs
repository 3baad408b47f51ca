using System.Collections.Generic;
using System.IO;
using System.Xml;

using BraraTia.ToolDevelopmentKit;

namespace BraraTia.ToolDevelopmentKit.Xml.Complex
{
	/// <summary>
	/// Splits a document into the root name and one content per top-level child element, resolved
	/// by element name.
	/// </summary>
	public class XmlComplexReader : IXmlComplexReader
	{
		#region fields
		//--------------------------------------------------------------------------
		/// <summary>
		/// Contains IXmlContentResolver with inner name as keys.
		/// </summary>
		private readonly IDictionary<string, IXmlContentResolver> contentResolvers
			= new Dictionary<string, IXmlContentResolver>();
		#endregion

		#region constructors
		//--------------------------------------------------------------------------
		/// <summary>
		/// ctor
		/// </summary>
		public XmlComplexReader()
		{
		}
		#endregion

		#region IXmlComplexReader members
		//--------------------------------------------------------------------------
		/// <summary>
		/// Indicates whether this reader has target resolver instance or not.
		/// This class indicate resolvers with their TargetContentName property.
		/// </summary>
		/// <param name="resolver">
		/// target resolver instance.
		/// Generally sub-class can use...
		/// </param>
		/// <returns>true is to comprehend resolver.</returns>
		public bool IsContainResolver( IXmlContentResolver resolver )
		{
			Ensure.Argument.NotNull( resolver );

			return this.contentResolvers.ContainsKey( resolver.TargetContentName );
		}

		//--------------------------------------------------------------------------
		/// <summary>
		/// Register new resolver on this class.
		/// </summary>
		/// <param name="resolver">
		/// Generally sub-class can use...
		/// </param>
		public void RegisterResolver( IXmlContentResolver resolver )
		{
			Ensure.Argument.NotNull( resolver );

			// Dictionary.Add throws when a resolver with the same TargetContentName is already
			// registered.
			this.contentResolvers.Add( resolver.TargetContentName, resolver );
		}

		//--------------------------------------------------------------------------
		/// <summary>
		/// Reads string according to  IXmlComplexDocument format,
		/// Analyzes inner content by registered IXmlContentResolvers.
		/// And access each resolver, this reader will gets XmlContent according
		/// to xml document string.
		/// </summary>
		public IXmlComplexDocument Read( string xmlDocumentString )
		{
			Ensure.Argument.StringNotEmpty( xmlDocumentString );

			using( XmlTextReader textReader = new XmlTextReader( new StringReader( xmlDocumentString ) ) )
			{
				IXmlComplexDocument newDocument = null;
				string contentName = null;
				string contentXmlString = null;

				// Skips the declaration, comments and whitespace before the root element.
				while( textReader.Read() )
				{
					if( textReader.NodeType == XmlNodeType.Element )
					{
						break;
					}
				}

				// root element
				newDocument = new XmlComplexDocument( textReader.Name );
				// Moves past the root start tag so the loop below sees only its children.
				textReader.Read();

				while( !textReader.EOF )
				{
					if( textReader.NodeType == XmlNodeType.Element )
					{
						contentName = textReader.Name;
						// ReadOuterXml also advances the reader past the element, so the loop must
						// not call Read again in this branch.
						contentXmlString = textReader.ReadOuterXml();

						IXmlContentResolver resolver = FindContentResolver( contentName, contentXmlString );

						IXmlContent newContent;

						if( resolver != null )
						{
							newContent = resolver.Resolve( contentName, contentXmlString );
						}
						else
						{
							newContent = CreateDeafultContent( contentName, contentXmlString );
						}

						// Nested elements are taken as a whole with their parent, so only direct
						// children become contents.
						newDocument.Contents.Add( newContent );
					}
					else
					{
						// Non-element nodes such as whitespace, comments and the root end tag are
						// stepped over.
						textReader.Read();
					}
				}

				return newDocument;
			}
		}
		#endregion

		#region overridable methods

		//--------------------------------------------------------------------------
		/// <summary>
		/// Finds IXmlContentResolver from content name and inner xml string.
		/// This implementation finds resolver by TargetContentName property that should be unique.
		/// </summary>
		/// <param name="name">name of content</param>
		/// <param name="xmlSubDocumentString">sub document with name content associated.</param>
		/// <returns>found resolver</returns>
		protected virtual IXmlContentResolver FindContentResolver( string name, string xmlSubDocumentString )
		{
			Ensure.Argument.StringNotEmpty( name );
			Ensure.Argument.StringNotEmpty( xmlSubDocumentString );

			IXmlContentResolver foundResolver;

			// Lookup is by exact element name, including any prefix.
			if( this.contentResolvers.ContainsKey( name ) )
			{
				foundResolver = this.contentResolvers[name];
			}
			else
			{
				foundResolver = null;
			}

			return foundResolver;
		}

		//--------------------------------------------------------------------------
		/// <summary>
		/// This function is to be called, 
		/// when any resolver implementation cannot be found in this class.
		/// </summary>
		/// <param name="name">element name in document</param>
		/// <param name="xmlSubDocumentString">target sub document</param>
		/// <returns>this class treats document as XmlContent</returns>
		protected virtual IXmlContent CreateDeafultContent( string name, string xmlSubDocumentString )
		{
			Ensure.Argument.StringNotEmpty( name );
			Ensure.Argument.StringNotEmpty( xmlSubDocumentString );

			// Unknown content is kept as raw XML so it still appears when the document is written
			// back.
			IXmlContent newContent = new XmlContent();

			newContent.Xml = xmlSubDocumentString;

			return newContent;
		}
		#endregion
	}
}
