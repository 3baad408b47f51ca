/*
 * Defines the routing event types for the component tree. Each type only reports, through
 * EventArgsType, which argument class its handlers receive. Most types pair with an argument class
 * whose constructor creates a fresh instance of the event; for example,
 * ComponentNameChangedEventArgs builds a ComponentNameChangedEvent, so raising code usually
 * constructs the arguments rather than the event. ResetComponentDirtyEvent and
 * RequestUpdateSoundProjectItemBindingEvent carry plain RoutingEventArgs with no payload.
 * UpdateSoundProjectItemBindingEvent is instead handed to ComponentManagerEventArgs, whose
 * constructor takes the event as a parameter.
 */
using System;

using BraraTia.SoundFoundation.Core;

namespace BraraTia.SoundFoundation.Projects
{
    /// <summary>
    /// 子のコンポーネントオブジェクトが変更した際のルーティングイベントの定義クラスです。
    /// </summary>
    public class ComponentChildrenChangedEvent : RoutingEvent
    {
        /// <summary>
        /// イベントで使用する引数型を取得します。
        /// </summary>
        public override Type EventArgsType
        {
            get { return typeof(ComponentChildrenChangedEventArgs); }
        }
    }

    /// <summary>
    /// コンポーネントオブジェクトの名前が変更した際のルーティングイベントの定義クラスです。
    /// </summary>
    public class ComponentNameChangedEvent : RoutingEvent
    {

        /// <summary>
        /// イベントで使用する引数型を取得します。
        /// </summary>
        public override Type EventArgsType
        {
            get { return typeof(ComponentNameChangedEventArgs); }
        }
    }

    /// <summary>
    /// SoundDocumentのバインド状態を変更した時のルーティングイベントの定義クラスです。
    /// </summary>
    public class UpdateDocumentBindingEvent : RoutingEvent
    {
        /// <summary>
        /// イベントで使用する引数型を取得します。
        /// </summary>
        public override Type EventArgsType
        {
            get { return typeof(SoundDocumentBindingEventArgs); }
        }
    }

    /// <summary>
    /// コンポーネントオブジェクトの変更が必要かを問い合わせるルーティングイベントの定義クラスです
    /// </summary>
    public class QueryComponentDirtyEvent : RoutingEvent
    {
        /// <summary>
        /// イベントで使用する引数型を取得します。
        /// </summary>
        public override Type EventArgsType
        {
            // The matching arguments derive from BooleanResultEventArgs, so handlers answer the
            // query by setting Result rather than by returning a value.
            get { return typeof(QueryComponentDirtyEventArgs); }
        }
    }

    /// <summary>
    /// ISoundProjectBindable から更新が必要かを問い合わせる要求を発行するルーティングイベントの定義クラスです。
    /// </summary>
    public class RequestUpdateSoundProjectItemBindingEvent : RoutingEvent
    {
        /// <summary>
        /// イベントで使用する引数型を取得します。
        /// </summary>
        public override Type EventArgsType
        {
            // Carries no data beyond the base arguments, so the event type itself is the whole
            // request.
            get { return typeof(RoutingEventArgs); }
        }
    }

    /// <summary>
    /// ISoundProjectBindable を更新を行う要求を発行するルーティングイベントの定義クラスです。
    /// </summary>
    public class UpdateSoundProjectItemBindingEvent : RoutingEvent
    {
        /// <summary>
        /// イベントで使用する引数型を取得します。
        /// </summary>
        public override Type EventArgsType
        {
            get { return typeof(ComponentManagerEventArgs); }
        }
    }
    
    /// <summary>
    /// 変更状態をリセットする要求を発行するルーティングイベントの定義クラスです。
    /// </summary>
    public class ResetComponentDirtyEvent : RoutingEvent
    {
        /// <summary>
        /// イベントで使用する引数型を取得します。
        /// </summary>
        public override Type EventArgsType
        {
            get { return typeof(RoutingEventArgs); }
        }
    }
    
    /// <summary>
    /// バインドしている 音響プロジェクトアイテムオブジェクトが一致するか問い合わせを要求するルーティングイベントの定義クラスです。
    /// </summary>
    public class QuerySoundProjectItemBindingEvent : RoutingEvent
    {
        /// <summary>
        /// イベントで使用する引数型を取得します。
        /// </summary>
        public override Type EventArgsType
        {
            // The matching arguments collect bound components in a set, and their Result is
            // derived from that set's size.
            get { return typeof(QuerySoundProjectItemBindingEventArgs); }
        }
    }
}
