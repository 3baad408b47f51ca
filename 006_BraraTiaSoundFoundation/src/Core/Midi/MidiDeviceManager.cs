/*
 * Builds a fresh list of the MIDI input devices that the Windows multimedia API reports, each time
 * InputDevices is read. It asks Winmm for the device count, queries each index for its
 * capabilities, and wraps the index and product name in a MidiInputDevice. The private
 * MidiInputDeviceList keys those devices by Name.
 */
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics.Contracts;
using System.Runtime.InteropServices;
using BraraTia.ToolDevelopmentKit;
using BraraTia.ToolDevelopmentKit.Collections;
using BraraTia.SoundFoundation.Core.Win32;

namespace BraraTia.SoundFoundation.Core.Midi
{
  /// <summary>
  /// MIDIデバイスの管理を行います。
  /// </summary>
  public static class MidiDeviceManager
  {
    /// <summary>
    /// 利用可能なMIDI入力デバイスを取得します。
    /// </summary>
    /// <value>MIDI入力デバイスのリスト。</value>
    public static IKeyedList<string, MidiInputDevice> InputDevices
    {
      get
      {
        // A new list is built on every read, so callers get a snapshot and should cache it rather
        // than re-read the property in a loop.
        IKeyedList<string, MidiInputDevice> devices = new MidiInputDeviceList();

        // Device ids are the zero-based indexes 0 to count-1, and the count is queried again on
        // each pass.
        for (uint id = 0; id < Winmm.MidiInGetNumDevs(); id++)
        {
          MIDIINCAPS inputDeviceCaps = new MIDIINCAPS();

          // The struct size is passed so the API knows how much of MIDIINCAPS it may fill.
          Winmm.MidiInGetDevCaps(id, out inputDeviceCaps, (uint)Marshal.SizeOf(inputDeviceCaps));

          devices.Add(new MidiInputDevice((int)id, inputDeviceCaps.strPname));
        }

        return devices;
      }
    }

    /// <summary>
    /// Keys each device by its Name through the selector given to the base, over an ObservableList
    /// store.
    /// </summary>
    private sealed class MidiInputDeviceList : KeyedListDecorator<string, MidiInputDevice>
    {
      public MidiInputDeviceList()
        : base(new ObservableList<MidiInputDevice>(), item => item.Name)
      { }
    }

  }

}
