/*
 * Defines the common sound component: playback parameters, nested 3D and CTR parameter groups, and
 * a link to a player component resolved from the PlayerReference name. The constructor opts in to
 * the dirty-query, binding-query, dirty-reset and binding-update events that the overrides below
 * answer. A PlayerReference change drops a player whose name no longer matches and bubbles a
 * rebind request. The binding pass looks the player up and writes its actual name back with change
 * bubbling suspended. Dirty state means PlayerReference differs from the copy taken at the last
 * reset.
 */
using System;
using System.ComponentModel;
using System.Windows.Input;
using BraraTia.SoundFoundation.Core;
using BraraTia.SoundFoundation.Core.Parameters;
using BraraTia.ToolDevelopmentKit.Collections;

namespace BraraTia.SoundFoundation.Projects {
	#region SoundSet.Sound component

	/// <summary>Specifies the sound difinition component that uses Sound Set.</summary>
	public class Sound : SoundSetItem {
		#region internal fields

		/// <summary>
		/// Starts empty, matching the initial PlayerReference, so a new sound is not dirty on this
		/// account.
		/// </summary>
		private string _PlayerReferenceCache = string.Empty;
		/// <summary>
		/// Set only by the binding pass, and cleared when PlayerReference changes to a name other
		/// than this player's.
		/// </summary>
		private Player _Player;

		#endregion

		#region public properties

		public Sound() {
			// Opts in to the routed queries and notifications handled by the overrides below.
			IsListenQueryComponentDirty = true;
			IsListenQuerySoundProjectItemBinding = true;
			IsListenResetComponentDirty = true;
			IsListenUpdateSoundProjectItemBinding = true;
		}

		/// <summary>Gets whether Player component have been linked.</summary>
		public bool LinkedPlayer {
			get { return _Player != null; }
		}

		/// <summary>Gets and sets the playback time.</summary>
		public string WaveTime { get; set; }

		/// <summary>Gets and sets the playback loop.</summary>
		public bool WaveLoop { get; set; }

		public Player TargetPlayer {
			get { return _Player; }
		}

		public override bool IsReference(Component component) {
			if (base.IsReference(component)) return true;
			// A component is also referenced when it is the linked player.
			if (_Player != null && _Player == component) return true;

			return false;
		}

		public string FilePath {
			get { return GetFilePathValue("FilePath"); }
			set { SetFilePathValue("FilePath", value); }
		}

		public int Volume {
			get { return GetIntValue("Volume"); }
			set { SetIntValue("Volume", value); }
		}

		public int PlayerPriority {
			get { return GetIntValue("PlayerPriority"); }
			set { SetIntValue("PlayerPriority", value); }
		}

		public string PlayerReference {
			get { return GetTextValue("PlayerReference"); }
			set { SetTextValue("PlayerReference", value); }
		}

		public int ActorPlayer {
			get { return GetIntValue("ActorPlayer"); }
			set { SetIntValue("ActorPlayer", value); }
		}

		public Sound3D Sound3D {
			// The 3D settings live inside a provider stored under "Sound3D". Getting and setting
			// go through the provider's Value rather than replacing the stored parameter;
			// CTRParameter works the same way.
			get { return GetValue<StaticParameterProvider<Sound3D>>("Sound3D").Value; }
			set { GetValue<StaticParameterProvider<Sound3D>>("Sound3D").Value = value; }
		}

		public CTRParameter CTRParameter {
			get { return GetValue<StaticParameterProvider<CTRParameter>>("CTRParameter").Value; }
			set { GetValue<StaticParameterProvider<CTRParameter>>("CTRParameter").Value = value; }
		}

		public ulong UserParameter {
			get { return GetULongValue("UserParameter"); }
			set { SetULongValue("UserParameter", value); }
		}

		#region protected class property

		/// <summary>
		/// Shared with subclasses so their change handlers can also ignore the binding pass's own
		/// writes.
		/// </summary>
		protected bool SuspendParameterValueChangedEventBubbling { get; set; }

		#endregion

		#endregion

		#region internal methods

		#region parameter

		/// <summary>Initializes the parameter value.</summary>
		protected override void InitializeParameters() {
			base.InitializeParameters();
			SetInstanceFilePathValue("FilePath", string.Empty);
			SetInstanceIntValue("Volume", 96, 0, 255);
			SetInstanceIntValue("PlayerPriority", 64, 0, 127);
			SetInstanceTextValue("PlayerReference", string.Empty);
			SetInstanceIntValue("ActorPlayer", 0, 0, 3);
			SetInstanceULongValue("UserParameter", 0, 0, 4294967295);
			{
				// The CTR group is registered as a whole, and its FrontBypass parameter again
				// under a slash-separated key, so it can be reached from the sound's own parameter
				// table.
				CTRParameterValue provider = new CTRParameterValue(new CTRParameter());
				Parameters.AddValue("CTRParameter", provider);

				Parameters.AddValue("CTRParameter/FrontBypass", provider.Value.Parameters["FrontBypass"]);
			}

			{
				// Likewise, eight of the nested Sound3D's parameters are also registered under
				// "Sound3D/" keys.
				Sound3DParameterValue provider = new Sound3DParameterValue(new Sound3D());
				Parameters.AddValue("Sound3D", provider);

				Parameters.AddValue("Sound3D/DecayCurve3D", provider.Value.Parameters["DecayCurve3D"]);
				Parameters.AddValue("Sound3D/DecayRatio3D", provider.Value.Parameters["DecayRatio3D"]);
				Parameters.AddValue("Sound3D/DopplerFactor3D", provider.Value.Parameters["DopplerFactor3D"]);
				Parameters.AddValue("Sound3D/Enable3DFilter", provider.Value.Parameters["Enable3DFilter"]);
				Parameters.AddValue("Sound3D/Enable3DPan", provider.Value.Parameters["Enable3DPan"]);
				Parameters.AddValue("Sound3D/Enable3DPriority", provider.Value.Parameters["Enable3DPriority"]);
				Parameters.AddValue("Sound3D/Enable3DSurroundPan", provider.Value.Parameters["Enable3DSurroundPan"]);
				Parameters.AddValue("Sound3D/Enable3DVolume", provider.Value.Parameters["Enable3DVolume"]);
			}
		}

