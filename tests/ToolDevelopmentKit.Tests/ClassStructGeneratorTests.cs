using System.Collections.Generic;
using BraraTia.ToolDevelopmentKit.ObjectBinarization;
using Xunit;

public class ClassStructGeneratorTests
{
    public class Table
    {
        public List<int> Items { get; set; }
        public double Weight { get; set; }
    }

    [Fact]
    public void StructCountsTheTableCountFieldBeforeAnAlignedMember()
    {
        // Count and offset take 8 bytes, so the double that follows is already 8-aligned, as in
        // the binary.
        var generator = new CodeGenerator { ProjectName = "P", FileName = "Table.h", Namespace = "ns",
            ClassAccessorList = ClassAccessorCollection.CreateGatheredClassAccessor(typeof(Table)) };
        var code = generator.GetCodeString();
        Assert.Contains("m_ItemsTableCount;", code);
        Assert.DoesNotContain("_padding_", code);
    }
}
