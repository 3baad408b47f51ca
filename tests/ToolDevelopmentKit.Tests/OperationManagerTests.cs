/*
 * Packs two property edits into one undoable step: after EndPacking(true) the box holds the last
 * pushed value, a single Undo returns it to 0 and a single Redo reapplies both.
 */
using BraraTia.ToolDevelopmentKit.Operations;
using Xunit;

public class OperationManagerTests
{
    public class Box
    {
        public int Value { get; set; }
    }

    [Fact]
    public void UndoOfAnExecutedPackRevertsAllItsSteps()
    {
        var box = new Box();
        var manager = new OperationManager();
        manager.BeginPacking();
        manager.Push(new PropertyEditOperation<Box, int>(box, "Value", 1));
        manager.Push(new PropertyEditOperation<Box, int>(box, "Value", 2));
        manager.EndPacking(true);
        Assert.Equal(2, box.Value);

        manager.Undo();
        Assert.Equal(0, box.Value);
        manager.Redo();
        Assert.Equal(2, box.Value);
    }
}
