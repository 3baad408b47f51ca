/*
 * Parameter value holding a ComponentReference. ParseInternal rejects text with
 * NotSupportedException, and validation always reports no error.
 */
using System;

namespace BraraTia.SoundFoundation.Projects.parameters
{
    public class ComponentReferenceParameterValue : Core.Parameters.ParameterValue<ComponentReference>
    {
        public ComponentReferenceParameterValue() : base(new ComponentReference()) { }

        public ComponentReferenceParameterValue(ComponentReference value) : base(value) { }

        protected override ComponentReference ParseInternal(string text) 
        {
            throw new NotSupportedException();
        }

        protected override Core.ValidationResult ValidateInternal(ComponentReference value) 
        {
            return Core.ValidationResult.NoError;
        }
    }
}
