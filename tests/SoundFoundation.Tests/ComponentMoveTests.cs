/*
 * Builds an instrument with named key regions and checks that moving children reorders them as a
 * group and that move operations undo and redo, alone or through shared histories. Order turns the
 * child list into a string of names so each arrangement is checked with one comparison.
 */
using System.Linq;
using BraraTia.SoundFoundation.Operations;
using BraraTia.SoundFoundation.Projects;
using Xunit;

namespace BraraTia.SoundFoundation.Tests
{
    /// <summary>Moving components within their parent's child list, and undoing the moves.</summary>
    public class ComponentMoveTests
    {
        private static Instrument Parent(params string[] names)
        {
            var parent = new Instrument();
            foreach (string name in names) { parent.Children.Add(new KeyRegion { Name = name }); }
            return parent;
        }

        private static string Order(Component parent)
        {
            return string.Concat(parent.Children.Cast<Component>().Select(c => c.Name));
        }

        [Fact]
        public void SeveralItemsMoveAsOneGroupInTheirOrder()
        {
            Instrument parent = Parent("A", "B", "C", "D", "E");
            // D and E leave ABCDE, and the remaining ABC takes them at index 1, giving ADEBC.
            parent.Children.Move(new[] { parent.Children[3], parent.Children[4] }, 1);
            Assert.Equal("ADEBC", Order(parent));

            parent = Parent("A", "B", "C", "D");
            // With an item as target, A and B land directly after C.
            parent.Children.Move(new[] { parent.Children[0], parent.Children[1] }, parent.Children[2]);
            Assert.Equal("CABD", Order(parent));
        }

        [Fact]
        public void UndoingTheMoveOfOneComponentPutsItBack()
        {
            Instrument parent = Parent("A", "B", "C");
            // Moving A to index 2 puts it last: BCA.
            var operation = new MoveComponentOperation(parent.Children[0], 2);
            operation.Execute();
            Assert.Equal("BCA", Order(parent));
            operation.Rollback();
            Assert.Equal("ABC", Order(parent));
        }

        [Fact]
        public void AMoveSharedByTwoHistoriesIsUndoneAndRedoneThroughEither()
        {
            Instrument parent = Parent("A", "B", "C");
            var transaction = new UserTransaction();
            transaction.Operations.Add(new MoveComponentOperation(parent.Children[0], 2));
            transaction.Execute();
            OperationHistory first = new OperationHistory(), second = new OperationHistory();
            first.AddTransaction(transaction);
            second.AddTransaction(transaction);

            // Undo through one history leaves the shared transaction ready to redo in the other,
            // and redo there makes it undoable in the first again.
            Assert.True(first.Undo());
            Assert.Equal("ABC", Order(parent));
            Assert.Same(transaction, second.RedoTransaction);
            Assert.True(second.Redo());
            Assert.Equal("BCA", Order(parent));
            Assert.Same(transaction, first.UndoTransaction);
        }
    }
}