		/// <summary>Gets the value of the PanMode.</summary>
		protected PanMode GetPanModeValue(string name) {
			// Each typed getter casts the stored value, so a name holding a different parameter
			// type throws InvalidCastException.
			return ((PanModeParameterValue)Parameters.GetValue(name)).Value;
		}

		/// <summary>Gets the value of the PanCurve.</summary>
		protected PanCurve GetPanCurveValue(string name) {
			return ((PanCurveParameterValue)Parameters.GetValue(name)).Value;
		}

		/// <summary>Gets the value of the DecayCurve3D.</summary>
		protected DecayCurve3D GetDecayCurve3DValue(string name) {
			return ((DecayCurve3DParameterValue)Parameters.GetValue(name)).Value;
		}

		/// <summary>Sets the value to the PanMode.</summary>
		protected void SetPanModeValue(string name, PanMode value) {
			// The setters write through the entry's untyped Value and assume the entry was added
			// earlier by the matching SetInstance method.
			Parameters[name].Value = value;
		}

		/// <summary>Sets the value to the PanCurve.</summary>
		protected void SetPanCurveValue(string name, PanCurve value) {
			Parameters[name].Value = value;
		}

		/// <summary>Sets the value to the DecayCurve3D.</summary>
		protected void SetDecayCurve3DValue(string name, DecayCurve3D value) {
			Parameters[name].Value = value;
		}

		/// <summary>Sets the instance of PanMode.</summary>
		protected void SetInstancePanModeValue(string name, PanMode value) {
			// Adds a new typed parameter value under the name, as InitializeParameters does for
			// the sound's other parameters.
			Parameters.AddValue(name, new PanModeParameterValue(value));
		}

		/// <summary>Sets the instance of PanCurve.</summary>
		protected void SetInstancePanCurveValue(string name, PanCurve value) {
			Parameters.AddValue(name, new PanCurveParameterValue(value));
		}

		/// <summary>Sets the instance of DecayCurve3D.</summary>
		protected void SetInstanceDecayCurve3DValue(string name, DecayCurve3D value) {
			Parameters.AddValue(name, new DecayCurve3DParameterValue(value));
		}

		#endregion

		#region routing

		/// <summary>Called before the ValueChanged event occurs.</summary>
		protected override void OnParameterValueChanged(ParameterEventArgs e) {
			base.OnParameterValueChanged(e);
			// Skipped while the binding pass writes PlayerReference itself, which would otherwise
			// request a rebind from within a rebind.
			if (SuspendParameterValueChangedEventBubbling) return;

			if (e.Key == "PlayerReference") {
				// A linked player is kept only while its name equals the new reference. For
				// example, changing the reference from "P1" to "P2" while linked to P1 drops the
				// link. A rebind is requested either way.
				if (_Player != null && _Player.Name != PlayerReference) {
					// removes a observers of dependency
					_Player = null;
				}
				// adds a observers of dependency
				Router.BubbleEvent(new RoutingEventArgs(new RequestUpdateSoundProjectItemBindingEvent(), this));
				return;
			}
		}

		/// <summary>Called when the Component is interpreted.</summary>
		protected override void OnUpdateSoundProjectItemBinding(ComponentManagerEventArgs e) {
			// The current name of a linked player is passed along with the reference name, so the
			// lookup can still match a player renamed since the reference was set.
			string[] names;
			if (_Player != null) {
				names = new string[] { PlayerReference, _Player.Name };
			}
			else {
				names = new string[] { PlayerReference };
			}
			// The result replaces the link even when it is null.
			_Player = FindComponent<Player>(e.ComponentManager, names);
			if (_Player != null) {
				// Writes the player's actual name back with bubbling suspended, so this write
				// neither clears the link nor requests another rebind. For example, a player
				// renamed from P1 to P2 leaves PlayerReference as "P2".
				SuspendParameterValueChangedEventBubbling = true;
				PlayerReference = _Player.Name;
				SuspendParameterValueChangedEventBubbling = false;
			}
		}

		/// <summary>The event to determine both Component dependency.</summary>
		protected override void OnQuerySoundProjectItemBinding(QuerySoundProjectItemBindingEventArgs e) {
			// Adds this sound at most once, and only when the queried component is its linked
			// player.
			if (e.BindingComponents.Contains(this)) return;
			if (e.Component == _Player) e.BindingComponents.Add(this);
		}

		/// <summary>Compares the state of the Component is in.</summary>
		protected override void OnQueryComponentDirty(QueryComponentDirtyEventArgs e) {
			// Only ever sets Result to true, so a dirty verdict reached elsewhere is kept.
			if (_PlayerReferenceCache != PlayerReference) e.Result = true;
		}

		protected override void OnResetComponentDirty(RoutingEventArgs e) {
			// Commits the current name as the baseline for the next dirty query.
			_PlayerReferenceCache = PlayerReference;
		}

		#endregion
		#endregion

	}
	#endregion
}
