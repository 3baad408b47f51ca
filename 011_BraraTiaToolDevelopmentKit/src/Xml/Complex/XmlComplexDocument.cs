using System;
using System.Collections.Generic;

using BraraTia.ToolDevelopmentKit;
using BraraTia.ToolDevelopmentKit.Collections;
using BraraTia.ToolDevelopmentKit.ComponentModel;

namespace BraraTia.ToolDevelopmentKit.Xml.Complex
{
	//------------------------------------------------------------------------------
	/// <summary>
	/// XmlComplexDocument is a implementation of IXmlComplexDocument.
	/// </summary>
	public class XmlComplexDocument :
		ObservableObject,
		IXmlComplexDocument
	{
		#region fields

		/// <summary>
		/// root element name: this member should not be changed.
		/// </summary>
		private string rootElementName;

		/// <summary>
		/// Contents: this member should not be changed.
		/// </summary>
		private IList<IXmlContent> contents = new ObservableInstanceList<IXmlContent>();
		#endregion fields

		#region ctors
		//--------------------------------------------------------------------------
		/// <summary>
		/// ctor
		/// $Remark this ctor is demanded to create contents on resolver.
		/// </summary>
		/// <param name="rootElementName">root element name</param>
		public XmlComplexDocument( string rootElementName )
		{
			// Null is rejected but an empty name is allowed here.
			Ensure.Argument.NotNull( rootElementName );

			Initialize( rootElementName );
		}

		//--------------------------------------------------------------------------
		/// <summary>
		/// copy ctor
		/// </summary>
		/// <param name="source">source</param>
		public XmlComplexDocument( XmlComplexDocument source )
		{
			Ensure.Argument.NotNull( source );

			// Set clears Contents and the root name before copying, so field initializers must
			// have run first.
			Set( source );
		}
		#endregion ctors

		#region properties
		//--------------------------------------------------------------------------
		/// <summary>
		/// Gets or Sets RootElementName when property is invoked.
		/// </summary>
		public string RootElementName
		{
			get
			{
				return this.rootElementName;
			}

			set
			{
				Ensure.Argument.NotNull( value );

				this.rootElementName = value;
				OnPropertyChanged( "RootElementName" );
			}
		}

		//--------------------------------------------------------------------------
		/// <summary>
		/// Gets or Sets property contents.
		/// </summary>
		public IList<IXmlContent> Contents
		{
			get
			{
				return this.contents;
			}

			set
			{
				Ensure.Argument.NotNull( value );

				// The given list replaces the default observable list, so later changes go to the
				// caller's list.
				this.contents = value;
				OnPropertyChanged( "Contents" );
			}
		}
		#endregion properties

		#region methods

		#region public methods
		//--------------------------------------------------------------------------
		/// <summary>
		/// Gets deeply copy of this document.
		/// </summary>
		/// <returns>object is clone of this document.</returns>
		public object Clone()
		{
			return new XmlComplexDocument( this );
		}

		//--------------------------------------------------------------------------
		/// <summary>
		/// Sets given object as inner members.
		/// </summary>
		/// <param name="source">object source that can be in IXmlComplexDocument.</param>
		public void Set( object source )
		{
			// A source that is not an IXmlComplexDocument becomes null and fails the argument
			// check in Set.
			Set( source as IXmlComplexDocument );
		}
		#endregion public methods

		#region object class members
		//--------------------------------------------------------------------------
		/// <summary>
		/// Performs the equality operation between instances.
		/// </summary>
		/// <param name="obj">object referecne</param>
		public override bool Equals( object obj )
		{
			return CheckClassEqualityUtil<IXmlComplexDocument>.Equals(
				this,
				obj,
				Equals );
		}

		//--------------------------------------------------------------------------
		/// <summary>
		/// Gets hash value for hash table.
		/// </summary>
		/// <returns>hash value</returns>
		public override int GetHashCode()
		{
			// Throws if RootElementName is null, which the ctors and setter prevent.
			int hashCode = RootElementName.GetHashCode();

			foreach( IXmlContent content in Contents )
			{
				hashCode ^= content.GetHashCode();
			}

			return hashCode;
		}
		#endregion

		#endregion methods

		#region protected methods
		//--------------------------------------------------------------------------
		/// <summary>
		/// performs copying data using this object protected members.
		/// </summary>
		/// <param name="source">source that can be in IXmlComplexDocument.</param>
		protected void Set( IXmlComplexDocument source )
		{
			Ensure.Argument.NotNull( source );

			Initialize( source.RootElementName );

			foreach( IXmlContent content in source.Contents )
			{
				// Each content is cloned so the copy does not share content objects with the
				// source.
				Contents.Add( content.Clone() as IXmlContent );
			}
		}

		//--------------------------------------------------------------------------
		/// <summary>
		/// performs initializing this object protected members.
		/// </summary>
		/// <param name="rootElementName">
		/// root element name.
		/// But this value should be same RootElementName's value ofr deep copying.
		/// It is impossible to change RootElementName deeply copying process.
		/// </param>
		protected void Initialize( string rootElementName )
		{
			Ensure.Argument.NotNull( rootElementName );

			this.rootElementName = rootElementName;

			// Clearing makes Set replace the contents rather than append to them.
			Contents.Clear();
		}

		#region Overridable
		//--------------------------------------------------------------------------
		/// <summary>
		/// For 'Equals' method.
		/// this function should be changed, when document newly enhanced.
		/// </summary>
		/// <param name="obj">target document</param>
		/// <returns>true: equality, false various</returns>
		protected bool Equals( IXmlComplexDocument obj )
		{
			if( obj == null )
			{
				return false;
			}

			if( this.RootElementName != obj.RootElementName )
			{
				return false;
			}

			// Contents are compared in order, so the same items in a different order are not
			// equal.
			if( this.Contents.Count != obj.Contents.Count )
			{
				return false;
			}

			for( int cnt = 0; cnt < this.Contents.Count; ++cnt )
			{
				if( !this.Contents[cnt].Equals( obj.Contents[cnt] ) )
				{
					return false;
				}
			}

			return true;
		}
		#endregion
		#endregion protected methods
	}
}
