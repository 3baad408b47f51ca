/*
 * Decides whether a runtime type matches a type given by name, either by implementing an interface
 * of that name or by having that full name in its base-class chain. FilterResult uses this check
 * to keep only the resolved properties whose owner object matches. For interface matches, it swaps
 * each property's reflection info for the interface's own property of the same name.
 */
using System;
using System.Collections.Generic;

namespace BraraTia.ToolDevelopmentKit.Parameters
{
    public class ParameterTypeUtility
    {
        /// <summary>
        /// CheckImplement tests interfaces before inheritance, so a type that matches both ways
        /// reports InterfaceImplement.
        /// </summary>
        public enum CheckResult
        {
            None,
            InterfaceImplement,
            Inherit,
        }


        #region Static Methods (Public)
        public static IList<Path.PropertyPathResolver.Result.PropertyDetail> FilterResult( string targetOwnerFullName, Path.PropertyPathResolver.Result result )
        {
            Ensure.Argument.NotNull( result );
            IList<Path.PropertyPathResolver.Result.PropertyDetail> filterdResult = new List<Path.PropertyPathResolver.Result.PropertyDetail>();

            foreach( var r in result.Properties )
            {
                // Each detail is copied so that replacing Information never alters the caller's
                // resolution result. The copy is shallow, so the owner and value objects are
                // shared.
                var filtedResult = Copy( r );
                var type = r.OwnerObject.GetType();
                var checkResult = CheckImplement( type, targetOwnerFullName );
                if( checkResult == CheckResult.InterfaceImplement )
                {
                    var interfaceType = type.GetInterface( targetOwnerFullName );
                    filtedResult.Information = interfaceType.GetProperty( r.Information.Name );
                }
                else if( checkResult == CheckResult.None )
                {
                    // Owners that match neither way are dropped, so the returned list can be
                    // shorter than result.Properties, or empty.
                    continue;
                }

                filterdResult.Add( filtedResult );
            }

            return filterdResult;

        }

        public static CheckResult CheckImplement( Type type, string checkTypeName )
        {
            Ensure.Argument.NotNull( type );
            Ensure.Argument.NotNull( checkTypeName );

            var interfaceType = type.GetInterface( checkTypeName );
            if( interfaceType != null )
            {
                return CheckResult.InterfaceImplement;
            }

            if( CheckInherit( type, checkTypeName ) )
            {
                return CheckResult.Inherit;
            }

            return CheckResult.None;
        }

        static bool CheckInherit( Type type, string checkTypeName )
        {
            while(type != null)
            {
                // The walk stops after the root type, whose BaseType is null. For class B : A,
                // checking "N.A" tries B first, then A, and returns true.
                if( type.FullName == checkTypeName )
                {
                    return true;
                }
                
                var baseType = type.BaseType;
                type = baseType;
            }
            return false;
        }

        static Path.PropertyPathResolver.Result.PropertyDetail Copy( Path.PropertyPathResolver.Result.PropertyDetail detail )
        {
            return new Path.PropertyPathResolver.Result.PropertyDetail
            {
                Index = detail.Index,
                Information = detail.Information,
                OwnerObject = detail.OwnerObject,
                Path = detail.Path,
                Value = detail.Value
            };
        }
        #endregion
    }
}
