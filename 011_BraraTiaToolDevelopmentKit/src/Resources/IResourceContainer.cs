/*
 * Declares a resource that holds other resources and can be enumerated. Callers reach a resource
 * either by path, through Add, Remove and Get, or directly as a child, found by name and by
 * whether it is a container.
 */
using System.Collections.Generic;

namespace BraraTia.ToolDevelopmentKit.Resources
{
    public interface IResourceContainer : IResource , IEnumerable<IResource>
    {
        bool Add( string locationPath , IResource resouce );
        IResource Remove( string resourcePath );

        void Clear();

        IResource Get( string path );
        void Search( IResourceQuery query );

        void AddChild( IResource resouce );
        bool RemoveChild( IResource resource );
        IResource GetChild( string name , bool isContainer );
    }
}
