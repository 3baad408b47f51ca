using BraraTia.SoundFoundation.Documents;

namespace BraraTia.SoundFoundation.Projects
{
  /// <summary>
  /// Creates empty BankRvlDocument instances under the shared NW4R bank type name.
  /// </summary>
  public class BankRvlDocumentFactory : IDocumentFactory
  {
    public string TypeName
    {
      get
      {
        return "NW4R Bank LegacyDocument";
      }
    }

    public virtual Document CreateDocument()
    {
      return new BankRvlDocument();
    }
  }
}
