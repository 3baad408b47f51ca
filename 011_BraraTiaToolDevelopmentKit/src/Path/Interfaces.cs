/*
 * Path handling uses '/' as the separator, with '.' for self and '..' for parent. An IPathAnalyzer
 * reports through State whether the current part is absolute, parent, self or a named child, until
 * State is Finished. A tracer moves from one item to another for each such step, and a resolver
 * follows a whole path from a starting item.
 */
using System;

namespace BraraTia.ToolDevelopmentKit.Path
{
    public static class PathConstants
    {
        public const string Splitter = "/";

        public const string Self = ".";
        public const string SelfSplitter = "./";

        public const string Parent = "..";
        public const string ParentSplitter = "../";
    }

    public interface IPathAnalyzer
    {
        string Path { get; set; }

        PathAnalyzeState State { get; }
        string TargetName { get; }
        bool TargetIsContainer { get; }

        void Analyze();
    }

    public enum PathAnalyzeState
    {
        Finished,
        Absolute,
        Parent,
        Self,
        Child
    }

    public interface ICompositePathTracer<TItem>
    {
        TItem GetAbsolute(TItem from);
        TItem GetParent(TItem from);
        TItem GetChild(TItem from, String childName, bool childIsContainer);
    }

    public interface ICompositePathResolver<TItem>
    {
        TItem Resolve(TItem from, String path);
    }
}
