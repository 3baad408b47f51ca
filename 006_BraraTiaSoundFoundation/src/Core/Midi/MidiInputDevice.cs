/*
 * Holds one MIDI input device as an index-and-name pair. The values are fixed at construction,
 * because both setters are private and only the constructor calls them. MidiDeviceManager creates
 * these from the device index and the product name.
 */
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics.Contracts;
using BraraTia.ToolDevelopmentKit;
using BraraTia.ToolDevelopmentKit.Collections;
using BraraTia.SoundFoundation.Core.Win32;

namespace BraraTia.SoundFoundation.Core.Midi
{
  /// <summary>
  /// MIDI入力デバイスを表現します。
  /// </summary>
  public class MidiInputDevice
  {
    private int id;
    private string name;

    /// <summary>
    /// <see cref="BraraTia.SoundFoundation.Core.Midi.MidiInputDevice"/> クラスの新しいインスタンスを初期化します。
    /// </summary>
    /// <param name="id">MIDI入力デバイスの識別子。</param>
    /// <param name="name">MIDI入力デバイスの名称。</param>
    public MidiInputDevice(int id, string name)
    {
      // The id is the device index used by the Windows MIDI calls, so it is checked to be
      // non-negative before it is stored.
      Ensure.Argument.True(id >= 0);
      Ensure.Argument.NotNull(name);

      // The values go through the private setters, so after this point nothing outside the class
      // can change them.
      this.ID = id;
      this.Name = name;
    }

    /// <summary>
    /// MIDI入力デバイスの識別子を取得または設定します。
    /// </summary>
    /// <value>MIDI入力デバイスの識別子。</value>
    public int ID
    {
      get { return this.id; }
      private set { this.id = value; }
    }

    /// <summary>
    /// MIDI入力デバイスの名称を取得または設定します。
    /// </summary>
    /// <value>MIDI入力デバイスの名称。</value>
    public string Name
    {
      get { return this.name; }
      private set { this.name = value; }
    }

  }

}
