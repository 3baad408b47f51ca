using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using BraraTia.SoundFoundation.FileFormats.BraraTiaIntermediate;
using BraraTia.SoundFoundation.Documents;
using BraraTia.SoundFoundation.Core.Resources;
using BraraTia.SoundFoundation.Core;

using BraraTia.ToolDevelopmentKit;

namespace BraraTia.SoundFoundation.Projects
{
	/// <summary>
	///   Represents a reader of <see cref="SoundSetDocument">soundset document</see>.
	/// </summary>
	public class SoundSetDocumentReader : IDocumentReader
	{
		private readonly IObjectFactory<Type, Component> componentFactory;

		/// <summary>
		///   Initializes a new instance of the <see cref="SoundSetDocumentReader">SoundSetDocumentReader</see> class.
		/// </summary>
		public SoundSetDocumentReader() : this( new SoundSetComponentFactory() ) { }

		/// <summary>
		///   Initializes a new instance of the <see cref="SoundSetDocumentReader">SoundSetDocumentReader</see> class.
		/// </summary>
		/// 
		/// <param name="componentFactory">
		///   A <see cref="IObjectFactory{Type},Component{IContainable}">IObjectFactory&lt;Type,Component&gt;</see> that is used to
		///   create a new component when an instance to read is created.
		/// </param>
		public SoundSetDocumentReader( IObjectFactory<Type,Component> componentFactory )
		{
			Ensure.Argument.NotNull( componentFactory );

			this.componentFactory = componentFactory;
			// Default version only; Platform stays null until a caller sets it, and it is passed
			// to validation as is.
			this.DocumentVersion  = "1.0.0.0";
		}


		#region - IDocumentReader implements -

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
		public string Version
		{
			get; set;
		}

		/// <summary>
		///   Determines whether specified stream resource is supported.
		/// </summary>
		/// 
		/// <param name="resource">
		///   A {@link IStreamResource}.
		/// </param>
		/// 
		/// <returns>
		///   True if the stream resource is supported by this reader otherwise are not.
		/// </returns>
		public bool IsSupported( IStreamResource resource )
		{
			// Only file resources are accepted. The file is opened read-only with shared reads, so
			// other readers may hold it open.
			if ( resource is FileResource )
			{
				// Opening happens outside the try, so a missing or locked file throws instead of
				// returning false.
				using (FileStream fs = File.Open( resource.Key, FileMode.Open, FileAccess.Read, FileShare.Read ))
				using (var reader = XmlReader.Create( fs ))
				{
					try
					{
						// Any validation exception, including malformed XML, is reported as
						// unsupported.
						XmlSoundSetFile.Validate( reader, this.Platform );
					}
					catch
					{
						return false;
					}
				}
				return true;
			}
			return false;
		}

		/// <summary>
		///   Reads the specified stream resource.
		/// </summary>
		///
		/// <param name="resource">
		///   A <see cref="IStreamResource">IStreamResource</see>.
		/// </param>
		///
		/// <param name="document">
		///   A <see cref="Document">Document</see>.
		/// </param>
		public void Read( IStreamResource resource, Document document )
		{
			Ensure.Argument.NotNull( resource  );
			// Only file resources and SoundSetDocument targets are accepted.
			Ensure.Argument.True   ( resource  is FileResource      );
			Ensure.Argument.True   ( document as SoundSetDocument != null );
			

			var soundSetDoc = ( document as SoundSetDocument );
			var rootSnd2xml = this.DeserializeIntermediateFile( resource );
			var translator	= new SoundSetXml2ModelTranslator( this.componentFactory );

			// Relative paths inside the file are resolved against the file's own folder; for
			// example, D:\Work\set.xml resolves against D:\Work.
			translator.PathResolver.BasePath = Path.GetDirectoryName( Path.GetFullPath( resource.Key ) );
			// Replaces the document's sound set, which raises SoundSetChanged when the instance
			// differs.
			soundSetDoc.SoundSet = translator.Run( rootSnd2xml.Body.SoundSet );
			
		}
		#endregion

		private XmlSoundSetFile DeserializeIntermediateFile( IStreamResource resource )
		{
			// Reopens the file independently of IsSupported, so the two calls never share a
			// stream.
			using( FileStream fs = File.Open( resource.Key, FileMode.Open, FileAccess.Read, FileShare.Read ) )
			{
				return  new XmlSerializer( typeof( XmlSoundSetFile ) ).Deserialize( fs ) as XmlSoundSetFile;
			}
		}
	}
}
