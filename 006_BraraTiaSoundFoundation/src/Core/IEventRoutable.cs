/*
 * Routes typed events through a tree of IEventRoutable nodes, each with its own EventRouter
 * holding at most one binding per event type. A binding pairs optional tunnel and bubble handlers,
 * and it is found by the runtime type of e.Event. DispatchEvent walks the owner and all its
 * descendants depth first, tunneling on the way down and bubbling on the way back. BubbleEvent
 * walks the parent chain from root to owner and then back. Setting e.Cancel in any handler stops
 * the remaining calls.
 */
using System;
using System.Collections.Generic;
using BraraTia.SoundFoundation.Core.Collections;

namespace BraraTia.SoundFoundation.Core
{
    /// <summary>
    /// ルーティングイベントを受け渡すツリーのノードです。
    /// </summary>
    public interface IEventRoutable
    {
        IEventRoutable Parent { get; }

        /// <summary>
        /// Qualified because System.Collections.Generic, also imported here, declares an
        /// IReadOnlyCollection of its own in current .NET.
        /// </summary>
        Core.Collections.IReadOnlyCollection<IEventRoutable> Children { get; }

        EventRouter Router { get; }
    }

    /// <summary>
    /// ルーティングイベントのバインディングです。イベントの型ごとに一つ登録されます。
    /// </summary>
    public abstract class RoutingEventBinding
    {
        protected RoutingEventBinding(Type eventType)
        {
            if (eventType == null) { throw new ArgumentNullException("eventType"); }
            this.EventType = eventType;
        }

        public Type EventType { get; private set; }

        /// <summary>トンネリングフェーズのハンドラを呼び出します。</summary>
        public abstract void InvokeTunnel(object sender, RoutingEventArgs e);

        /// <summary>バブリングフェーズのハンドラを呼び出します。</summary>
        public abstract void InvokeBubble(object sender, RoutingEventArgs e);
    }

    /// <summary>
    /// 特定のイベント引数型を扱うルーティングイベントのバインディングです。
    /// </summary>
    public class RoutingEventBinding<TEventArgs> : RoutingEventBinding
        where TEventArgs : RoutingEventArgs
    {
        public delegate void SpecificEventHandler(object sender, TEventArgs e);

        private SpecificEventHandler tunnelEventHandler;
        private SpecificEventHandler bubbleEventHandler;

        public RoutingEventBinding(Type eventType,
            SpecificEventHandler tunnelEventHandler, SpecificEventHandler bubbleEventHandler)
            : base(eventType)
        {
            this.tunnelEventHandler = tunnelEventHandler;
            this.bubbleEventHandler = bubbleEventHandler;
        }

        public override void InvokeTunnel(object sender, RoutingEventArgs e)
        {
            // The cast assumes events bound to this type always carry TEventArgs; other arguments
            // throw InvalidCastException.
            if (this.tunnelEventHandler != null) { this.tunnelEventHandler(sender, (TEventArgs)e); }
        }

        public override void InvokeBubble(object sender, RoutingEventArgs e)
        {
            if (this.bubbleEventHandler != null) { this.bubbleEventHandler(sender, (TEventArgs)e); }
        }
    }

    /// <summary>
    /// イベントの型をキーとするバインディングのコレクションです。
    /// </summary>
    public class RoutingEventBindingCollection
    {
        private Dictionary<Type, RoutingEventBinding> bindings = new Dictionary<Type, RoutingEventBinding>();

        public bool ContainsKey(Type eventType)
        {
            return this.bindings.ContainsKey(eventType);
        }

        public void Add(RoutingEventBinding binding)
        {
            // Dictionary.Add throws ArgumentException on a second binding for the same event type.
            this.bindings.Add(binding.EventType, binding);
        }

        public bool Remove(RoutingEventBinding binding)
        {
            // Removes by event type, so it drops whatever binding is registered for that type,
            // even a different instance.
            return this.bindings.Remove(binding.EventType);
        }

        public RoutingEventBinding Find(Type eventType)
        {
            RoutingEventBinding binding = null;
            this.bindings.TryGetValue(eventType, out binding);
            return binding;
        }
    }

    /// <summary>
    /// ルーティングイベントを配信します。
    /// DispatchEvent はオーナーの子孫すべてへ、各ノードでトンネリング（行きがけ）とバブリング（帰りがけ）のハンドラを呼び、
    /// BubbleEvent はルートからオーナーへトンネリング、オーナーからルートへバブリングのハンドラを呼びます。ハンドラの sender はイベントを発行したオブジェクトです。
    /// Cancel が設定されると配信を止めます。
    /// </summary>
    public class EventRouter
    {
        private IEventRoutable owner;
        private RoutingEventBindingCollection bindings = new RoutingEventBindingCollection();

        public EventRouter(IEventRoutable owner)
        {
            this.owner = owner;
        }

        public RoutingEventBindingCollection Bindings
        {
            get { return this.bindings; }
        }

        public void DispatchEvent(RoutingEventArgs e)
        {
            if (e == null) { throw new ArgumentNullException("e"); }
            Dispatch(this.owner, this.owner, e);
        }

        public void BubbleEvent(RoutingEventArgs e)
        {
            if (e == null) { throw new ArgumentNullException("e"); }
            // The path runs from owner to root. With owner C under B under root A, the path is [C,
            // B, A], tunnel handlers run on A, B, C, and bubble handlers run on C, B, A.
            var path = new List<IEventRoutable>();
            for (IEventRoutable target = this.owner; target != null; target = target.Parent)
            {
                path.Add(target);
            }

            for (int i = path.Count - 1; i >= 0 && !e.Cancel; i--)
            {
                // Each node's own router supplies the binding, while the sender stays this
                // router's owner.
                RoutingEventBinding binding = path[i].Router.bindings.Find(e.Event.GetType());
                if (binding != null) { binding.InvokeTunnel(this.owner, e); }
            }

            for (int i = 0; i < path.Count && !e.Cancel; i++)
            {
                RoutingEventBinding binding = path[i].Router.bindings.Find(e.Event.GetType());
                if (binding != null) { binding.InvokeBubble(this.owner, e); }
            }
        }

        private static void Dispatch(object sender, IEventRoutable target, RoutingEventArgs e)
        {
            // The tunnel handler here runs even when Cancel is already set on entry; only later
            // steps check it.
            RoutingEventBinding binding = target.Router.bindings.Find(e.Event.GetType());
            if (binding != null) { binding.InvokeTunnel(sender, e); }

            if (target.Children != null)
            {
                // Iterates a copy, so handlers may change a node's children without breaking the
                // loop.
                foreach (IEventRoutable child in new List<IEventRoutable>(target.Children))
                {
                    // Returning also skips this node's bubble handler, and every ancestor then
                    // skips its own because Cancel stays set.
                    if (e.Cancel) { return; }
                    Dispatch(sender, child, e);
                }
            }

            if (binding != null && !e.Cancel) { binding.InvokeBubble(sender, e); }
        }
    }
}
