/*
 * Creates empty resources by name: "Resource" and "ResourceDirectory" each map to a lambda that
 * builds a new instance on every call.
 */
using BraraTia.ToolDevelopmentKit.Factory;
using System.Collections.Generic;

namespace BraraTia.ToolDevelopmentKit.Resources
{
public class ResourceFactory : NameFactory<IResource>, IResourceFactory
{
    protected override void BuildDictionary(IDictionary<string, CreateMethod> dictionary)
    {
        dictionary.Add("Resource", () => new Resource());
        dictionary.Add("ResourceDirectory", () => new ResourceDirectory());
    }
}

}
