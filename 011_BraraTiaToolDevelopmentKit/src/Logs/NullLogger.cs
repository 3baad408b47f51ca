using System;

namespace BraraTia.ToolDevelopmentKit.Logs
{
    /// <summary>
    /// 何も動作を行わない <see cref="Logger"/> の実装を提供します。
    /// </summary>
    public sealed class NullLogger : Logger
    {
        /// <summary>
        /// セットアップ
        /// </summary>
        protected override void Setup()
        {
            // Each level gets its own NullLogInput because Logger's constructor requires a
            // non-null input for every level.
            this.Fatal = new NullLogInput();
            this.Error = new NullLogInput();
            this.Warn = new NullLogInput();
            this.Info = new NullLogInput();
            this.Debug = new NullLogInput();
        }
    }

    /// <summary>
    /// 何も動作を行わない <see cref="LogInput"/> の実装を提供します。
    /// </summary>
    public sealed class NullLogInput : LogInput
    {
        /// <summary>
        /// なにもおこなわない
        /// </summary>
        /// <param name="message">わたしてもシカトされます</param>
        public override void AddMessage(string message)
        {
        }

        /// <summary>
        /// なにもおこなわない
        /// </summary>
        /// <param name="message">わたしてもシカトされます</param>
        /// <param name="args">わたしてもシカトされます</param>
        public override void FormatMessage(string message, params object[] args)
        {
        }

        /// <summary>
        /// なにもおこなわない
        /// </summary>
        /// <param name="location">わたしてもシカトされます</param>
        /// <param name="message">わたしてもシカトされます</param>
        public override void Add(string location, string message)
        {
        }

        /// <summary>
        /// なにもおこなわない
        /// </summary>
        /// <param name="location">わたしてもシカトされます</param>
        /// <param name="message">わたしてもシカトされます</param>
        /// <param name="args">わたしてもシカトされます</param>
        public override void Format(string location, string message, params object[] args)
        {
        }

        /// <summary>
        /// なにもおこなわない
        /// </summary>
        /// <param name="exception">わたしてもシカトされます</param>
        public override void Add(Exception exception)
        {
        }

        /// <summary>
        /// なにもおこなわない
        /// </summary>
        /// <param name="location">わたしてもシカトされます</param>
        /// <param name="message">わたしてもシカトされます</param>
        public override void Add(Exception location, string message)
        {
        }

        /// <summary>
        /// なにもおこなわない
        /// </summary>
        /// <param name="location">わたしてもシカトされます</param>
        /// <param name="message">わたしてもシカトされます</param>
        /// <param name="args">わたしてもシカトされます</param>
        public override void Format(Exception location, string message, params object[] args)
        {
        }
    }
}
