using System;

using BraraTia.SoundFoundation.Core;

namespace BraraTia.SoundFoundation.Projects
{
	/// <summary>
	///  Represents the sound set document.
	/// </summary>
	public class SoundSetDocument : SoundDocument
	{
		private string						 documentTypeName = string.Empty;
		private ComponentDictionaryImpl		 children;
		private SoundSet					 soundSet;

		/// <summary>
		///   Initializes a new instance of the <see cref="SoundSetDocument">SoundSetDocument</see> class.
		/// </summary>
		/// 
		/// <param name="documentTypeName">
		///   Document type name.
		/// </param>
		public SoundSetDocument( string documentTypeName )
		{
			if ( documentTypeName == null ) throw new ArgumentNullException( "documentTypeName" );
			// Empty type names are rejected as well as null, because the name is returned as
			// TypeName.
			if ( documentTypeName.Length == 0 ) throw new ArgumentException( "documentTypeName.Length must not be 0." );

			this.documentTypeName = documentTypeName;
			// Holds at most the current sound set, keyed by its name when it was assigned.
			this.children = new ComponentDictionaryImpl();
		}

		/// <summary>
		///   Raises when SoundSet is changed otherwise are not.
		/// </summary>
		public event EventHandler SoundSetChanged;

		/// <summary>
		///   Gets and Sets the value of SoundSet.
		/// </summary>
		public SoundSet SoundSet
		{
			get
			{
				return this.soundSet;
			}

			set
			{
				// Assigning the same instance does nothing and raises no event; assigning null
				// removes the set and still raises the event.
				if ( value != this.soundSet )
				{
					if ( this.soundSet != null )
					{
						this.children.Remove( this.soundSet );
					}

					this.soundSet = value;

					if ( this.soundSet != null )
					{
						this.children.Add( this.soundSet.Name, this.soundSet );
					}

					OnSoundSetChanged( EventArgs.Empty );
				}
			}
		}

		#region - Document -

		/// <summary>
		///   Gets the top components which are contained in this document.
		/// </summary>
		public override Component[] TopComponents
		{
			get
			{
				// Always a single-element array; its element is null while no sound set is
				// assigned.
				return new Component[] { this.SoundSet };
			}
		}

		/// <summary>
		///   Gets the actual document type.
		/// </summary>
		public override string TypeName
		{
			get
			{
				return this.documentTypeName;
			}
		}

		/// <summary>
		///   No copy is made; as <see cref="BankDocument"/>, returns null.
		/// </summary>
		public override object Clone()
		{
			return null;
		}

		#endregion

		/// <summary>
		///   Raises the <see cref="SoundSetChanged"/> event.
		/// </summary>
		protected virtual void OnSoundSetChanged( EventArgs e )
		{
			if ( SoundSetChanged != null )
			{
				SoundSetChanged( this, e );
			}
		}
	}

}
