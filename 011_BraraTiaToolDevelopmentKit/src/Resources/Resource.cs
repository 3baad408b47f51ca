/*
 * A named node with a parent container, whose Path is rebuilt on each read by recursing through
 * its parents.
 */
using BraraTia.ToolDevelopmentKit.ComponentModel;
using System;

namespace BraraTia.ToolDevelopmentKit.Resources
{

public class Resource : ObservableNamedChildObject<IResourceContainer>, IResource
{
    protected internal Resource()
    {
    }

    public virtual string Path
    {
        get
        {
            String rootPath = "";

            var parent = Parent;

            if (parent != null)
            {
                // For example, a directory "a" under the root gives "/" + "a" + "/" = "/a/", and a
                // resource "b" inside it gives "/a/b". Only containers get the trailing slash, and
                // any node without a parent reads as "/".
                rootPath = parent.Path + Name;
                if (this is IResourceContainer)
                {
                    rootPath += "/";
                }
            }
            else
            {
                return "/";
            }
            
            return rootPath;
        }
    }
}

}
