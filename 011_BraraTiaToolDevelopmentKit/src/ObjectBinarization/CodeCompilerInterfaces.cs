/*
 * Class and field code compilers write object data to a ReferencedStream and return strings for a
 * struct declaration and an implementation. The file also declares a code generator that returns a
 * code string and a two-pass dictionary writer.
 */
namespace BraraTia.ToolDevelopmentKit.ObjectBinarization
{

    public interface IClassCodeCompiler : ICodeCompiler
    {
        void Write(ClassObjectAccessor classObject, ReferencedStream stream, ReferenceQueue refQueue);

        // definition and body of the write method
        string ClassStructString(ClassAccessor classAccessor);
        string ClassImplementString(ClassAccessor classAccessor);
    }

    public interface IFieldCodeCompiler : ICodeCompiler
    {
        /// <summary>
        /// Unlike the class version, this Write receives the ObjectBinarizer and no ReferenceQueue.
        /// </summary>
        void Write(ClassObjectAccessor classObject, FieldObjectAccessor fieldObject, ObjectBinarizer binarizer, ReferencedStream stream);
        string ClassStructString(ClassAccessor classAccessor, FieldAccessor fieldAccessor);
        string ClassImplementString(ClassAccessor classAccessor, FieldAccessor fieldAccessor);

    }

    public interface ICodeGenerator
    {
        string GetCodeString();
    }

    public interface IDictionarizer
    {
        IDictionaryContainer DictionaryContainer { get; set;}
        string Name { get;}
        // for 2 pass non-direct conversion such as dictioanry, first pass first, then call WriteBinary(stream) externally
       int WriteBinary(IDictionaryContainer dict, ReferencedStream stream);
      int WriteBinary(ReferencedStream stream);
    }
}
