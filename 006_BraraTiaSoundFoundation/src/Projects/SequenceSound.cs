/*
 * Extends a sound with sequence-specific parameters and an ordered list of references to sound set
 * banks, which are resolved by name into bank components. Changing the list, or the target name of
 * any reference in it, clears the resolved banks and bubbles a request to rebind. The binding pass
 * then looks up each name through the component manager and stores the results in reference order.
 * The resolved banks are reported to dependency queries. The dirty check compares the current
 * names with a snapshot taken at the last dirty reset.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using BraraTia.SoundFoundation.Core;
using BraraTia.SoundFoundation.Core.Parameters;
using BraraTia.ToolDevelopmentKit.Collections;

namespace BraraTia.SoundFoundation.Projects {
	#region SoundSet.SequenceSound component

	/// <summary>Specifies the sound difinition component entrusted by Sequence Player of capacity in the Sound Set.</summary>
	public class SequenceSound : Sound {
		/// <summary>
		/// Target names in order as of the last dirty reset. OnQueryComponentDirty compares the
		/// live list against this snapshot.
		/// </summary>
		private List<string> _SoundSetBankReferencesCache = new List<string>();
		/// <summary>
		/// Banks filled by the binding pass with one lookup result per reference, in reference
		/// order. Null entries count as unresolved in LinkedSoundSetBank.
		/// </summary>
		private List<SoundSetBank> _SoundSetBanks = new List<SoundSetBank>();

		#region public properties

		public SequenceSoundFileType FileType {
			get { return GetSequenceSoundFileTypeValue("SequenceSoundFileType"); }
			set { SetSequenceSoundFileTypeValue("SequenceSoundFileType", value); }
		}

		public string StartPosition {
			get { return GetTextValue("StartPosition"); }
			set { SetTextValue("StartPosition", value); }
		}

		public ObservableList<ComponentReference> SoundSetBankReferences {
			get {
				const string key = "SoundSetBankReferences";
				return GetValue<ObservableList<ComponentReference>>(key);
			}
			set {
				const string key = "SoundSetBankReferences";
				SetValue<ObservableList<ComponentReference>>(key, value);
			}
		}

		public int ChannelPriority {
			get { return GetIntValue("ChannelPriority"); }
			set { SetIntValue("ChannelPriority", value); }
		}

		public bool ReleasePriorityFixed {
			get { return GetBoolValue("ReleasePriorityFixed"); }
			set { SetBoolValue("ReleasePriorityFixed", value); }
		}

		/// <summary>
		/// Returns the internal list itself, so callers see it cleared and refilled on every
		/// rebind.
		/// </summary>
		public System.Collections.Generic.IList<SoundSetBank> SoundSetBanks {
			get { return _SoundSetBanks; }
		}

		/// <summary>
		/// True only when the counts match and no entry is null. After the list is cleared by a
		/// reference change, this is false for any non-empty reference list until the binding pass
		/// runs again. An empty reference list gives true.
		/// </summary>
		public bool LinkedSoundSetBank {
			get { return _SoundSetBanks.Count == SoundSetBankReferences.Count && !_SoundSetBanks.Contains(null); }
		}

		#endregion

		public override bool IsReference(Component component) {
			if (base.IsReference(component)) return true;
			// Besides what the base class reports, a bank counts as referenced when it is among
			// the resolved banks.
			if (component is SoundSetBank) return _SoundSetBanks.Contains(component as SoundSetBank);
			return false;
		}

		#region internal methods

		#region parameter

		/// <summary>Initializes the parameter value.</summary>
		protected override void InitializeParameters() {
			base.InitializeParameters();
			SetInstanceSequenceSoundFileTypeValue("SequenceSoundFileType", SequenceSoundFileType.Smf);
			SetInstanceTextValue("StartPosition", string.Empty);
			// The list is stored as a ComponentReferenceCollection so it can be written and parsed
			// as comma-separated names. It must exist before the CollectionChanged subscription
			// below reads it through the property.
			Parameters.AddValue("SoundSetBankReferences", new ComponentReferenceCollection());
			SetInstanceIntValue("ChannelPriority", 64, 0, 127);
			SetInstanceBoolValue("ReleasePriorityFixed", false);

			// adds arguments changed handler
			SoundSetBankReferences.CollectionChanged += OnCollectionChanged;
		}

		/// <summary>Gets the value of the SequenceSoundFileType.</summary>
		protected SequenceSoundFileType GetSequenceSoundFileTypeValue(string name) {
			// The cast requires that the name holds a SequenceSoundFileTypeParameterValue; any
			// other stored type throws InvalidCastException.
			return ((SequenceSoundFileTypeParameterValue)Parameters.GetValue(name)).Value;
		}

		/// <summary>Sets the value to the SequenceSoundFileType.</summary>
		protected void SetSequenceSoundFileTypeValue(string name, SequenceSoundFileType value) {
			Parameters[name].Value = value;
		}

		/// <summary>Sets the instance of SequenceSoundFileType.</summary>
		protected void SetInstanceSequenceSoundFileTypeValue(string name, SequenceSoundFileType value) {
			Parameters.AddValue(name, new SequenceSoundFileTypeParameterValue(value));
		}

		#endregion

		#region routing

		/// <summary>Called before the ValueChanged event occurs.</summary>
		protected override void OnParameterValueChanged(ParameterEventArgs e) {
			base.OnParameterValueChanged(e);
			// While the sound rewrites its own parameters during binding, changes are not turned
			// into rebind requests.
			if (SuspendParameterValueChangedEventBubbling) return;

			// The old banks may no longer match the new names, so they are discarded and a bubbled
			// routing event asks for the bindings to be rebuilt.
			if (e.Key == "SoundSetBankReferences") {
				// removes a observers of dependency
				_SoundSetBanks.Clear();
				{
					// adds a observers of dependency
					Router.BubbleEvent(new RoutingEventArgs(new RequestUpdateSoundProjectItemBindingEvent(), this));
				}
				return;
			}
		}

		/// <summary>Called when the Component is interpreted.</summary>
		protected override void OnUpdateSoundProjectItemBinding(ComponentManagerEventArgs e) {
			// The base call resolves the player first; the banks are then rebuilt from scratch.
			base.OnUpdateSoundProjectItemBinding(e);

			// removes a observers of dependency
			_SoundSetBanks.Clear();

			// Appending each lookup result as returned keeps banks index-aligned with references,
			// which LinkedSoundSetBank relies on when it compares counts.
			foreach (var reference in SoundSetBankReferences) {
				var component = FindComponent<SoundSetBank>(e.ComponentManager, reference.TargetName);
				// adds a observers of dependency
				_SoundSetBanks.Add(component);
			}
		}

		/// <summary>The event to determine both Component dependency.</summary>
		protected override void OnQuerySoundProjectItemBinding(QuerySoundProjectItemBindingEventArgs e) {
			base.OnQuerySoundProjectItemBinding(e);
			// The sound may already have been added by the base player check, so it is added at
			// most once.
			if (e.BindingComponents.Contains(this)) return;
			if (e.Component is SoundSetBank && SoundSetBanks.Contains(e.Component as SoundSetBank)) e.BindingComponents.Add(this);
		}

		/// <summary>Compares the state of the Component is in.</summary>
		protected override void OnQueryComponentDirty(QueryComponentDirtyEventArgs e) {
			base.OnQueryComponentDirty(e);
			// Stops as soon as the base check has found a change.
			if (e.Result) return;

			// A count change alone marks the sound dirty. Otherwise names are compared by
			// position, so reordering "A","B" to "B","A" also counts as dirty.
			if (SoundSetBankReferences.Count != _SoundSetBankReferencesCache.Count) {
				e.Result = true;
				return;
			}

			for (int index = 0; index < _SoundSetBankReferencesCache.Count; index++) {
				if (SoundSetBankReferences[index].TargetName != _SoundSetBankReferencesCache[index]) {
					e.Result = true;
					return;
				}
			}

		}

		/// <summary>Called when the Component is committed.</summary>
		protected override void OnResetComponentDirty(RoutingEventArgs e) {
			// Takes a fresh snapshot of the names so the next dirty query compares against the
			// committed state.
			base.OnResetComponentDirty(e);
			_SoundSetBankReferencesCache.Clear();
			foreach (ComponentReference reference in SoundSetBankReferences) {
				_SoundSetBankReferencesCache.Add(reference.TargetName);
			}
		}

		#endregion

		#endregion

		#region private methods

		/// <summary>
		/// Keeps a PropertyChanged listener on the references in the list: added items are
		/// subscribed and items reported in OldItems are unsubscribed.
		/// </summary>
		private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) {
			switch (e.Action) {
			case NotifyCollectionChangedAction.Add: {
				if (e.NewItems != null) {
					foreach (ComponentReference component in e.NewItems) {
						component.PropertyChanged += OnTargetNamePropertyChanged;
					}
				}
				break;
			}
			case NotifyCollectionChangedAction.Remove:
			case NotifyCollectionChangedAction.Reset: {
				if (e.OldItems != null) {
					foreach (ComponentReference component in e.OldItems) {
						component.PropertyChanged -= OnTargetNamePropertyChanged;
					}
				}
				break;
			}
			}
		}

		/// <summary>
		/// Renaming one reference has the same effect as changing the list: banks are cleared and a
		/// rebind is requested, unless bubbling is suspended.
		/// </summary>
		private void OnTargetNamePropertyChanged(object sender, PropertyChangedEventArgs e) {
			if (SuspendParameterValueChangedEventBubbling) return;
			if (e.PropertyName == "TargetName") {
				// removes a observers of dependency
				_SoundSetBanks.Clear();
				// adds a observers of dependency
				Router.BubbleEvent(new RoutingEventArgs(new RequestUpdateSoundProjectItemBindingEvent(), this));
			}
		}

		#endregion
	}
	#endregion

}
