/*
 * Declares how a document is written out: to a file path opened with a given file mode, to a
 * stream or to a text writer, or returned as a string.
 */
using System.IO;

namespace BraraTia.ToolDevelopmentKit.Xml.Complex
{
    public interface IXmlComplexWriter
    {
        void Write( IXmlComplexDocument document , string path , FileMode mode );
        void Write( IXmlComplexDocument document , Stream stream );
        void Write( IXmlComplexDocument document , TextWriter textWriter );

        string CreateString( IXmlComplexDocument document );
    }
}
