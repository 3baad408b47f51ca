/*
 * Wraps reflected members so that values can be read from a given instance, and builds per-type
 * member lists through a factory. TypeAccessorFactory.CreateAccessor picks an accessor kind from
 * the MemberInfo. For a Type, it enumerates that type's members under the current BindingFlags and
 * calls itself for each one, so nested types become class accessors in turn. The results collect
 * in a MemberAccessorList, which is frozen before it is handed to the new ClassAccessor. The list
 * keeps a name-to-accessors map in step with its contents through change notifications, and after
 * Freeze every mutation fails its Ensure.Operation check.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Collections.ObjectModel;
using System.Reflection;

using BraraTia.ToolDevelopmentKit.Collections;

namespace BraraTia.ToolDevelopmentKit.Reflection
{
public class ValuedMemberObject : MemberObject
{
    public ValuedMemberObject(object obj, IValuedMemberAccessor accessor)
        : base(obj, accessor)
    { }

    /// <summary>
    /// Gets the accessor.
    /// </summary>
    public IValuedMemberAccessor Accessor
    {
        // The constructor takes an IValuedMemberAccessor, so this cast matches the accessor handed
        // to the base; the derived classes narrow it further in the same way.
        get { return (base.Accessor as IValuedMemberAccessor); }
    }

    /// <summary>
    /// Gets the <c>Value</c> of the accessor's information.
    /// </summary>
    public object Value
    {
        // Not cached: each read calls the accessor against the wrapped object again, so it
        // reflects the object's current state.
        get { return Accessor.GetValue(Object); }
    }

    /// <summary>
    /// Extracts the objects of the member.
    /// </summary>
    /// <returns>enumeration of objects</returns>
    public IEnumerable<object> ExtractValues()
    {
        return Accessor.ExtractValues(Object);
    }
}

public class FieldObject : ValuedMemberObject
{
    public FieldObject(object obj, IFieldAccessor fieldAccessor)
        : base(obj, fieldAccessor)
    { }

    /// <summary>
    /// Gets the accessor.
    /// </summary>
    public IFieldAccessor Accessor
    {
        get { return (base.Accessor as IFieldAccessor); }
    }
}

public class PropertyObject : ValuedMemberObject
{
    public PropertyObject(object obj, IPropertyAccessor propertyAccessor)
        : base(obj, propertyAccessor)
    { }

    /// <summary>
    /// Gets the accessor.
    /// </summary>
    public IPropertyAccessor Accessor
    {
        get { return (base.Accessor as IPropertyAccessor); }
    }

    /// <summary>
    /// Extracts the values of the member.
    /// </summary>
    /// <param name="index">index</param>
    /// <returns>enumeration of property values</returns>
    public IEnumerable<object> ExtractValues(object[] index)
    {
        // The index array is passed through for indexed properties; the parameterless
        // ExtractValues inherited from ValuedMemberObject still exists alongside it.
        return Accessor.ExtractValues(Object, index);
    }
}

class MemberAccessorList : BraraTia.ToolDevelopmentKit.Collections.ListDecorator<IMemberAccessor>, IMemberAccessorList
{
    /// <summary>
    /// An observable list that refuses insert, remove, move, replace and clear once IsFreezed is
    /// set. It is the list the outer decorator wraps.
    /// </summary>
    class InnerList : ObservableCollection<IMemberAccessor>
    {
        bool isFreezed;

        public bool IsFreezed
        {
            get { return isFreezed; }
            set
            {
                isFreezed = value;
            }
        }

        protected override void InsertItem(int index, IMemberAccessor item)
        {
            // The check comes before the base call, so a refused change raises no
            // CollectionChanged event and the outer name map stays consistent with the list.
            Ensure.Operation.True(!IsFreezed);
            base.InsertItem(index, item);
        }

        protected override void RemoveItem(int index)
        {
            Ensure.Operation.True(!IsFreezed);
            base.RemoveItem(index);
        }

        protected override void MoveItem(int oldIndex, int newIndex)
        {
            Ensure.Operation.True(!IsFreezed);
            base.MoveItem(oldIndex, newIndex);
        }

        protected override void SetItem(int index, IMemberAccessor item)
        {
            Ensure.Operation.True(!IsFreezed);
            base.SetItem(index, item);
        }

        protected override void ClearItems()
        {
            Ensure.Operation.True(!IsFreezed);
            base.ClearItems();
        }
    }

    public MemberAccessorList()
        : this(new InnerList())
    { }

    readonly InnerList list = new InnerList();
    readonly MultiValueDictionary<string, IMemberAccessor> map = new MultiValueDictionary<string, IMemberAccessor>();

    MemberAccessorList(InnerList baseList)
        : base(baseList)
    {
        // Stores the same instance that was given to the base decorator, so Freeze locks the list
        // that callers actually modify, not the one made by the field initializer.
        this.list = baseList;
        // Every change to the wrapped list is mirrored into the name map by the handler below.
        baseList.CollectionChanged += CollectionChanged;
    }

    /// <summary>
    /// Returns every accessor registered under the name. Several accessors can share a name, for
    /// example overloaded methods.
    /// </summary>
    public HashSet<IMemberAccessor> GetValues(string key)
    {
        return map[key];
    }

    public bool TryGetValues(string key, out HashSet<IMemberAccessor> values)
    {
        return map.TryGetValue(key, out values);
    }

    public bool ContainsKey(string key)
    {
        return map.ContainsKey(key);
    }

    public void Freeze()
    {
        list.IsFreezed = true;
    }

    /// <summary>
    /// The items are keyed by accessor Name. With members Foo(int) and Foo(string), both land in
    /// the set under "Foo".
    /// </summary>
    void addItems(System.Collections.IEnumerable items)
    {
        foreach (IMemberAccessor accessor in items)
            map.Add(accessor.Name, accessor);
    }

    void removeItems(System.Collections.IEnumerable items)
    {
        foreach (IMemberAccessor accessor in items)
            map.Remove(accessor.Name);
    }

    /// <summary>
    /// Rebuilds the map from scratch out of the list's current contents rather than patching it.
    /// This copes with Reset, which carries no item lists, and with Replace, whose old and new
    /// items could differ in name.
    /// </summary>
    void clearItems()
    {
        map.Clear();
        addItems(this);
    }

    void CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
        switch (e.Action)
        {
            case NotifyCollectionChangedAction.Add:
                addItems(e.NewItems);
                break;
            case NotifyCollectionChangedAction.Remove:
                removeItems(e.OldItems);
                break;
            case NotifyCollectionChangedAction.Replace:
            case NotifyCollectionChangedAction.Reset:
                clearItems();
                break;
            // Reordering does not change which names map to which accessors, so the map is left
            // alone.
            case NotifyCollectionChangedAction.Move:
                break;
        }
    }
}

public class TypeAccessorFactory : ITypeAccessorFactory
{
    /// <summary>
    /// The defaults cover public instance and static members declared on the type itself; inherited
    /// members are excluded by DeclaredOnly.
    /// </summary>
    BindingFlags bindingFlags = BindingFlags.DeclaredOnly |
                                BindingFlags.Instance | BindingFlags.Static |
                                BindingFlags.Public |
                                BindingFlags.GetField | BindingFlags.SetField |
                                BindingFlags.GetProperty | BindingFlags.SetProperty;

    public BindingFlags BindingFlags
    {
        get { return this.bindingFlags; }
        set { this.bindingFlags = value; }
    }

    public IMemberAccessor CreateAccessor(ITypeAccessorManager accessorManager, System.Reflection.MemberInfo info)
    {
        Ensure.Argument.NotNull(info);

        // Only fields, properties, methods and nested types produce accessors. Any other member
        // kind, such as events or constructors, yields null, and the list builder skips it.
        if (info is System.Reflection.FieldInfo)
            return CreateFieldAccessor(info as System.Reflection.FieldInfo);
        else if (info is System.Reflection.PropertyInfo)
            return CreatePropertyAccessor(info as System.Reflection.PropertyInfo);
        else if (info is System.Reflection.MethodInfo)
            return CreateMethodAccessor(info as System.Reflection.MethodInfo);
        else if (info is System.Type)
            return CreateClassAccessor(accessorManager, info as System.Type);
        else
            return null;
    }

    protected virtual IFieldAccessor CreateFieldAccessor(System.Reflection.FieldInfo fieldInfo)
    {
        Ensure.Argument.NotNull(fieldInfo);

        return new FieldAccessor(fieldInfo);
    }

    protected virtual IPropertyAccessor CreatePropertyAccessor(System.Reflection.PropertyInfo propertyInfo)
    {
        Ensure.Argument.NotNull(propertyInfo);

        return new PropertyAccessor(propertyInfo);
    }

    protected virtual IMethodAccessor CreateMethodAccessor(System.Reflection.MethodInfo methodInfo)
    {
        Ensure.Argument.NotNull(methodInfo);

        return new MethodAccessor(methodInfo);
    }

    protected virtual IClassAccessor CreateClassAccessor(ITypeAccessorManager accessorManager, System.Type type)
    {
        Ensure.Argument.NotNull(accessorManager);
        Ensure.Argument.NotNull(type);

        IMemberAccessorList memberAccessorList = parseMemberAccessorList(accessorManager, type);

        if (memberAccessorList == null)
            throw new Exception(string.Format("failed to parse Type \"{0}\".", type.Name));

        // The manager is attached to the class accessor after construction, using the same manager
        // that was passed down through the recursive parse.
        return new ClassAccessor(type, memberAccessorList) { AccessorManager = accessorManager };
    }

    IMemberAccessorList parseMemberAccessorList(ITypeAccessorManager accessorManager, System.Type type)
    {
        var list = new MemberAccessorList();
        // Because GetMembers also returns a property's get_/set_ methods as MethodInfo, a public
        // property X yields a property accessor plus method accessors named get_X and set_X.
        System.Reflection.MemberInfo[] members = type.GetMembers(bindingFlags);

        for (int i = 0; i < members.Length; ++i)
        {
            System.Reflection.MemberInfo info = members[i];
            IMemberAccessor accessor = CreateAccessor(accessorManager, info);

            if (accessor == null)
                continue;

            list.Add(accessor);
        }

        // Freezing comes only after every member is added; after this call, any Add or Remove on
        // the returned list fails the InnerList check.
        list.Freeze();
        return list;
    }
}
}
