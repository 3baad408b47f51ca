/*
 * Marker interfaces that add no members to IOperation, so callers can tell kinds of edit operation
 * apart by type alone.
 */
namespace BraraTia.ToolDevelopmentKit.Operations
{
    public interface ISettableOperation : IOperation { }
    public interface IPropertyEditOperation : IOperation { }
    public interface IListItemAddOperation : IOperation { }
    public interface IListItemInsertOperation : IOperation { }
    public interface IListItemRemoveOperation : IOperation { }
    public interface IDictionaryItemAddOperation : IOperation { }
    public interface IDictionaryItemRemoveOperation : IOperation { }
}
