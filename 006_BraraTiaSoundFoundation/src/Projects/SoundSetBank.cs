using System;
using System.Diagnostics.CodeAnalysis;

using BraraTia.SoundFoundation.Core;
using BraraTia.SoundFoundation.Core.Parameters;

namespace BraraTia.SoundFoundation.Projects
{
	/// <summary>
	///   Represents a sound set bank that are loaded as memory blocks in the soundset archive.
	/// </summary>
	public class SoundSetBank : SoundSetItem
	{
		public const string ParameterNameOfFilePath = "FilePath";

		private WaveArchive	targetWaveArchive;
		private bool	    suspendParameterValueChangedEventBubbling;
		/// <summary>
		/// Reference value saved at the last dirty reset. It starts empty and the default reference
		/// is "(AutoShared)", so a new bank reports dirty until its first reset.
		/// </summary>
		private string oldWaveArchiveReference = string.Empty;

		/// <summary>
		///   Initializes a new instance of the <see cref="SoundSetBank"/> class.
		/// </summary>
		public SoundSetBank()
		{
			// Opts this bank into the routed dirty and binding events that the overrides below
			// handle.
			this.IsListenQueryComponentDirty = true;
			this.IsListenQuerySoundProjectItemBinding = true;
			this.IsListenResetComponentDirty = true;
			this.IsListenUpdateSoundProjectItemBinding = true;
		}
		
		/// <summary>
		/// Gets the target wave archive.
		/// </summary>
		public WaveArchive TargetWaveArchive
		{
			get
			{
				return this.targetWaveArchive;
			}
		}

		/// <summary>
		///   Gets and sets the file path of the wave archive.
		/// </summary>
		public string FilePath
		{
			get
			{
				return this.GetFilePathValue( ParameterNameOfFilePath );
			}

			set
			{
				this.SetFilePathValue( ParameterNameOfFilePath, value );
			}
		}

		/// <summary>
		///   Gets and sets the reference of the wave archive.
		/// </summary>
		public string WaveArchiveReference
		{
			get
			{
				return this.GetTextValue( "WaveArchiveReference" );
			}

			set
			{
				this.SetTextValue( "WaveArchiveReference", value );
			}
		}

		/// <summary>
		///   Determines whether binded or not.
		/// </summary>
		public bool LinkedWaveArchive
		{
			get
			{
				// The two automatic placeholders count as linked even when no archive object is
				// bound.
				return ( ( this.WaveArchiveReference == "(AutoShared)" ) ||
						 ( this.WaveArchiveReference == "(AutoIndividual)" ) ||
						 ( this.targetWaveArchive != null ) );
			}
		}

		/// <summary>
		///   Determines whether an event is bubbling or not when any parameters are changed.
		/// </summary>
		private bool SuspendParameterValueChangedEventBubbling
		{
			get
			{
				return this.suspendParameterValueChangedEventBubbling;
			}

			set
			{
				this.suspendParameterValueChangedEventBubbling = value;
			}
		}
		/// <summary>
		///   Determines whether the specified component is a reference of this component.
		/// </summary>
		/// 
		/// <param name="component">
		///   A <see cref="Component"/> to determine.
		/// </param>
		/// 
		/// <returns>
		///   True if the specified component is a reference of this component otherwise are not.
		/// </returns>
		public override bool IsReference( Component component )
		{
			if ( base.IsReference( component ) )
			{
				return true;
			}

			// The null check stops a null component from matching a bank that has no bound
			// archive.
			return ( this.targetWaveArchive != null && this.targetWaveArchive == component );
		}

		/// <summary>
		///   OnInitializeParameters method that is call to initialize parameters.
		/// </summary>
		[SuppressMessage( "Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1" )]
		protected override void InitializeParameters()
		{
			base.InitializeParameters();

			this.SetInstanceFilePathValue( ParameterNameOfFilePath, string.Empty );
			// New banks default to the automatic shared placeholder instead of a named archive.
			this.SetInstanceTextValue( "WaveArchiveReference", "(AutoShared)" );
		}

