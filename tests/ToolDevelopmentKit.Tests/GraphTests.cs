/*
 * Drives the library's internal graph types through reflection. T finds a type by name in
 * GraphOption's assembly, New constructs it, Get reads a property and Call invokes a method. The
 * tests cover key cloning, rectangle touching and view scaling.
 */
using System;
using BraraTia.ToolDevelopmentKit.Windows;
using Xunit;

// The graph classes are internal, so they are reached by name.
public class GraphTests
{
    static Type T(string name) => typeof(GraphOption).Assembly.GetType("BraraTia.ToolDevelopmentKit.Windows." + name);
    static object New(string name, params object[] args) => Activator.CreateInstance(T(name), args);
    static object Get(object o, string name) => o.GetType().GetProperty(name).GetValue(o);
    /// <summary>
    /// The method is chosen by the runtime types of the arguments, so the tests pass float literals
    /// such as 2f to match float parameters.
    /// </summary>
    static object Call(object o, string name, params object[] args) => o.GetType().GetMethod(name, Array.ConvertAll(args, a => a.GetType())).Invoke(o, args);

    [Fact]
    public void IntKeyCloneIsAnIntKey()
    {
        var key = New("GraphKeyInt", 1f, 2.4f);
        Assert.Equal(key, Call(key, "Clone"));
    }

    [Fact]
    public void PlusShapedRectanglesTouch()
    {
        var wide = New("GraphRectangle", 0f, 4f, 10f, 2f);
        Assert.True((bool)Call(wide, "Touch", New("GraphRectangle", 4f, 0f, 2f, 10f)));
    }

    [Fact]
    public void ScaleScaleKeepsTheScreenCentre()
    {
        var view = New("GraphViewTransform");
        Call(view, "UpdateScreenWidthHeight", New("GraphVector2", 100f, 100f));
        var before = Get(Call(view, "GetScreenInWorld"), "Center").ToString();
        Call(view, "ScaleScale", 2f);
        Assert.Equal(before, Get(Call(view, "GetScreenInWorld"), "Center").ToString());
    }
}
