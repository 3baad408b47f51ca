/*
 * Splits a slash-separated path one component at a time. Setting Path classifies the leading
 * component into State, TargetName and TargetIsContainer. Analyze strips that component and one
 * following slash, then reassigns Path so the classification runs again. CompositePathResolver
 * acts on each classification and calls Analyze until State is Finished. Example: "a/b" gives
 * Child "a" as a container, then Child "b" as a non-container, then Finished.
 */
using System;

namespace BraraTia.ToolDevelopmentKit.Path
{
    public class PathAnalyzer : IPathAnalyzer
    {
        #region Fields

        private PathAnalyzeState m_State;
        private string m_Path = string.Empty;
        private string m_TargetName = string.Empty;
        private bool m_TargetIsContainer;

        #endregion

        #region Constructors

        /// <summary>
        /// Path is not assigned here, so AnalyzeState does not run and State keeps the enum's
        /// default value until Path is set.
        /// </summary>
        public PathAnalyzer()
        {            
        }

        public PathAnalyzer(string path)
        {
            this.Path = path;
        }

        #endregion

        #region Properties

        public PathAnalyzeState State
        {
            get { return m_State; }
            private set { m_State = value; }
        }

        public string TargetName
        {
            get { return m_TargetName; }

            private set 
            {
                Ensure.Argument.NotNull(value);
                m_TargetName = value; 
            }
        }

        public bool TargetIsContainer
        {
            get { return m_TargetIsContainer; }

            private set
            {
                m_TargetIsContainer = value;
            }
        }

        public string Path
        {
            get { return m_Path; }

            set
            {
                Ensure.Argument.NotNull(value);
                m_Path = value;
                AnalyzeState();
            }
        }

        #endregion

        #region IPathAnalyzer methods

        /// <summary>
        /// Calling this after Finished fails the Ensure.Operation check. Cutting TargetName.Length
        /// characters works because every branch of AnalyzeState sets TargetName to the literal
        /// prefix of Path. For example, "./a" becomes "/a" and then "a".
        /// </summary>
        public void Analyze()
        {
            Ensure.Operation.True(this.State != PathAnalyzeState.Finished);

            string path = this.Path;
            path = path.Substring(this.TargetName.Length);

            if (path.StartsWith("/"))
            {
                path = path.Substring("/".Length);
            }

            this.Path = path;
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Only an empty path or an exact "." finishes. A name such as "..x" or ".hidden" falls
        /// through to Child, because Parent needs exactly ".." or a "../" prefix and Self needs a
        /// "./" prefix.
        /// </summary>
        private void AnalyzeState()
        {
            string path = this.Path;

            if (path == string.Empty || path == ".")
            {
                this.State = PathAnalyzeState.Finished;
                this.TargetName = string.Empty;
                this.TargetIsContainer = false;
            }
            else if (path.StartsWith("/"))
            {
                this.State = PathAnalyzeState.Absolute;
                this.TargetName = "/";
                this.TargetIsContainer = true;
            }
            else if (path == ".." || path.StartsWith("../"))
            {
                this.State = PathAnalyzeState.Parent;
                this.TargetName = "..";
                this.TargetIsContainer = true;
            }
            else if (path.StartsWith("./"))
            {
                this.State = PathAnalyzeState.Self;
                this.TargetName = ".";
                this.TargetIsContainer = true;
            }
            else
            {
                this.State = PathAnalyzeState.Child;

                int separatorIndex = path.IndexOf("/");
                // A slash after the name marks the component as a container, and TargetName then
                // stops before that slash.
                this.TargetIsContainer = (separatorIndex >= 0);

                if (!this.TargetIsContainer)
                {
                    this.TargetName = path;
                }
                else
                {
                    this.TargetName = path.Substring(0, separatorIndex);
                }
            }
        }

        #endregion
    }
}
