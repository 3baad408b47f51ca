/*
 * Turns raw input from a GraphInputManager into named graph actions. The constructor hooks four
 * handlers onto the manager's events. Each handler reads the manager's current mouse and keyboard
 * state through the static predicates below and tests them in a fixed priority order. The mouse
 * and key handlers raise at most one public event each, passing the manager to its subscribers.
 * The _dragOver flag links mouse handling to the drag-end handler, so releasing after an object
 * drag raises the translate-end event instead of a selection. Disposing unhooks the handlers and
 * also disposes the manager.
 */
using System;
using System.Windows;
using System.Windows.Input;

namespace BraraTia.ToolDevelopmentKit.Windows
{
    internal class GraphInputContextManager : IDisposable
    {
        private GraphInputManager _inputManager;
        /// <summary>
        /// True once a mouse event has been routed as an object translate; the next drag-end
        /// notification consumes it, raises only GraphObjectTranslateEndEvent and resets it to
        /// false.
        /// </summary>
        private Boolean _dragOver;

        /// <summary>
        /// Makes Dispose idempotent: a second call returns before unhooking or disposing the
        /// manager again.
        /// </summary>
        private Boolean _disposed;

        /// <summary>
        /// Every Action&lt;GraphInputManager&gt; event receives the wrapped manager, so subscribers
        /// query mouse and key state from it rather than from event arguments.
        /// </summary>
        public event Action<GraphInputManager> GridTranslateEvent;
        public event Action<GraphInputManager> GridScaleEvent;

        public event Action<GraphInputManager> GraphObjectSelectingEvent;
        public event Action<GraphInputManager> GraphObjectSelectEvent;
        public event Action<GraphInputManager> GraphObjectTranslateEvent;
        public event Action<GraphInputManager> GraphObjectTranslateEndEvent;

        public event Action<GraphInputManager> AddKeyEvent;
        public event Action<GraphInputManager> RemoveSelectedKeysEvent;

        /// <summary>
        /// Both parameterless events are raised together on resize, SizeChangedEvent first, then
        /// RedrawGraphEvent.
        /// </summary>
        public event Action SizeChangedEvent;

        public event Action RedrawGraphEvent;

        public event Action<GraphInputManager> FocusAllEvent;
        public event Action<GraphInputManager> FocusSelectionEvent;

        public event Action<GraphInputManager> Focus1Event;
        public event Action<GraphInputManager> Focus2Event;
        public event Action<GraphInputManager> Focus3Event;
        public event Action<GraphInputManager> Focus4Event;
        public event Action<GraphInputManager> Focus5Event;

        public event Action<GraphInputManager> CopyEvent;
        public event Action<GraphInputManager> PasteEvent;

        /// <summary>
        /// Subscribes immediately, so inputManager must not be null; RegisterEvent dereferences it
        /// and would throw.
        /// </summary>
        public GraphInputContextManager(GraphInputManager inputManager)
        {
            _inputManager = inputManager;

            RegisterEvent();
        }

        public void Dispose()
        {
            if (_disposed)
            {
                return;
            }

            _disposed = true;

            // Handlers are detached first, so the manager's events no longer reference this object
            // when it is disposed.
            UnregisterEvent();

            if (_inputManager != null)
            {
                _inputManager.Dispose();
            }
        }

        //
        // 内部処理
        //

        private void OnGraphChanged(Object sender, EventArgs e)
        {
            var process = GetGraphProcesss();
            // The selected delegate is invoked only when non-null, since an event field with no
            // subscribers is null.
            if (process != null)
            {
                process.Invoke(_inputManager);
            }
        }

        /// <summary>
        /// Checks run in priority order, and the first match wins even if its event has no
        /// subscribers; for example, a wheel event with no GridScaleEvent handler returns null
        /// rather than falling through. Alt with a middle drag raises GridTranslateEvent, while a
        /// middle drag with no key held raises GraphObjectTranslateEvent.
        /// </summary>
        private Action<GraphInputManager> GetGraphProcesss()
        {
            if (IsGridTranslateMode(_inputManager))
            {
                return GridTranslateEvent;
            }

            if (IsGridScaleMode(_inputManager))
            {
                return GridScaleEvent;
            }

            if (IsGraphObjectTranslateMode(_inputManager))
            {
                // Set here, in the selector, so the flag is raised even when nobody handles
                // GraphObjectTranslateEvent.
                _dragOver = true;

                return GraphObjectTranslateEvent;
            }

            if (IsGraphObjectSelectingMode(_inputManager))
            {
                return GraphObjectSelectingEvent;
            }

            return null;
        }

        private void OnGraphKeyChanged(Object sender, EventArgs e)
        {
            var process = GetKeyChangedProcess();
            if (process != null)
            {
                process.Invoke(_inputManager);
            }
        }

        /// <summary>
        /// Key checks also stop at the first match: Delete beats S. The letter tests ignore
        /// modifiers and only copy and paste need Ctrl, so Ctrl+A, for example, still reaches
        /// FocusAllEvent.
        /// </summary>
        private Action<GraphInputManager> GetKeyChangedProcess()
        {
            if (IsRemoveKeyMode(_inputManager))
            {
                return RemoveSelectedKeysEvent;
            }

            if (IsAddKeyMode(_inputManager))
            {
                return AddKeyEvent;
            }

            if (IsFocusAllMode(_inputManager))
            {
                return FocusAllEvent;
            }

            if (IsFocusSelectionMode(_inputManager))
            {
                return FocusSelectionEvent;
            }

            if (IsFocus1Mode(_inputManager))
            {
                return Focus1Event;
            }

            if (IsFocus2Mode(_inputManager))
            {
                return Focus2Event;
            }

            if (IsFocus3Mode(_inputManager))
            {
                return Focus3Event;
            }

            if (IsFocus4Mode(_inputManager))
            {
                return Focus4Event;
            }

            if (IsFocus5Mode(_inputManager))
            {
                return Focus5Event;
            }

            if (IsCopyMode(_inputManager))
            {
                return CopyEvent;
            }

            if (IsPasteMode(_inputManager))
            {
                return PasteEvent;
            }

            return null;
        }

