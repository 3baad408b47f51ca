/*
 * Checks the collection decorators and observable containers on the cases that are easy to get
 * wrong: items present before decoration, value-type lookups, keys shared by several values, child
 * release on replace, and how the dictionary removes pairs and reports additions.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using BraraTia.ToolDevelopmentKit.Collections;
using BraraTia.ToolDevelopmentKit.ComponentModel;
using Xunit;

public class CollectionDecoratorTests
{
    [Fact]
    public void KeyedListDecoratorIndexesItemsAlreadyInTheList()
    {
        // "a" is put in the inner list before the decorator wraps it, so the key index must be
        // built from the existing contents, not only from later adds.
        var list = new KeyedListDecorator<string, string>(new ObservableList<string> { "a" }, s => s);
        Assert.True(list.ContainsKey("a"));
    }

    [Fact]
    public void ListDecoratorFindsValueTypeItems()
    {
        var list = new ReadOnlyListDecorator<int>(new List<int> { 4, 7 });
        // Index 1 is found by value equality on a boxed-free int list.
        Assert.Equal(1, list.IndexOf(7));
    }

    [Fact]
    public void MultiValueKeyedListKeepsOtherValuesUnderASharedKey()
    {
        var list = new MultiValueKeyedListDecorator<int, string>(s => s.Length);
        var first = new HashSet<string> { "ab" };
        list.Add(first);
        // Both sets key to length 2, so they share key 2.
        list.Add(new HashSet<string> { "cd" });
        list.Remove(first);
        // Removing the first set must drop only its own values, leaving "cd" under the shared key.
        Assert.Equal(new[] { "cd" }, list.GetValue(2));
    }

    [Fact]
    public void ChildListReplaceReleasesTheReplacedItem()
    {
        var parent = new object();
        var old = new ObservableChildObject<object>();
        var list = new ObservableChildList<object, ObservableChildObject<object>>(parent) { old };
        list[0] = new ObservableChildObject<object>();
        // Assigning through the indexer must clear the outgoing child's Parent.
        Assert.Null(old.Parent);
    }

    [Fact]
    public void DictionaryPairIsRemovedOnlyWithItsOwnValue()
    {
        ICollection<KeyValuePair<string, int>> dictionary = new ObservableDictionaryBase<string, int>();
        dictionary.Add(new KeyValuePair<string, int>("a", 1));
        dictionary.Add(new KeyValuePair<string, int>("b", 2));
        // Key "a" exists but holds 1, so a pair with value 2 does not match and nothing is
        // removed; the count stays 2.
        Assert.False(dictionary.Remove(new KeyValuePair<string, int>("a", 2)));
        Assert.Equal(2, dictionary.Count);
    }

    [Fact]
    public void DictionaryIndexerAddsANewKeyWithAnAddEvent()
    {
        var dictionary = new ObservableDictionaryBase<string, int>();
        var actions = new List<NotifyCollectionChangedAction>();
        dictionary.CollectionChanged += (s, e) => actions.Add(e.Action);
        dictionary["a"] = 1;
        Assert.Equal(1, dictionary["a"]);
        // Setting an absent key through the indexer raises exactly one event, and it is Add rather
        // than Replace.
        Assert.Equal(NotifyCollectionChangedAction.Add, Assert.Single(actions));
    }
}
