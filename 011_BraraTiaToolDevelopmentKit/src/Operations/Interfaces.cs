/*
 * Execute returns an IOperation, and CanIntegrate and Integrate merge one operation with another.
 * A set groups operations and can reverse their order.
 */
using System.Collections.Generic;

namespace BraraTia.ToolDevelopmentKit.Operations
{
    public interface IOperation
    {
        IOperation Execute();

        bool CanIntegrate(IOperation other);

        IOperation Integrate(IOperation other);
    }

    public interface IOperationSet : IOperation
    {
        IList<IOperation> Operations { get; }

        void Add(IOperation operation);
        void Reverse();
    }
}
