using System;
using System.Linq;

namespace BraraTia.ToolDevelopmentKit.Path
{
    public abstract class CompositePathResolver<TItem> : ICompositePathResolver<TItem>
    {
        #region ICompositePathResolver methods

        /// <summary>
        /// Path must not be null; the analyzer constructor throws on null.
        /// </summary>
        public TItem Resolve(TItem from, string path)
        {
            Ensure.Argument.NotNull(from);

            IPathAnalyzer analyzer = new PathAnalyzer(path);

            return ResolveInternal(from, analyzer);
        }

        #endregion

        #region Protected methods

        /// <summary>
        /// Creates an <see cref="ICompositePathTracer"/> object for the specified path.
        /// </summary>
        /// <param name="from">Object that represents the base resource.</param>
        /// <param name="analyzer"><see cref="IPathAnalyzer"/> that represents the path to interpret.</param>
        /// <returns>Generated <see cref="ICompositePathTracer"/> object.</returns>
        protected abstract ICompositePathTracer<TItem> GetTracer(TItem from, IPathAnalyzer analyzer);

        #endregion

        #region Private methods

        /// <summary>
        /// Resolves the specified path in the specified object.
        /// </summary>
        /// <param name="from">Object that represents the base resource.</param>
        /// <param name="analyzer"><see cref="IPathAnalyzer"/> that represents the path to interpret.</param>
        /// <returns>Discovered object.</returns>
        private TItem ResolveInternal(TItem from, IPathAnalyzer analyzer)
        {
            ICompositePathTracer<TItem> tracer = null;
            PathAnalyzeState state = default(PathAnalyzeState);

            TItem result = from;

            // Each pass resolves one step from the current result and then advances the analyzer
            // until the path is used up, so an empty path returns from itself.
            while (true)
            {
                if (analyzer.State == PathAnalyzeState.Finished)
                {
                    break;
                }

                // A tracer is requested per step, so it can depend on the item reached so far.
                tracer = GetTracer(result, analyzer);
                state = analyzer.State;

                switch (state)
                {
                    case PathAnalyzeState.Absolute:
                        result = tracer.GetAbsolute(result);
                        break;

                    case PathAnalyzeState.Parent:
                        result = tracer.GetParent(result);
                        break;

                    case PathAnalyzeState.Self:
                        // Do nothing.
                        break;

                    case PathAnalyzeState.Child:
                        result = tracer.GetChild(result, analyzer.TargetName, analyzer.TargetIsContainer);
                        break;
                }

                analyzer.Analyze();
            }

            return result;
        }

        #endregion
    }
}
