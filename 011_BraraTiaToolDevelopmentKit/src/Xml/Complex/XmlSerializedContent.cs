using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

using BraraTia.ToolDevelopmentKit;

namespace BraraTia.ToolDevelopmentKit.Xml.Complex
{
	//--------------------------------------------------------------------------
	/// <summary>
	/// This class manages any serialized class instance and internal xml string.
	/// </summary>
	/// <typeparam name="TSerializedType">serializable class type name</typeparam>
	public partial class XmlSerializedContent<TSerializedType> :
		XmlContent, IXmlSerializedContent<TSerializedType>
		where TSerializedType : class
	{
		#region fields

		/// <summary>
		/// This extraType data is extracted by TSerializedType's property,
		/// extraType is properties of TSerializedType internal class that
		/// can not specify any type information,
		/// XmlSerializer class cannot deserialize or serialize into correct instance of class,
		/// if this TSerializedType class includes these class type elements(generally referred, as array or list).
		/// ExtraType data is used when this class can create XmlSerializer by this class instances.
		/// </summary>
		private readonly Type[] extraTypes;

		/// <summary>
		/// backing field of manegeing instance that should serialize.
		/// </summary>
		private TSerializedType serializeInstance;

		/// <summary>
		/// stored serializer instance
		/// </summary>
		private readonly XmlSerializer serializer;
		#endregion fields

		#region ctors
		//----------------------------------------------------------------------
		/// <summary>
		/// ctor
		/// </summary>
		public XmlSerializedContent()
		{
			// Collects public property types up front so every serializer built from this instance
			// knows the nested types it may meet.
			List<Type> typeList = GetsExtraTypes( typeof(TSerializedType) );

			// An array is kept so the same list can be passed to XmlSerializer and mixed into
			// GetHashCode.
			extraTypes = typeList.ToArray();
		}

		/// <summary>
		/// This ctor leaves extraTypes null, so a serializer built here must be supplied; the
		/// default serializer path would get no extra types.
		/// </summary>
		public XmlSerializedContent( XmlSerializer xmlSerializer ) 
		{
			// A null serializer is accepted here, in which case Export creates a default
			// serializer on each call.
			this.serializer = xmlSerializer;
		}

		//----------------------------------------------------------------------
		/// <summary>
		/// copy ctor
		/// </summary>
		/// <param name="source">source document</param>
		public XmlSerializedContent( XmlSerializedContent<TSerializedType> source ) : this()
		{
			// Runs after this() so extraTypes is already filled before Set copies the source.
			Ensure.Argument.NotNull( source );

			// The instance reference is shared with the source, not copied, so Clone gives a new
			// wrapper over the same object.
			Set( source );
		}
		#endregion ctors


		#region IXmlSerializedContent
		//--------------------------------------------------------------------------
		object IXmlSerializedContent.SerializeInstance
		{
			get { return this.serializeInstance; }
			set
			{
				Ensure.Argument.NotNull( value );

				// A value of another type turns into null here, since "as" does not throw after
				// the null check passes.
				this.serializeInstance = value as TSerializedType;

				OnPropertyChanged( "SerializeInstance" );
			}
		}

		//--------------------------------------------------------------------------
		/// <summary>
		/// get or set SerializeInstance reference.
		/// </summary>
		public TSerializedType SerializeInstance
		{
			get { return this.serializeInstance; }
			set
			{
				Ensure.Argument.NotNull( value );

				this.serializeInstance = value;

				OnPropertyChanged( "SerializeInstance" );
			}
		}
		#endregion

		#region statics
		//--------------------------------------------------------------------------
		/// <summary>
		/// static factory method of XmlSerializedContent class.
		/// </summary>
		/// <param name="xmlString">xml string that serialized from xmlSerializedInstance</param>
		public static IXmlContent FromXml( string xmlString, XmlSerializer deserializer )
		{
			// Deserialize requires non-empty Xml, so an empty string is rejected here first.
			Ensure.Argument.StringNotEmpty( xmlString );

			XmlSerializedContent<TSerializedType> newContent = new XmlSerializedContent<TSerializedType>();

			// Xml must be set before Deserialize, which reads from it.
			newContent.Xml = xmlString;

			// A null deserializer falls back to one built from TSerializedType and extraTypes.
			newContent.Deserialize( deserializer );

			return newContent;
		}

		//--------------------------------------------------------------------------
		/// <summary>
		/// static factory method of XmlSerializedContent class.
		/// </summary>
		public static IXmlContent FromInstance( TSerializedType instance )
		{
			Ensure.Argument.NotNull( instance );

			XmlSerializedContent<TSerializedType> newContent = new XmlSerializedContent<TSerializedType>();

			newContent.SerializeInstance = instance;

			// Serialize requires the instance to be set first, so the order of these two steps
			// matters.
			newContent.Serialize();

			return newContent;
		}
		#endregion

		#region methods

		#region public methods(others)
		//--------------------------------------------------------------------------
		/// <summary>
		/// performe assignment.
		/// </summary>
		/// <param name="source">source object</param>
		public void Set( XmlSerializedContent<TSerializedType> source )
		{
			Ensure.Argument.NotNull( source );

			base.Set( source );

			this.SerializeInstance = source.SerializeInstance;
		}

		//--------------------------------------------------------------------------
		/// <summary>
		/// create deeply copy of XmlSerializedContent class.
		/// </summary>
		/// <returns>clonedObject</returns>
		public override object Clone()
		{
			return new XmlSerializedContent<TSerializedType>( this );
		}
		#endregion

		#region object class methods
		//--------------------------------------------------------------------------
		/// <summary>
		/// evaluate the other document whether equal to this object or not.
		/// </summary>
		/// <param name="other">other's document</param>
		public override bool Equals( object other )
		{
			return CheckClassEqualityUtil<XmlSerializedContent<TSerializedType>>.Equals(
				this,
				other,
				Equals );
		}

		//--------------------------------------------------------------------------
		/// <summary>
		/// Gets this hash value for using hash table.
		/// </summary>
		/// <returns>this hash code</returns>
		public override int GetHashCode()
		{
			// Extra types and the instance are XORed in; with no instance only base and type
			// hashes count.
			int hashCode = base.GetHashCode();

			if( this.extraTypes != null )
			{
				foreach( Type type in this.extraTypes )
				{
					hashCode ^= type.GetHashCode();
				}
			}

			if( this.SerializeInstance != null )
			{
				hashCode ^= this.SerializeInstance.GetHashCode();
			}

			return hashCode;
		}
		#endregion

		#region serializers

		public override void Export( XmlWriter writer )
		{
			Ensure.Argument.NotNull( writer );

			XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
			// Mapping the empty prefix to the empty namespace stops the xsi and xsd declarations
			// from being written on the root.
			ns.Add( string.Empty, string.Empty );

			// A supplied serializer takes precedence and extraTypes are not used.
			if( this.serializer != null )
			{
				this.serializer.Serialize( writer, this.serializeInstance, ns );
				return;
			}

			// serializer is null, use default serializer.
			XmlSerializer defaultSerailzer = new XmlSerializer( typeof( TSerializedType ), this.extraTypes );
			defaultSerailzer.Serialize( writer, this.serializeInstance, ns );
		}

		

		#endregion serializers

		#region private methods
		//--------------------------------------------------------------------------
		/// <summary>
		/// Extracts all class type references that serializer require.
		/// </summary>
		/// <param name="type">serilizale class type info</param>
		/// <returns>extrac class type info</returns>
		private static List<Type> GetsExtraTypes( Type type )
		{
			return GetsExtraTypes( type, new List<Type>() );
		}

		//--------------------------------------------------------------------------
		/// <summary>
		/// Extracts extra types while tracking the types currently being walked.
		/// </summary>
		/// <param name="type">serilizale class type info</param>
		/// <param name="walkingTypes">types on the current walk path</param>
		/// <returns>extrac class type info</returns>
		private static List<Type> GetsExtraTypes( Type type, List<Type> walkingTypes )
		{
			Ensure.Argument.NotNull( type );

			// Stops the walk at System.Type, whose public properties are not serialized content.
			if( type == typeof(Type) )
			{
				return new List<Type>();
			}

			// A type already on the walk path is not walked again.
			if( walkingTypes.Contains( type ) )
			{
				return new List<Type>();
			}

			walkingTypes.Add( type );

			List<Type> extraTypeList = new List<Type>();

			BindingFlags flags = BindingFlags.Instance | BindingFlags.Public;

			PropertyInfo[] properties = type.GetProperties( flags );

			foreach( PropertyInfo property in properties )
			{
				Type propertyType = property.PropertyType;

				// Only types marked serializable are gathered; others are skipped without
				// recursing into them.
				if( !propertyType.IsSerializable )
				{
					continue;
				}

				// Skipping self-typed properties prevents endless recursion on a direct self
				// reference.
				if( propertyType == type )
				{
					continue;
				}

				// list type properties are converted to array at code generator.
				if( propertyType.IsArray )
				{
					continue;
				}

				// Only List<> is skipped; other generic types still go through the remaining
				// checks.
				if( propertyType.IsGenericType )
				{
					Type genericTypeDefinition = propertyType.GetGenericTypeDefinition();

					if( genericTypeDefinition == typeof(List<>) )
					{
						continue;
					}
				}

				if( propertyType.IsPrimitive )
				{
					continue;
				}

				if( propertyType == typeof(string) )
				{
					continue;
				}

				// The check covers only this level's list, so recursive results may still add
				// duplicates.
				if( extraTypeList.Contains( propertyType ) )
				{
					continue;
				}

				extraTypeList.Add( property.PropertyType );
				// Recursion adds the nested types of each new property type, e.g. A with a B
				// property that has a C gives [B, C].
				extraTypeList.AddRange( GetsExtraTypes( propertyType, walkingTypes ) );
			}

			walkingTypes.Remove( type );

			return extraTypeList;
		}

		//--------------------------------------------------------------------------
		/// <summary>
		/// Performs deserialize process for inner manageing instance.
		/// </summary>
		/// <param name="deserializer">deserializer</param>
		private void Deserialize( XmlSerializer deserializer )
		{
			Ensure.Operation.True( !string.IsNullOrEmpty( this.Xml ) );

			if( deserializer == null )
			{
				deserializer = new XmlSerializer( typeof( TSerializedType ), this.extraTypes );
			}

			using( XmlTextReader textReader = new XmlTextReader( new StringReader( this.Xml ) ) )
			{
				// Whitespace nodes are dropped so indented content deserializes the same as
				// compact content.
				textReader.WhitespaceHandling = WhitespaceHandling.None;

				this.SerializeInstance = (TSerializedType)deserializer.Deserialize( textReader );
			}
		}

		//--------------------------------------------------------------------------
		/// <summary>
		/// Performs serialize process for inner manesigng instance.
		/// </summary>
		private void Serialize()
		{
			Ensure.Operation.ObjectNotNull( this.serializeInstance );

			StringBuilder sb = new StringBuilder();

			XmlWriterSettings settings = new XmlWriterSettings();

			// The declaration is omitted because this string is later written inside a larger
			// document.
			settings.OmitXmlDeclaration = true;

			XmlWriter writer = XmlWriter.Create( sb, settings );

			// Export writes into sb through the writer; the writer is not flushed or closed here
			// before sb is read.
			Export( writer );

			this.Xml = sb.ToString();
		}
		#endregion
		#endregion
	}
}
