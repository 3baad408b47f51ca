/*
 * Stores a list of component references as a parameter value and converts it to and from a single
 * text of target names separated by commas.
 */
using System;
using BraraTia.SoundFoundation.Core.Parameters;
using BraraTia.ToolDevelopmentKit.Collections;

namespace BraraTia.SoundFoundation.Projects {
	public class ComponentReferenceCollection : CollectionParameterValue<ObservableList<ComponentReference>> {
		#region constructors

		public ComponentReferenceCollection()
			: base(new ObservableList<ComponentReference>()) {
		}

		#endregion

		#region public methods

		public override string ToString() {
			string result = string.Empty;
			// Names are joined in list order, so references to A and B give "A,B", and an empty
			// list gives an empty string.
			foreach (ComponentReference reference in Value) {
				if (result != string.Empty)
					result += ",";
				result += reference.TargetName;
			}
			return result;
		}

		#endregion

		#region private methods

		protected override ObservableList<ComponentReference> ParseInternal(string text) {
			// Empty text keeps the current list and returns it. Any other text replaces the list,
			// and "A,,B" gives three references, the middle one with an empty name.
			if (text != string.Empty) {
				ObservableList<ComponentReference> result = new ObservableList<ComponentReference>();
				string[] names = text.Split(',');
				foreach (string name in names) {
					ComponentReference reference = new ComponentReference();
					reference.TargetName = name;
					result.Add(reference);
				}
				Value = result;
			}
			return Value;
		}

		#endregion
	}
}
