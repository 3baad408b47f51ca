using System;
using BraraTia.SoundFoundation.Core.Parameters;
using BraraTia.SoundFoundation.Operations;

// Imported by the adapters (ComponentKeyRegion, ComponentHeaderAdapter); nothing of it is used yet.
namespace BraraTia.SoundFoundation.Core.Messages { }

namespace BraraTia.SoundFoundation.Parameters
{
    /// <summary>
    /// Sets one parameter of a parameter dictionary; undo puts the previous value back.
    /// </summary>
    public class SetParameterOperation : OperationImpl
    {
        private readonly IParameterDictionary parameters;
        private readonly string name;
        private readonly object value;
        private object oldValue;

        public SetParameterOperation(IParameterDictionary parameters, string name, object value)
        {
            if (parameters == null) { throw new ArgumentNullException("parameters"); }
            if (name == null) { throw new ArgumentNullException("name"); }
            this.parameters = parameters;
            this.name = name;
            this.value = value;
        }

        public string Name { get { return this.name; } }

        protected override bool ExecuteInternal()
        {
            this.oldValue = this.parameters[this.name].Value;
            this.parameters[this.name].Value = this.value;
            return true;
        }

        protected override bool RollbackInternal()
        {
            this.parameters[this.name].Value = this.oldValue;
            return true;
        }
    }
}
