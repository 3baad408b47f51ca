/*
 * Checks three parts of the binarization kit against the nested Node class. It checks the exact
 * bytes ObjectBinarizer writes for a parent with one child, EndianBitConverter reading a
 * big-endian int inside a larger buffer, and the C++ declarations CodeGenerator emits for Node's
 * properties.
 */
using System;
using BraraTia.ToolDevelopmentKit;
using BraraTia.ToolDevelopmentKit.ObjectBinarization;
using Xunit;

public class ObjectBinarizationTests
{
    public class Node
    {
        public int Id { get; set; }
        public Vector3 Position { get; set; }
        public string Name { get; set; }
        public Node Child { get; set; }
    }

    [Fact]
    public void BinarizerWritesFieldsReferencesAndStrings()
    {
        var root = new Node { Id = 7, Position = new Vector3(1, 2, 3), Name = "ab", Child = new Node { Id = 9, Position = new Vector3(), Name = "ab" } };
        var bytes = new ObjectBinarizer().ToBytes(root);
        // Id, Position inline, Name and Child as offsets relative to their slot; the child follows
        // its parent and both names share one pooled string at the end.
        Assert.Equal(
            "07-00-00-00-00-00-80-3F-00-00-00-40-00-00-40-40-20-00-00-00-04-00-00-00-" +
            "09-00-00-00-00-00-00-00-00-00-00-00-00-00-00-00-08-00-00-00-00-00-00-00-61-62-00",
            BitConverter.ToString(bytes));
    }

    [Fact]
    public void BigEndianReadLeavesTheBufferAndReadsAtItsIndex()
    {
        var buffer = new byte[] { 9, 0, 0, 0, 1 };
        // TargetEndian is static, so the finally block puts it back to little-endian for any test
        // that runs afterwards.
        EndianBitConverter.TargetEndian = EndianBitConverter.Endian.BigEndian;
        try
        {
            // Bytes at indexes 1 to 4 are 0, 0, 0, 1, which give 1 when read big-endian; read
            // little-endian they would give 16777216.
            Assert.Equal(1, EndianBitConverter.ToInt32(buffer, 1));
            Assert.Equal(new byte[] { 9, 0, 0, 0, 1 }, buffer);
        }
        finally
        {
            EndianBitConverter.TargetEndian = EndianBitConverter.Endian.LittleEndian;
        }
    }

    [Fact]
    public void CodeGeneratorDeclaresVectorFieldsAsPrimitives()
    {
        var generator = new CodeGenerator { ProjectName = "P", FileName = "Node.h", Namespace = "ns",
            ClassAccessorList = ClassAccessorCollection.CreateGatheredClassAccessor(typeof(Node)) };
        var code = generator.GetCodeString();
        Assert.Contains("nw::math::ResVec3 m_Position;", code);
        Assert.Contains("nw::ut::BinString toName;", code);
        Assert.Contains("NW_RES_FIELD_CLASS_DECL( ResNode, Child )", code);
    }
}