		/// <summary>
		///   OnParameterValueChanged method that is call when parameters are changed.
		/// </summary>
		/// 
		/// <param name="e">
		///   A <see cref="ParameterEventArgs">ParameterEventArgs</see>.
		/// </param>
		protected override void OnParameterValueChanged( ParameterEventArgs e )
		{
			base.OnParameterValueChanged( e );

			// Suppressed while the binding update writes the resolved name back, so that write
			// does not request another binding update.
			if ( !this.SuspendParameterValueChangedEventBubbling )
			{
				if ( e.Key == "WaveArchiveReference" )
				{
					// Drops a binding whose name no longer matches the reference, so the next
					// update resolves the new reference instead of keeping the old archive.
					if ( this.targetWaveArchive != null && this.targetWaveArchive.Name != this.WaveArchiveReference )
					{
						this.targetWaveArchive = null;
					}

					this.Router.BubbleEvent( new RoutingEventArgs( new RequestUpdateSoundProjectItemBindingEvent(), this ) );
				}
			}
		}

		/// <summary>
		///   OnUpdateSoundProjectItemBinding method that is call when updating for binding each sound project item.
		/// </summary>
		/// 
		/// <param name="e">
		///   A <see cref="ComponentManagerEventArgs">ComponentManagerEventArgs</see>.
		/// </param>
		protected override void OnUpdateSoundProjectItemBinding( ComponentManagerEventArgs e )
		{
			base.OnUpdateSoundProjectItemBinding( e );

			// The lookup keys are the stored reference and, when an archive is bound, that
			// archive's current name.
			string[] path1 = ( this.targetWaveArchive == null )
							  ? new string[] { this.WaveArchiveReference }
							  : new string[] { this.WaveArchiveReference, this.targetWaveArchive.Name };

			// Replaces any earlier binding; if nothing is found, the bank becomes unbound but
			// keeps its reference text.
			this.targetWaveArchive = this.FindComponent<WaveArchive>( e.ComponentManager, path1 );

			// On success the reference is rewritten to the archive's exact name, with bubbling
			// suspended around the write.
			if ( this.targetWaveArchive != null )
			{
				this.SuspendParameterValueChangedEventBubbling = true;
				this.WaveArchiveReference = this.targetWaveArchive.Name;
				this.SuspendParameterValueChangedEventBubbling = false;
			}
		}

		/// <summary>
		///   OnQuerySoundProjectItemBinding method that is call when query reference components binding this component in generating a sound project item.
		/// </summary>
		/// 
		/// <param name="e">
		///   A <see cref="QuerySoundProjectItemBindingEventArgs">QuerySoundProjectItemBindingEventArgs</see>.
		/// </param>
		protected override void OnQuerySoundProjectItemBinding( QuerySoundProjectItemBindingEventArgs e )
		{
			base.OnQuerySoundProjectItemBinding( e );

			// Reports this bank as depending on the queried archive; the Contains check keeps it
			// from being listed twice.
			if ( e.Component == this.targetWaveArchive && !e.BindingComponents.Contains( this ) )
			{
				e.BindingComponents.Add( this );
			}
		}

		/// <summary>
		///   OnQueryComponentDirty method that is call when query dirty state for each component.
		/// </summary>
		/// 
		/// <param name="e">
		///   A <see cref="QueryComponentDirtyEventArgs">QueryComponentDirtyEventArgs</see>.
		/// </param>
		protected override void OnQueryComponentDirty( QueryComponentDirtyEventArgs e )
		{
			base.OnQueryComponentDirty( e );

			// Dirty when the reference differs from the value saved at the last reset; other
			// parameters are left to the base check.
			if ( this.oldWaveArchiveReference != this.WaveArchiveReference )
			{
				e.Result = true;
			}
		}
		/// <summary>
		///   OnResetComponentDirty method that is call when reset dirty state for each component.
		/// </summary>
		/// 
		/// <param name="e">
		///   A <see cref="RoutingEventArgs">RoutingEventArgs</see>.
		/// </param>
		protected override void OnResetComponentDirty( RoutingEventArgs e )
		{
			base.OnResetComponentDirty( e );

			// Takes the current reference as the new clean baseline for the dirty check above.
			this.oldWaveArchiveReference = this.WaveArchiveReference;
		}

	}
}