        private void OnGraphSizeChanged(Object sender, SizeChangedEventArgs e)
        {
            if (SizeChangedEvent != null)
            {
                SizeChangedEvent.Invoke();
            }

            if (RedrawGraphEvent != null)
            {
                RedrawGraphEvent.Invoke();
            }
        }

        /// <summary>
        /// Runs when the manager reports a drag end; a release that ends an object translate is
        /// consumed here and never becomes a selection.
        /// </summary>
        private void OnGraphMouseButtonUp(Object sender, MouseButtonEventArgs e)
        {
            var process = default(Action<GraphInputManager>);
            var dragEndProcess = default(Action<GraphInputManager>);

            if (_dragOver == true)
            {
                dragEndProcess = GraphObjectTranslateEndEvent;

                if (dragEndProcess != null)
                {
                    dragEndProcess.Invoke(_inputManager);
                }

                _dragOver = false;
                return;
            }

            // Only a left-button release selects; releases of other buttons raise nothing.
            if (e.ChangedButton == MouseButton.Left)
            {
                process = GraphObjectSelectEvent;
            }

            if (process != null)
            {
                process.Invoke(_inputManager);
            }
        }

        //
        // 判定条件
        //

        private static Boolean IsDragEnabled(GraphInputManager m)
        {
            // Object drags need the pointer dragging with no key held at all, which keeps them
            // apart from the Alt-based grid translate.
            return m.Mouse.IsDragging() && m.KeyBoard.IsKeyBoardDownNothing();
        }

        private static Boolean IsGridTranslateMode(GraphInputManager m)
        {
            return m.Mouse.IsDragging() && m.Mouse.Button.IsMiddlePressed() && m.KeyBoard.IsAltDown();
        }

        private static Boolean IsGridScaleMode(GraphInputManager m)
        {
            // Any wheel movement scales the grid, with no modifier check.
            return m.Mouse.IsWheeling();
        }

        private static Boolean IsGraphObjectTranslateMode(GraphInputManager m)
        {
            return m.Mouse.Button.MiddleButton == MouseButtonState.Pressed && IsDragEnabled(m);
        }

        private static Boolean IsGraphObjectSelectingMode(GraphInputManager m)
        {
            return m.Mouse.Button.IsLeftPressed() && IsDragEnabled(m);
        }

        private static Boolean IsAddKeyMode(GraphInputManager m)
        {
            return m.KeyBoard.IsKeyDown(Key.S);
        }

        private static Boolean IsFocusAllMode(GraphInputManager m)
        {
            return m.KeyBoard.IsKeyDown(Key.A);
        }

        private static Boolean IsFocusSelectionMode(GraphInputManager m)
        {
            return m.KeyBoard.IsKeyDown(Key.F);
        }

        private static Boolean IsFocus1Mode(GraphInputManager m)
        {
            return m.KeyBoard.IsKeyDown(Key.W);
        }

        private static Boolean IsFocus2Mode(GraphInputManager m)
        {
            return m.KeyBoard.IsKeyDown(Key.Q);
        }

        private static Boolean IsFocus3Mode(GraphInputManager m)
        {
            return m.KeyBoard.IsKeyDown(Key.E);
        }

        private static Boolean IsFocus4Mode(GraphInputManager m)
        {
            return m.KeyBoard.IsKeyDown(Key.R);
        }

        private static Boolean IsFocus5Mode(GraphInputManager m)
        {
            return m.KeyBoard.IsKeyDown(Key.T);
        }

        private static Boolean IsCopyMode(GraphInputManager m)
        {
            return m.KeyBoard.IsKeyDown(Key.C) && m.KeyBoard.IsCtrlDown();
        }

        private static Boolean IsPasteMode(GraphInputManager m)
        {
            return m.KeyBoard.IsKeyDown(Key.V) && m.KeyBoard.IsCtrlDown();
        }

        private static Boolean IsRemoveKeyMode(GraphInputManager m)
        {
            return m.KeyBoard.IsKeyDown(Key.Delete);
        }

        private void RegisterEvent()
        {
            // The four subscriptions here must mirror UnregisterEvent exactly, or Dispose would
            // leave handlers attached.
            _inputManager.KeyEvent += OnGraphKeyChanged;

            _inputManager.MouseEvent += OnGraphChanged;
            _inputManager.MouseDragEndEvent += OnGraphMouseButtonUp;

            _inputManager.SizeChangedEvent += OnGraphSizeChanged;
        }

        private void UnregisterEvent()
        {
            _inputManager.KeyEvent -= OnGraphKeyChanged;

            _inputManager.MouseEvent -= OnGraphChanged;
            _inputManager.MouseDragEndEvent -= OnGraphMouseButtonUp;

            _inputManager.SizeChangedEvent -= OnGraphSizeChanged;
        }
    }
}
