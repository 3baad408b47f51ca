using System.Runtime.InteropServices;

namespace BraraTia.SoundFoundation.Core.Win32
{
    /// <summary>
    /// MIDIINCAPS of the Windows multimedia API: the capabilities of a MIDI input device.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
    public struct MIDIINCAPS
    {
        public ushort wMid;
        public ushort wPid;
        public uint vDriverVersion;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
        public string strPname;
        public uint dwSupport;
    }

    /// <summary>
    /// The MIDI input functions of winmm.dll (Windows only).
    /// </summary>
    public static class Winmm
    {
        [DllImport("winmm.dll", EntryPoint = "midiInGetNumDevs")]
        public static extern uint MidiInGetNumDevs();

        [DllImport("winmm.dll", EntryPoint = "midiInGetDevCaps", CharSet = CharSet.Auto)]
        public static extern uint MidiInGetDevCaps(uint uDeviceID, out MIDIINCAPS caps, uint cbMidiInCaps);
    }
}
