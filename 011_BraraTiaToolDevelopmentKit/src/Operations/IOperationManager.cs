/*
 * Undo and redo manager for IOperation objects with a capacity, an event after each execution,
 * integration of operations and packing of several into one. Packing returns an IDisposable for
 * use in a using block.
 */
namespace BraraTia.ToolDevelopmentKit.Operations
{
    public interface IOperationManager
    {
        event System.Action<OperationManager.ExecutionDetail> OperaitonExecuted;

        int UndoCapacity { get; set; }
        bool CanUndo { get; }
        bool CanRedo { get; }

        void Push(IOperation operation);
        void Clear();

        void Execute(IOperation operation);
        void Redo();
        void Undo();

        void BeginIntegrating();
        void EndIntegrating();

        void BeginPacking();
        void EndPacking(bool isExecute);

        System.IDisposable Packing();
        System.IDisposable Packing(bool isExecute);
    }
}
