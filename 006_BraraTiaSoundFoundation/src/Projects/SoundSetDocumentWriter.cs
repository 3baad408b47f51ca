using System;
using System.IO;
using System.Xml;

using BraraTia.SoundFoundation.Core;
using BraraTia.SoundFoundation.Core.Resources;
using BraraTia.SoundFoundation.Documents;
using BraraTia.SoundFoundation.FileFormats.BraraTiaIntermediate;

using BraraTia.ToolDevelopmentKit;

namespace BraraTia.SoundFoundation.Projects
{
	/// <summary>
	///   Represents a writer that serializes TypeC sound set project document into an intermediate file.
	/// </summary>
	public class SoundSetDocumentWriter : IDocumentWriter
	{
		#region Implementation of IDocumentWriter

		/// <summary>
		///   Gets and sets the document typename.
		/// </summary>
		public string DocumentTypeName
		{
			get; set;
		}

		/// <summary>
		///   Gets and sets the version of document.
		/// </summary>
		public string DocumentVersion
		{
			get; set;
		}

		/// <summary>
		///   Gets and sets the platform.
		/// </summary>
		public string Platform
		{
			get; set;
		}

		/// <summary>
		///   Gets and sets the product name.
		/// </summary>
		public string ProductName
		{
			get; set;
		}

		/// <summary>
		///   Gets and sets the product version.
		/// </summary>
		public string ProductVersion
		{
			get; set;
		}

		/// <summary>
		///   Initializes a new instance of the <see cref="SoundSetDocumentWriter">SoundSetDocumentWriter</see> class.
		/// </summary>
		public SoundSetDocumentWriter()
		{
			// Default for the root Version; change it before Write to emit another value.
			this.DocumentVersion = "1.0.0.0";
		}

		/// <summary>
		///   Writes the specified document to specified where.
		/// </summary>
		///
		/// <param name="resource">
		///   Store a document into this resource.
		/// </param>
		///
		/// <param name="document">
		///   Document.
		/// </param>
		public void Write( IStreamResource resource, Document document )
		{
			Ensure.Argument.True( resource is FileResource );
			Ensure.Argument.True( document as SoundSetDocument != null );
			
			// The header title is the same fixed text for every document written.
			var root = new XmlSoundSetFile {
				Version = this.DocumentVersion ,
				Platform = this.Platform ,
				Header = new XmlCommonFileHeader() { Title = "TestSoundSet" }
			};
			var translator	= new SoundSetModel2XmlTranslator();			

			// Uses the output file's folder as the base path, which is the same base the reader
			// uses when loading.
			translator.PathResolver.BasePath = Path.GetDirectoryName( Path.GetFullPath( resource.Key ) );
			// The model is translated before the file is opened, so a translation failure leaves
			// an existing file untouched.
			root.Body.SoundSet = translator.Run( ( document as SoundSetDocument ).SoundSet );

			// FileMode.Create truncates an existing file, and FileShare.None blocks other access
			// while writing.
			using ( Stream output = File.Open( resource.Key, FileMode.Create, FileAccess.Write, FileShare.None ) )
			{
				new System.Xml.Serialization.XmlSerializer( typeof( XmlSoundSetFile ) ).Serialize( output, root );
			}
		}

		#endregion
	}
}
