/*
 * Ties one command ID to one command target and a pair of delegates, so a caller can ask whether
 * this binding answers a command, query its status and run it. Construction goes either through
 * explicit delegates or through a CommandHandler whose QueryStatus and Execute methods are wrapped
 * as delegates. Both paths end in SetAll, which validates and stores everything. After
 * construction the target, ID and delegates stay fixed and only CommandExecuted subscribers
 * change. Execute runs the execute delegate and then notifies subscribers with the command and its
 * result.
 */
using System;
using System.Runtime.CompilerServices;
using BraraTia.SoundFoundation.Commands;

namespace BraraTia.SoundFoundation.CommandHandlers
{

    #region CommandBinding

    public class CommandBinding
    {
        public CommandBinding(ICommandTarget target, string commandID, QueryStatusHandler queryStatusHandler, ExecuteHandler executeHandler)
            : this(target, commandID, queryStatusHandler, executeHandler, null)
        {
        }

        public CommandBinding(ICommandTarget target, string commandID, QueryStatusHandler queryStatusHandler, ExecuteHandler executeHandler, CommandEventHandler executedHandler)
        {
            this.SetAll(target, commandID, queryStatusHandler, executeHandler, executedHandler);
        }

        public CommandBinding(ICommandTarget target, CommandHandler handler)
            : this(target, handler, null)
        {
        }

        /// <summary>
        /// The command ID comes from handler.TargetCommandID, which must be non-null; the checks
        /// here run before SetAll repeats them for the target.
        /// </summary>
        public CommandBinding(ICommandTarget target, CommandHandler handler, CommandEventHandler executedHandler)
        {
            if (target == null)
            {
                throw new ArgumentNullException("target");
            }
            if (handler == null)
            {
                throw new ArgumentNullException("handler");
            }
            if (handler.TargetCommandID == null)
            {
                throw new ArgumentNullException("handler.TargetCommand");
            }

            this.SetAll(target, handler.TargetCommandID, new QueryStatusHandler(handler.QueryStatus), new ExecuteHandler(handler.Execute), executedHandler);
        }

        public delegate CommandStatus QueryStatusHandler(Command command);
        public delegate bool ExecuteHandler(Command command);


        public ICommandTarget CommandTarget
        {
            get { return this._target; }
        }

        public string CommandID
        {
            get { return this._commandID; }
        }

        public event CommandEventHandler CommandExecuted
        {
            // Synchronized accessors lock this instance, so concurrent subscribe and unsubscribe
            // calls do not lose handlers from the combined delegate.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { this._executed += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { this._executed -= value; }
        }


        /// <summary>
        /// Matches by string equality, which is ordinal and case-sensitive: for a binding on
        /// "Copy", FindTarget("copy") returns null and FindTarget("Copy") returns the target.
        /// </summary>
        public ICommandTarget FindTarget(string commandID)
        {
            if (commandID == null)
            {
                throw new ArgumentNullException("commandID");
            }
            else if (commandID != this._commandID)
            {
                return null;
            }

            return this._target;
        }

        public CommandStatus QueryStatus(Command command)
        {
            if (command == null)
            {
                throw new ArgumentNullException("command");
            }

            return this._queryStatusHandler(command);
        }

        public bool Execute(Command command)
        {
            if (command == null)
            {
                throw new ArgumentNullException("command");
            }

            // If the delegate throws, the exception propagates and CommandExecuted is not raised;
            // a false result is still reported to subscribers.
            var result = this._executeHandler(command);
            this.OnExecuted(new CommandEventArgs(command, result));
            return result;
        }

        /// <summary>
        /// Subscribers receive this binding as sender, and the args built in Execute carry the
        /// command and the execute delegate's result.
        /// </summary>
        protected virtual void OnExecuted(CommandEventArgs e)
        {
            if (this._executed != null)
            {
                this._executed(this, e);
            }
        }


        private ICommandTarget _target;
        private string _commandID;
        private QueryStatusHandler _queryStatusHandler;
        private ExecuteHandler _executeHandler;
        private CommandEventHandler _executed;

        /// <summary>
        /// Checks every required argument before assigning any field; only executedHandler may be
        /// null.
        /// </summary>
        private void SetAll(ICommandTarget target, string commandID, QueryStatusHandler queryStatusHandler, ExecuteHandler executeHandler, CommandEventHandler executedHandler)
        {
            if (target == null)
            {
                throw new ArgumentNullException("target");
            }
            if (commandID == null)
            {
                throw new ArgumentNullException("commandID");
            }
            if (queryStatusHandler == null)
            {
                throw new ArgumentNullException("queryStatusHandler");
            }
            if (executeHandler == null)
            {
                throw new ArgumentNullException("executeHandler");
            }

            this._target = target;
            this._commandID = commandID;
            this._queryStatusHandler = queryStatusHandler;
            this._executeHandler = executeHandler;
            // The optional handler given at construction just becomes the first CommandExecuted
            // subscriber.
            if (executedHandler != null)
            {
                this._executed += executedHandler;
            }
        }
    }

    #endregion

}
