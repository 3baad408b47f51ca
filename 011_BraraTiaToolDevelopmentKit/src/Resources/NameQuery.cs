/*
 * A resource query that collects every visited resource whose Name equals its own Name. Cloning
 * and Set carry over both the name and the results gathered so far.
 */
namespace BraraTia.ToolDevelopmentKit.Resources
{
public class NameQuery : ResourceQuery, INameQuery
{
    private string name = string.Empty;

    public NameQuery()
    {
    }

    public virtual string Name
    {
        get { return this.name; }
        set
        {
            // Null is rejected, so Name is never null; it starts as an empty string.
            Ensure.Argument.NotNull(value);

            this.name = value;
            OnPropertyChanged("Name");
        }
    }

    public override object Clone()
    {
        INameQuery clone = new NameQuery();
        clone.Set(this);
        return clone;
    }

    public override void Set(object source)
    {
        Set(source as IResourceQuery);
    }
    public override void Set(IResourceQuery query)
    {
        Ensure.Argument.NotNull(query);

        var nameQuery = query as INameQuery;
        // Only INameQuery sources are accepted, and this check runs before base.Set, so a plain
        // IResourceQuery is refused before anything is copied.
        Ensure.Operation.ObjectNotNull(nameQuery);
        base.Set(nameQuery);

        Name = nameQuery.Name;
    }

    public override void Transact(IResource resource)
    {
        // The comparison is ordinal and case-sensitive, so "Data" does not match "data".
        if (resource.Name == Name)
        {
            Results.Add(resource);
        }
    }
}

}
