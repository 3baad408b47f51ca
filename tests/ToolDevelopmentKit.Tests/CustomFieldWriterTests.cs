/*
 * Registers a custom writer for int fields on ObjectBinarizer and checks that binarizing an object
 * with one int property puts that writer's bytes at the start of the output.
 */
using System;
using BraraTia.ToolDevelopmentKit.ObjectBinarization;
using Xunit;

public class CustomFieldWriterTests
{
    public class Tagged
    {
        public int Id { get; set; }
    }

    public class ConstantWriter : IFieldCodeCompiler
    {
        public void Write(ClassObjectAccessor classObject, FieldObjectAccessor fieldObject, ObjectBinarizer binarizer, ReferencedStream stream)
        {
            // These bytes match no encoding of Id = 5, so the assertion holds only if this writer
            // replaced the default int output.
            stream.Write(new byte[] { 0xAB, 0xCD, 0xEF, 0x01 });
        }

        public string ClassStructString(ClassAccessor classAccessor, FieldAccessor fieldAccessor) { return string.Empty; }

        public string ClassImplementString(ClassAccessor classAccessor, FieldAccessor fieldAccessor) { return string.Empty; }
    }

    [Fact]
    public void RegisteredFieldWriterWritesTheField()
    {
        var binarizer = new ObjectBinarizer();
        binarizer.RegistCustomFieldWriter(typeof(int), new ConstantWriter());
        var bytes = binarizer.ToBytes(new Tagged { Id = 5 });
        Assert.Equal("AB-CD-EF-01", BitConverter.ToString(bytes, 0, 4));
    }
}
