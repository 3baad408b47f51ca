/*
 * Reads an NW4R XML bank file into a BankRvlDocument, loading it from the resource key as a file
 * path.
 */
using BraraTia.SoundFoundation.Core.Resources;
using BraraTia.SoundFoundation.Documents;
using static BraraTia.ToolDevelopmentKit.Ensure;
using BraraTia.SoundFoundation.Legacies.FileFormat.Nw4rFileFormat;
using F = BraraTia.SoundFoundation.Core.Resources;

namespace BraraTia.SoundFoundation.Projects
{
  public class BankRvlDocumentReader : IDocumentReader
  {
    public string DocumentTypeName
    {
      get
      {
        return "NW4R Bank LegacyDocument";
      }
    }

    /// <summary>
    /// Support is tested by loading the whole file; any exception, including a non-file resource,
    /// gives false.
    /// </summary>
    public bool IsSupported(IStreamResource resource)
    {
      try
      {
        Nw4rXmlBank bank = this.GetBank(resource);
        return (bank != null);
      }
      catch
      {
        return false;
      }
    }

    /// <summary>
    /// The resource must be a file resource and the document a BankRvlDocument; the bank is loaded
    /// again even if IsSupported has already loaded it.
    /// </summary>
    public void Read(IStreamResource resource, Document document)
    {
      Argument.NotNull(resource);
      Argument.True(resource is F.FileResource);
      Argument.True(document is BankRvlDocument);
      
      BankRvlDocument bankDocument = document as BankRvlDocument;
      bankDocument.Bank = this.GetBank(resource);
    }

    private Nw4rXmlBank GetBank(IStreamResource resource)
    {
      Argument.NotNull(resource);
      Argument.True(resource is F.FileResource);

      Nw4rXmlBank nw4RTextBank = new Nw4rXmlBank();
      nw4RTextBank.Load(resource.Key);
      return nw4RTextBank;
    }
  }
}
