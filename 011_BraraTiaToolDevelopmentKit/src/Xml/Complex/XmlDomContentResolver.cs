/*
 * Turns a content element's XML into an XmlDomContent: the inherited Resolve first applies the
 * registered version updaters to the sub document, then calls the CreateXmlContent override here
 * with the updated string.
 */
namespace BraraTia.ToolDevelopmentKit.Xml.Complex
{
	public class XmlDomContentResolver : XmlContentResolver
	{
		#region ctors
		//--------------------------------------------------------------------------
		/// <summary>
		/// ctor
		/// </summary>
		/// <param name="targetContentName">namespace breaked name</param>
		public XmlDomContentResolver( string targetContentName ) : base( targetContentName )
		{
		}
		#endregion
		
		#region methods
		//--------------------------------------------------------------------------
		protected override IXmlContent CreateXmlContent( string xmlSubDocument )
		{
			// Keeps the base class's rule that an empty or null sub document is rejected before
			// any content is built.
			Ensure.Argument.StringNotEmpty( xmlSubDocument );

			return XmlDomContent.FromXml( xmlSubDocument );
		}
		#endregion
	}
}
