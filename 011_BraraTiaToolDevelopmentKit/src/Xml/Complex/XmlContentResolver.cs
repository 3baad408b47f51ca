using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

using BraraTia.ToolDevelopmentKit;

namespace BraraTia.ToolDevelopmentKit.Xml.Complex
{
	//--------------------------------------------------------------------------
	/// <summary>
	/// XmlComplexResovler supports parsing document that has
	/// version numbers on target content's root element.
	/// </summary>
	public class XmlContentResolver : IXmlContentResolver
	{
		#region members

		//--------------------------------------------------------------------------
		/// <summary>
		/// attribute name that takes indicating version number
		/// </summary>
		private const string versionAttribueName = "Version";

		//--------------------------------------------------------------------------
		/// <summary>
		/// condition predicate that this resolver judges this version number is vaild.
		/// </summary>
		private Predicate<string> validVersionCheckHandler;

		//--------------------------------------------------------------------------
		/// <summary>
		/// version update dictionary: each IXmlContentUpdate resolves next version.
		/// </summary>
		private readonly IDictionary<string, IXmlContentUpdater> contentUpdaters = 
			new Dictionary<string, IXmlContentUpdater>();

		//--------------------------------------------------------------------------
		/// <summary>
		/// target content's name with namespace.
		/// </summary>
		private string targetContentName = string.Empty;
		#endregion

		#region ctors
		//--------------------------------------------------------------------------
		/// <summary>
		/// ctor
		/// </summary>
		/// <param name="targetContentName">namespace breaked name</param>
		public XmlContentResolver( string targetContentName )
		{
			Ensure.Argument.StringNotEmpty( targetContentName );

			this.TargetContentName = targetContentName;
		}
		#endregion

		#region properties
		//--------------------------------------------------------------------------
		/// <summary>
		/// Gets or sets delegate that performs condition evaluation.
		/// This member can take null, and evaluating version id is no longer performed.
		/// </summary>
		public Predicate<string> ValidVersionCheckHandler
		{
			get
			{
				return this.validVersionCheckHandler;
			}
			set
			{
				this.validVersionCheckHandler = value;
			}
		}

		//--------------------------------------------------------------------------
		/// <summary>
		/// Gets or sets target content's name with namespace.
		/// </summary>
		public string TargetContentName
		{
			get
			{
				return this.targetContentName;
			}
			
			set
			{
				Ensure.Argument.StringNotEmpty( value );

				this.targetContentName = value;
			}
		}
		#endregion

		#region public methods
		//--------------------------------------------------------------------------
		/// <summary>
		/// Initialize content updater set.
		/// </summary>
		public void InitializeUpdaters( IXmlContentUpdater[] contentUpdaterSet )
		{
			Ensure.Argument.NotNull( contentUpdaterSet );

			// May be called only once per resolver, while the updater table is still empty.
			Ensure.Operation.True( this.contentUpdaters.Count == 0 );

			foreach( IXmlContentUpdater updater in contentUpdaterSet )
			{
				// Throws if two updaters declare the same source Version.
				this.contentUpdaters.Add( updater.Version, updater );
			}
		}

		//--------------------------------------------------------------------------
		/// <summary>
		/// perform content resolve that creating version update
		/// and instance of IXmlContent.
		/// </summary>
		/// <param name="name">content name</param>
		/// <param name="xmlSubDocument">target document string</param>
		/// <returns>resolved content instance</returns>
		public IXmlContent Resolve( string name, string xmlSubDocument )
		{
			Ensure.Argument.StringNotEmpty( name );
			Ensure.Argument.StringNotEmpty( xmlSubDocument );

			xmlSubDocument = UpdateContent( name, xmlSubDocument );

			return CreateXmlContent( xmlSubDocument );
		}
		#endregion

		#region protected virtual methods

		//--------------------------------------------------------------------------
		/// <summary>
		/// Creates instance of IXmlContent class.
		/// </summary>
		/// <param name="xmlSubDocument">target sub document string</param>
		/// <returns>instance of IXmlContent</returns>
		protected virtual IXmlContent CreateXmlContent( string xmlSubDocument )
		{
			Ensure.Argument.StringNotEmpty( xmlSubDocument );

			IXmlContent newContent = new XmlContent();

			newContent.Xml = xmlSubDocument;

			return newContent;
		}
		#endregion

		#region private methods
		//--------------------------------------------------------------------------
		/// <summary>
		/// Updates content xml according to IXmlContentUpdater and version string.
		/// </summary>
		/// <param name="name">content name</param>
		/// <param name="xmlSubDocument">sub target document</param>
		/// <returns>resolved document string. if update process is not neccessary, xmlSubDocument is returned.</returns>
		private string UpdateContent( string name, string xmlSubDocument )
		{
			Ensure.Argument.StringNotEmpty( name );
			Ensure.Argument.StringNotEmpty( xmlSubDocument );

			string versionString = string.Empty;

			string lastUpdatedVersionString = null;

			while( true )
			{
				using( XmlTextReader textReader = new XmlTextReader( new StringReader( xmlSubDocument ) ) )
				{
					// The first Read lands on the first node, so a declaration or comment before
					// the element yields a null version.
					textReader.Read();

					versionString = textReader.GetAttribute( XmlContentResolver.versionAttribueName );

					// Throws if an updater left the version unchanged, which would otherwise loop
					// forever.
					Ensure.Operation.True( lastUpdatedVersionString == null || versionString != lastUpdatedVersionString );

					// Updaters chain by version, e.g. 1 to 2 then 2 to 3, until no updater matches
					// the current version.
					IXmlContentUpdater updater = FindUpdaterFromVersionString( versionString );

					if( updater == null )
					{
						break;
					}

					xmlSubDocument = updater.Update( xmlSubDocument );

					lastUpdatedVersionString = versionString;
				}
			}

			// The check runs on the version after all updates, so only the final version must be
			// valid.
			if( this.ValidVersionCheckHandler != null && !this.ValidVersionCheckHandler( versionString ) )
			{
				string text = string.Format( "Input content[{0}] version is invalid.([{1}])", name, versionString );
				Ensure.Operation.True( false, text );
			}

			return xmlSubDocument;
		}

		//--------------------------------------------------------------------------
		/// <summary>
		/// Finds IXmlContentUpdater that upadte from a specified string.
		/// </summary>
		/// <param name="versionString">target version string</param>
		/// <returns>found IXmlContentUpdater instance</returns>
		private IXmlContentUpdater FindUpdaterFromVersionString( string versionString )
		{
			// A missing or empty Version attribute ends the update chain.
			if( string.IsNullOrEmpty( versionString ) )
			{
				return null;
			}

			IXmlContentUpdater updater;
			this.contentUpdaters.TryGetValue( versionString, out updater );

			return updater;
		}
		#endregion
	}
}
