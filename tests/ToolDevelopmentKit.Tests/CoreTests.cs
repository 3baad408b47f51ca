/*
 * Covers the kit's argument and state checks, keyed and observable collections, undoable list
 * operations, reflection accessors and property paths, command-line parsing and parameter
 * constraints. Each test class builds its own small fixtures; no state is shared between tests.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using BraraTia.ToolDevelopmentKit;
using BraraTia.ToolDevelopmentKit.Collections;
using BraraTia.ToolDevelopmentKit.Operations;
using BraraTia.ToolDevelopmentKit.Parameters;
using BraraTia.ToolDevelopmentKit.Path;
using BraraTia.ToolDevelopmentKit.Reflection;
using Xunit;

public class EnsureTests
{
    [Fact]
    public void ChecksThrowTheirErrors()
    {
        Assert.Throws<ArgumentNullException>(() => Ensure.Argument.NotNull(null));
        Assert.Throws<ArgumentException>(() => Ensure.Argument.True(false));
        Assert.Throws<ArgumentNullException>(() => Ensure.Argument.StringNotEmpty(null));
        Assert.Throws<ArgumentException>(() => Ensure.Argument.StringNotEmpty(string.Empty));
        Assert.Throws<InvalidOperationException>(() => Ensure.Operation.True(false));
        Assert.Throws<InvalidOperationException>(() => Ensure.Operation.ObjectNotNull(null));
        // A whitespace-only string passes StringNotEmpty: only null and the empty string fail.
        Ensure.Argument.StringNotEmpty(" ");
        Ensure.Operation.ObjectNotNull(new object());
        // 1e-7 counts as zero while 1e-3 does not, so the zero tolerance lies between the two.
        Assert.Throws<DivideByZeroException>(() => Ensure.Operation.DividerNotZero(1e-7f));
        Ensure.Operation.DividerNotZero(1e-3f);
    }
}

public class CollectionTests
{
    /// <summary>
    /// Keys each Version by its ToString text, so Version(1, 2) is found under "1.2".
    /// </summary>
    private class NamedList : KeyedListDecorator<string, Version>
    {
        public NamedList() : base(new ObservableList<Version>(), v => v.ToString()) { }
    }

    [Fact]
    public void KeyedListFindsAddedItemsByKey()
    {
        var list = new NamedList();
        list.Add(new Version(1, 2));
        Assert.True(list.ContainsKey("1.2"));
        Assert.Equal(2, list.GetValue("1.2").Minor);
        Version missing;
        // A missing key makes TryGetValue return false instead of throwing.
        Assert.False(list.TryGetValue("9.9", out missing));
    }

    [Fact]
    public void ObservableContainersNotify()
    {
        var list = new ObservableList<int>();
        int listEvents = 0;
        list.CollectionChanged += (s, e) => listEvents++;
        list.AddRange(new[] { 1, 2, 3 });
        Assert.Equal(new[] { 1, 2, 3 }, list.ToArray());
        // AddRange may raise one event or several, so only that some event came is checked.
        Assert.True(listEvents > 0);

        var dictionary = new ObservableDictionary<string, int>();
        int dictionaryEvents = 0;
        ((System.Collections.Specialized.INotifyCollectionChanged)dictionary).CollectionChanged += (s, e) => dictionaryEvents++;
        dictionary.Add("a", 1);
        Assert.Equal(1, dictionary["a"]);
        // One Add on the dictionary raises exactly one event, seen through the interface cast.
        Assert.Equal(1, dictionaryEvents);
    }

    [Fact]
    public void NotEmptyCountsANullItem()
    {
        // An array holding only null still counts as not empty: items are counted, not their
        // values.
        Assert.True(EnumerableUtility.NotEmpty(new object[] { null }));
    }

    [Fact]
    public void ListItemsSetOperationSwapsContents()
    {
        var target = new List<int> { 1 };
        var data = new List<int> { 2, 3 };
        new ListItemsSetOperation<int>(target, data).Execute();
        // Execute swaps the two lists' contents, so the data list now holds the target's old
        // items, ready to swap them back.
        Assert.Equal(new[] { 2, 3 }, target);
        Assert.Equal(new[] { 1 }, data);
    }

    [Fact]
    public void ListItemRemoveOperationUndoRestoresTheOrder()
    {
        var target = new List<string> { "a", "b", "c", "d" };
        // The second Execute runs on what the first returns and undoes the removal. After removal
        // the list is a, c; undoing must put b back at index 1 and d at index 3 to get a, b, c, d.
        new ListItemRemoveOperation<string>(target, new[] { "b", "d" }).Execute().Execute();
        Assert.Equal(new[] { "a", "b", "c", "d" }, target);
    }
}

public class ReflectionTests
{
    public class Child
    {
        public string Name { get; set; }
    }

    public class Sample
    {
        [Description("size")]
        public int Size { get; set; }
        public List<Child> Children { get; set; }
        /// <summary>
        /// Read-only and taken from Children[0]; the property path test walks through it.
        /// </summary>
        public Child First { get { return Children[0]; } }
    }

    [Fact]
    public void ClassAccessorFindsPropertiesAndAttributes()
    {
        var manager = new AccessorManager(BindingFlags.Instance | BindingFlags.Public | BindingFlags.GetProperty | BindingFlags.SetProperty);
        var size = manager.GetAccessor(typeof(Sample)).GetMembers("Size").FirstOrDefault() as IPropertyAccessor;
        Assert.NotNull(size);
        Assert.Equal(typeof(int), size.ValueType);
        Assert.Equal("size", size.GetAttribute<DescriptionAttribute>().Description);
    }

    [Fact]
    public void MemberObjectsExtractValuesAndFilterTypes()
    {
        var manager = new AccessorManager();
        var filtered = new List<Type>();
        // Each type asked about is recorded, and every type in the System namespace is cancelled,
        // which leaves Sample's own members.
        manager.TypeFilter += (s, e) => { filtered.Add(e.TargetType); e.Cancel = e.TargetType.FullName.StartsWith("System."); };
        var sample = new Sample { Children = new List<Child> { new Child { Name = "a" }, new Child { Name = "b" } } };

        var classObject = manager.CreateMemberObject(sample);
        var children = classObject.MemberObjects.OfType<PropertyObject>().Single(p => p.Accessor.Name == "Children");
        // For List<Child>, the element type is Child, and ExtractValues yields the children in
        // list order.
        Assert.Equal(typeof(Child), children.Accessor.ElementValueType);
        Assert.Equal(sample.Children, children.ExtractValues().Cast<Child>());
    }

    [Fact]
    public void PropertyPathResolverWalksProperties()
    {
        var sample = new Sample { Children = new List<Child> { new Child { Name = "a" } } };
        // The path "First/Name" is split at '/': First reads Children[0], then Name gives "a".
        var result = (PropertyPathResolver.Result)new PropertyPathResolver().Resolve(sample, "First/Name");
        Assert.Equal("a", result.Properties.Single().Value);
    }
}

public class CommandLineParserTests
{
    [Fact]
    public void OptionsTakeTheNextTokenAndValuesStayPlain()
    {
        var parser = new CommandLineParser();
        // The first plain token is the value. "-c" is followed by another option, so it gets no
        // value, while "--parallel" takes "4" and "-s" takes "other".
        parser.ParseArguments(new[] { "project.cspj", "-c", "--parallel", "4", "-s", "other" });
        Assert.Equal("project.cspj", parser.GetValue());
        Assert.True(parser.ContainsOption("c"));
        Assert.Equal(string.Empty, parser.GetOptionValue("c"));
        Assert.Equal("4", parser.GetOptionValue("parallel"));
        Assert.Equal("other", parser.GetOptionValue("s"));
        Assert.False(parser.ContainsOption("v"));
        // An option never given is absent, yet asking for its value returns an empty string, not
        // null.
        Assert.Equal(string.Empty, parser.GetOptionValue("v"));
    }

    [Fact]
    public void BadArgumentsAreRefused()
    {
        Assert.Throws<ArgumentNullException>(() => new CommandLineParser().ParseArguments(null));
        // A bare "--" with no option name is refused.
        Assert.Throws<ArgumentException>(() => new CommandLineParser().ParseArguments(new[] { "--" }));
        var empty = new CommandLineParser();
        empty.ParseArguments(new string[0]);
        // With no arguments the value is the empty string.
        Assert.Equal(string.Empty, empty.GetValue());
    }
}

public class ParameterConstraintTests
{
    /// <summary>
    /// A minimal parameter: Value is settable so the test can see whether the constraint wrote it.
    /// </summary>
    private class Plain : IParameter
    {
        public IParameterInfo Information { get { return null; } }
        public string Path { get { return "p"; } }
        public object Value { get; set; }
    }

    private class Unsupported : IParameterConstraintFunction
    {
        /// <summary>
        /// Never supports a pair, so its copying Evaluate must not run.
        /// </summary>
        public bool IsSupported(IParameter source, IParameter destination) { return false; }
        public void Evaluate(IParameter source, IParameter destination) { destination.Value = source.Value; }
    }

    [Fact]
    public void UpdateSkipsAFunctionThatDoesNotSupportThePair()
    {
        var source = new Plain { Value = 1 };
        var destination = new Plain { Value = 2 };
        new ParameterConstraint { Source = source, Destination = destination, Function = new Unsupported() }.Update();
        // The destination keeps 2 because Update checks IsSupported before it evaluates.
        Assert.Equal(2, destination.Value);
    }
}
