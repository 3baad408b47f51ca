/*
 * Holds an NW4R XML bank as a document whose type name matches the one used by its factory and
 * reader.
 */
using BraraTia.SoundFoundation.Documents;
using BraraTia.SoundFoundation.Legacies.FileFormat.Nw4rFileFormat;

namespace BraraTia.SoundFoundation.Projects
{
  public class BankRvlDocument : Document
  {
    public Nw4rXmlBank Bank
    {
      get { return this._bank; }
      set { this._bank = value; }
    }

    public override string TypeName
    {
      get
      {
        return "NW4R Bank LegacyDocument";
      }
    }

    public override object Clone()
    {
      return null;
    }

    private Nw4rXmlBank _bank = null;
  }
}
