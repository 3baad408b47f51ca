/*
 * Marks a field or property as dictionarizable and holds a dictionarizer built from the given
 * type, whose Name ClassAccessorGenerator writes into the dictionary macro.
 */
using System;
using System.Reflection;

namespace BraraTia.ToolDevelopmentKit.ObjectBinarization
{
    [AttributeUsage( AttributeTargets.Property |
                     AttributeTargets.Field,
                     Inherited = true )]
    public class BinaryDictionarizableAttribute : Attribute
    {
        IDictionarizer _Dictionarizer;
        public BinaryDictionarizableAttribute( Type dictionarizer )
        {
            Ensure.Argument.NotNull( dictionarizer );

            // Constructs the type with no arguments; a type not implementing IDictionarizer gives
            // null through as and fails the next check.
            _Dictionarizer = dictionarizer.InvokeMember( null, BindingFlags.CreateInstance, null, null, null ) as IDictionarizer;
            Ensure.Argument.True( _Dictionarizer != null );
        }

        public IDictionarizer Dictionarizer { get { return _Dictionarizer; } }
    }
}
