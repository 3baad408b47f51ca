using System.Xml.Serialization;

namespace BraraTia.ToolDevelopmentKit.Xml.Complex
{
	//--------------------------------------------------------------------------
	/// <summary>
	/// XmlComplexResovler supports parsing document that has
	/// version numbers on target content's root element.
	/// </summary>
	/// <typeparam name="TSerializedType">target serialized class type</typeparam>
	public class XmlSerializedContentResolver<TSerializedType> :
		XmlContentResolver
		where TSerializedType : class
	{
		#region members
		/// <summary>
		/// Null means XmlSerializedContent builds a default serializer from TSerializedType.
		/// </summary>
		private XmlSerializer serializer = null;
		#endregion

		#region ctors
		//--------------------------------------------------------------------------
		/// <summary>
		/// ctor
		/// </summary>
		/// <param name="targetContentName">namespace breaked name</param>
		public XmlSerializedContentResolver( string targetContentName ) : base( targetContentName )
		{
		}

		public XmlSerializedContentResolver( string targetContentName, XmlSerializer serializer ) : base( targetContentName )
		{
			this.serializer = serializer;
		}
		#endregion

		#region methods

		#region xml serialized content cretaion
		//--------------------------------------------------------------------------
		protected override IXmlContent CreateXmlContent( string xmlSubDocument )
		{
			Ensure.Argument.StringNotEmpty( xmlSubDocument );

			// Contents are deserialized at read time, so malformed XML for TSerializedType throws
			// while the document is being read.
			return XmlSerializedContent<TSerializedType>.FromXml( xmlSubDocument, this.serializer );
		}
		#endregion xml serialized content cretaion
		#endregion
	}
}
