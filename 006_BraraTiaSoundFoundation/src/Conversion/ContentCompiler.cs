/*
 * Base for a compile step that tracks its readiness from the steps it depends on and reports each
 * state change through an event. A new compiler is Ready; adding a dependency that is not Done
 * makes it NotReady, and because it listens to each dependency's state event it becomes Ready
 * again once every dependency reaches Done. Run checks readiness, asks PreRunInternal whether work
 * is needed, runs RunInternal, calls PostRunInternal and moves to Done, which in turn wakes its
 * dependents. Any exception moves it to Error instead, and its dependents then stay NotReady.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BraraTia.ToolDevelopmentKit;
using BraraTia.ToolDevelopmentKit.Collections;
using System.Collections.Specialized;

namespace BraraTia.SoundFoundation.Conversion
{
    /// <summary>
    /// コンテンツコンパイラの基底クラスを表します。
    /// </summary>
    /// <typeparam name="TContext">変換の状態です。</typeparam>
    public abstract class ContentCompiler<TContext> : IContentCompiler
        where TContext : ConversionContext
    {
        //==========================================================================
        // インスタンス フィールド
        //==========================================================================
        #region インスタンス フィールド

        /// <summary>
        /// StateChanged イベントを表します。
        /// </summary>
        private EventHandler<ContentCompilerStateEventArgs> m_StateChanged;

        /// <summary>
        /// 状態を表します。
        /// </summary>
        private ContentCompilerState m_state = ContentCompilerState.Ready;

        /// <summary>
        /// コンパイラの依存関係のコレクションを表します。
        /// </summary>
        private ObservableList<IContentCompiler> m_dependencies = new ObservableList<IContentCompiler>();

        /// <summary>
        /// 強制変換の値を表します。
        /// </summary>
        private bool m_IsForced;

        /// <summary>
        /// 変換をスキップをしたかどうかの値を表します。
        /// </summary>
        private bool m_IsSkiped;

        #endregion

        //==========================================================================
        // インスタンス イベント
        //==========================================================================
        #region インスタンス イベント

        /// <summary>
        /// コンパイラの状態が変更された時に発生します。
        /// </summary>
        public event EventHandler<ContentCompilerStateEventArgs> StateChanged
        {
            // Synchronized accessors lock on this instance, so dependents and the scheduler can
            // subscribe from different threads.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add { m_StateChanged += value; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove { m_StateChanged -= value; }
        }

        #endregion

        //==========================================================================
        // インスタンス プロパティ
        //==========================================================================
        #region インスタンス プロパティ

        /// <summary>
        /// 依存関係のコレクションを取得します。
        /// </summary>
        public IList<IContentCompiler> Dependencies
        {
            // Changes to this list reach OnDependenciesCollectionChanged, which subscribes to
            // added dependencies and re-checks readiness.
            get { return m_dependencies; }
        }

        /// <summary>
        /// 変換処理の状態を取得します。
        /// </summary>
        public ContentCompilerState State
        {
            // Only ChangeState writes the state, and it raises StateChanged each time the value
            // actually differs.
            get { return m_state; }
        }

        /// <summary>
        /// 強制変換を行うかどうかの値を取得または設定します。
        /// </summary>
        public bool IsForced
        {
            get { return m_IsForced; }
            // When true, RunInternal runs even if PreRunInternal returns false.
            set { m_IsForced = value; }
        }

        /// <summary>
        /// (何かのせいで、)変換をスキップをしたかどうかの値を取得または設定します。
        /// </summary>
        public bool IsSkiped
        {
            get { return m_IsSkiped; }
            // Run resets this to true at the start and sets it to false only after RunInternal
            // returns, so it stays true when PreRunInternal declines and IsForced is false.
            set { m_IsSkiped = value; }
        }

        #endregion

        //==========================================================================
        // コンストラクタ
        //==========================================================================
        #region コンストラクタ

        /// <summary>
        /// 
        /// <see cref="ContentCompiler{TContext}"/> クラスの新しいインスタンスを初期化します。
        /// </summary>
        protected ContentCompiler()
        {
            IsForced = false;
            // A compiler that has never run reports itself as skipped.
            IsSkiped = true;
            // The handler is hooked before any dependency can be added, so every dependency added
            // later is subscribed to.
            m_dependencies.CollectionChanged += OnDependenciesCollectionChanged;
        }

        #endregion

        //==========================================================================
        // インスタンス メソッド
        //==========================================================================
        #region インスタンス メソッド

        /// <summary>
        /// コンパイラを実行します。
        /// </summary>
        /// <param name="context">変換の状態です。</param>
        public void Run(ConversionContext context)
        {
            Ensure.Argument.NotNull(context);
            // The context must be of the compiler's own context type, since the hooks receive it
            // cast to TContext.
            Ensure.Argument.True(context is TContext);

            var currentState = m_state;
            // A NotReady compiler still has dependencies that are not Done and may not run. A Done
            // compiler returns without doing anything, so running it again does nothing. Ready,
            // Running and Error fall through and run.
            switch (currentState)
            {
                case ContentCompilerState.NotReady:
                    throw new Exception("internal error : compiler is not prepared.");
                case ContentCompilerState.Done:
                    return;
            }

            // The flag is reset first so that an exception or a declined run leaves the compiler
            // marked as skipped.
            IsSkiped = true;

            try
            {
                var compilerContext = context as TContext;

                // PreRunInternal is always called first, and IsForced is checked only when it
                // declines; for example, PreRunInternal false with IsForced true still runs
                // RunInternal.
                if (PreRunInternal(compilerContext) || IsForced)
                {
                    ChangeState(ContentCompilerState.Running);
                    RunInternal(compilerContext);
                    IsSkiped = false;
                }

                // PostRunInternal runs whether the work was done or skipped. Done is set only
                // after it, so dependents become Ready only once post-processing is over.
                PostRunInternal(compilerContext);
                ChangeState(ContentCompilerState.Done);
            }
            catch
            {
                // Any exception from the hooks or from a state event handler puts the compiler in
                // Error before rethrowing; CheckDependenciesInState then keeps its dependents
                // NotReady.
                ChangeState(ContentCompilerState.Error);
                throw;
            }
        }

        /// <summary>
        /// 変換処理を実行します。
        /// </summary>
        /// <param name="context">変換の状態です。</param>
        protected abstract void RunInternal(TContext context);

        /// <summary>
        /// 
        /// <see cref="Run"/> メソッドの開始時に呼ばれる処理を行います。
        /// </summary>
        /// <param name="context">変換の状態です。</param>
        /// <returns>変換を続行する場合は true 、それ以外の場合は false 。</returns>
        protected virtual bool PreRunInternal(TContext context) { return true; }

        /// <summary>
        /// <see cref="Run"/> メソッドの終了時に呼ばれる処理を行います。
        /// </summary>
        /// <param name="context">変換の状態です。</param>
        protected virtual void PostRunInternal(TContext context) { }

        /// <summary>
        /// StateChanged イベントを発生させます。
        /// </summary>
        /// <param name="e">StateChanged のイベント引数です。</param>
        protected virtual void OnStateChanged(ContentCompilerStateEventArgs e)
        {
            var handler = m_StateChanged;

            if (null != handler)
            {
                // Handlers run synchronously on the thread that changes the state, so a change to
                // Done makes dependents Ready before Run returns.
                handler(this, e);
            }
        }

        /// <summary>
        /// 状態を変更します。
        /// </summary>
        /// <param name="state">新ししい状態です。</param>
        private void ChangeState(ContentCompilerState state)
        {
            // Equal states raise no event, so repeated re-checks do not notify subscribers.
            if (m_state == state)
            {
                return;
            }

            m_state = state;
            OnStateChanged(new ContentCompilerStateEventArgs(state));
        }

        /// <summary>
        /// 状態を更新します。
        /// </summary>
        private void ChangeStateByDependencies()
        {
            // only set the ready state or set not-ready state.

            switch (m_state)
            {
                case ContentCompilerState.NotReady:
                    {
                        // Re-checks only move between NotReady and Ready; Running, Done and Error
                        // are left to Run. For example, with dependencies B and C, B turning Done
                        // leaves this compiler NotReady, and C turning Done then makes it Ready.
                        if (CheckDependenciesInState(ContentCompilerState.Done))
                        {
                            ChangeState(ContentCompilerState.Ready);
                        }
                    }
                    return;
                case ContentCompilerState.Ready:
                    {
                        // A Ready compiler drops back to NotReady when a dependency that is not
                        // Done is added.
                        if (!CheckDependenciesInState(ContentCompilerState.Done))
                        {
                            ChangeState(ContentCompilerState.NotReady);
                        }
                    }
                    return;
                default:
                    return;
            }
        }

        /// <summary>
        /// 全ての依存関係が一定の状態にあるかをチェックします。
        /// </summary>
        /// <returns>全ての依存関係が状態にある場合は true、それ以外の場合は false。</returns>
        private bool CheckDependenciesInState(ContentCompilerState state)
        {
            // With no dependencies the loop is empty and the result is true, so a compiler without
            // dependencies stays Ready.
            foreach (var dependency in m_dependencies)
            {
                if (dependency.State != state)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// 依存関係にイベントハンドラを登録します。
        /// </summary>
        /// <param name="dependencies">依存関係のコレクションです。</param>
        private void AddEventHandlerToDependencies(IEnumerable<IContentCompiler> dependencies)
        {
            foreach (var compiler in dependencies)
            {
                compiler.StateChanged += OnDependencyStateChanged;
            }
        }

        /// <summary>
        /// 依存関係からイベントハンドラを削除します。
        /// </summary>
        /// <param name="dependencies">依存関係のコレクションです。</param>
        private void RemoveEventHandlerFromDependencies(IEnumerable<IContentCompiler> dependencies)
        {
            foreach (var compiler in dependencies)
            {
                compiler.StateChanged -= OnDependencyStateChanged;
            }
        }

        #endregion

        //==========================================================================
        // インスタンス イベントハンドラ
        //==========================================================================
        #region インスタンス イベントハンドラ

        /// <summary>
        /// 依存関係の状態が変更された時のイベントハンドラです。
        /// </summary>
        /// <param name="sender">この引数は使用しません。</param>
        /// <param name="e">この引数は使用しません。</param>
        private void OnDependencyStateChanged(object sender, ContentCompilerStateEventArgs e)
        {
            // Any state change of any dependency triggers a re-check; the state carried by the
            // event is not used.
            ChangeStateByDependencies();
        }

        /// <summary>
        /// 
        /// 依存関係のコレクションが変更された時のイベントハンドラです。
        /// </summary>
        /// <param name="sender">この引数は使用しません。</param>
        /// <param name="e">コレクション変更のイベント引数です。</param>
        private void OnDependenciesCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    AddEventHandlerToDependencies(e.NewItems.Cast<IContentCompiler>());
                    break;
                case NotifyCollectionChangedAction.Remove:
                    RemoveEventHandlerFromDependencies(e.OldItems.Cast<IContentCompiler>());
                    break;
                case NotifyCollectionChangedAction.Replace:
                    // A replaced item is unsubscribed and its replacement subscribed; Move changes
                    // no membership, so it needs no change.
                    AddEventHandlerToDependencies(e.NewItems.Cast<IContentCompiler>());
                    RemoveEventHandlerFromDependencies(e.OldItems.Cast<IContentCompiler>());
                    break;
                case NotifyCollectionChangedAction.Move:
                    break;
                case NotifyCollectionChangedAction.Reset:
                    throw new Exception("internal error");
            }

            // Readiness is re-checked after every accepted change; for example, removing the only
            // dependency that is not Done makes a NotReady compiler Ready.
            ChangeStateByDependencies();
        }

        #endregion
    }
}
