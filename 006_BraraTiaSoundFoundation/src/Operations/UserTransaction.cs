/*
 * A concrete transaction, created with or without a description, that exposes the base class's
 * OperationsInternal collection as its public Operations property.
 */
namespace BraraTia.SoundFoundation.Operations
{

    #region UserTransaction

    public class UserTransaction : Transaction
    {
        public UserTransaction()
        {
        }

        public UserTransaction(string description)
            : base(description)
        {
        }

        public OperationCollection Operations
        {
            get
            {
                return this.OperationsInternal;
            }
        }
    }

    #endregion

}
