/*
 * Argument classes for the component routing events, each passing its matching event definition to
 * the RoutingEventArgs base. Some only carry data outward to handlers: children changes, renames,
 * document binding and a ComponentManager. The BooleanResultEventArgs branch instead lets handlers
 * write an answer back, which the raiser reads after routing. The constructors check their inputs,
 * so a ComponentChildrenChangedEventArgs always pairs Reset with no components, and Add or Remove
 * with a component array.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using BraraTia.SoundFoundation.Core;

namespace BraraTia.SoundFoundation.Projects
{
    /// <summary>
    /// 子のコンポーネントが変更時のルーティングイベントに渡すための引数クラスです。
    /// </summary>
    public class ComponentChildrenChangedEventArgs : RoutingEventArgs
    {
        /// <summary>
        /// Reset is the only action allowed without components, so Components stays null for it.
        /// </summary>
        ComponentChildrenChangedAction action = ComponentChildrenChangedAction.Reset;
        Component[] components;

        /// <summary>
        /// コンストラクタです
        /// </summary>
        /// <param name="action">変更のアクション</param>
        public ComponentChildrenChangedEventArgs(ComponentChildrenChangedAction action)
          : base(new ComponentChildrenChangedEvent())
        {
            // Any action other than Reset is rejected here, since Add and Remove need the affected
            // components and must use the other constructor.
            if( ComponentChildrenChangedAction.Reset != action)
                throw new ArgumentException("invalid action type.");

            this.action = action;
        }

        /// <summary>
        /// コンストラクタです
        /// </summary>
        /// <param name="action">変更のアクション</param>
        /// <param name="components">変更の対象のComponentオブジェクトのコレクション</param>
        public ComponentChildrenChangedEventArgs(ComponentChildrenChangedAction action, IEnumerable<Component> components)
          : base(new ComponentChildrenChangedEvent())
        {
            if( components == null ) 
                throw new ArgumentNullException("components");                

            // Only Add and Remove reach the assignments; every other action throws before any
            // field is set, so Reset with components is refused and Reset always keeps a null
            // Components.
            switch (action)
            {
            case ComponentChildrenChangedAction.Add:
            case ComponentChildrenChangedAction.Remove:
                this.action = action;
                // ToArray takes a snapshot, so later changes to the caller's sequence do not alter
                // what handlers see.
                this.components = components.ToArray();
                break;
            default:
                throw new ArgumentException("invalid action type.");
            }
        }

        /// <summary>
        /// 変更のアクションを取得します。
        /// </summary>
        public ComponentChildrenChangedAction Action
        {
            get { return action; }
        }

        /// <summary>
        /// 変更の対象のComponentオブジェクトのコレクションを取得します。
        /// </summary>
        public Component[] Components
        {
            get { return components; }
        }
    }

    /// <summary>
    /// ComponentManager を変更時のルーティングイベントに渡すための引数クラスです。
    /// </summary>
    public class ComponentManagerEventArgs : RoutingEventArgs
    {
        ComponentManager componentManager;
        
        /// <summary>
        /// コンストラクタです
        /// </summary>
        /// <param name="routingEvent">ルーティングイベントオブジェクト</param>
        /// <param name="componentManager">ComponentManagerオブジェクト</param>
        public ComponentManagerEventArgs(RoutingEvent routingEvent, ComponentManager componentManager)
            : base(routingEvent)
        {
            this.componentManager = componentManager;
        }

        /// <summary>
        /// ComponentManagerオブジェクトを取得します。
        /// </summary>
        public ComponentManager ComponentManager
        {
            get { return this.componentManager; }
        }
    }

    /// <summary>
    /// SoundDocumentのバインド要求をするためのルーティングイベントに渡すための引数クラスです。
    /// </summary>
    public class SoundDocumentBindingEventArgs : RoutingEventArgs
    {
        SoundDocument document;
        SoundDocumentChangedAction action;

        /// <summary>
        /// コンストラクタです
        /// </summary>
        /// <param name="document">SoundDocumentオブジェクト</param>
        /// <param name="action">SoundDocumentに変更された際のアクションの種類</param>
        public SoundDocumentBindingEventArgs(SoundDocument document, SoundDocumentChangedAction action)
            : base(new UpdateDocumentBindingEvent())
        {
            if (document == null)
                throw new ArgumentNullException("document");

            // The document must be non-null because Components dereferences it on every read.
            this.document = document;
            this.action = action;
        }

        /// <summary>
        /// SoundDocumentオブジェクトを取得します。
        /// </summary>
        public SoundDocument Document
        {
            get { return this.document; }
        }

        /// <summary>
        /// SoundDocumentに保持されている トップレベル の　コンポーネントオブジェクトのコレクションを取得します。
        /// </summary>
        public Component[] Components
        {
            // Reads through to the document on every access rather than storing the array, so it
            // reflects the document's top components at the time of the call.
            get { return this.Document.TopComponents; }
        }
        
        /// <summary>
        /// SoundDocumentに変更された際のアクションの種類を取得します。
        /// </summary>
        public SoundDocumentChangedAction Action
        {
            get { return this.action; }
        }
    }

    /// <summary>
    /// コンポーネントオブジェクトの名前を変更した際のルーティングイベントに渡すための引数クラスです。
    /// </summary>
    public class ComponentNameChangedEventArgs : RoutingEventArgs
    {
        string oldName = string.Empty;
        string name = string.Empty;

        /// <summary>
        /// コンストラクタです
        /// </summary>
        /// <param name="oldName">旧名称</param>
        /// <param name="newName">新名称</param>
        public ComponentNameChangedEventArgs(string oldName, string newName)
            : base(new ComponentNameChangedEvent())
        {
            // Arguments are stored as given, so a null name passed in replaces the empty-string
            // defaults.
            this.oldName = oldName;
            this.name = newName;
        }

        /// <summary>
        /// 旧名称を取得します。
        /// </summary>
        public string OldName
        {
            get { return this.oldName; }
        }

        /// <summary>
        /// 新名称を取得します。
        /// </summary>
        public string NewName
        {
            get { return this.name; }
        }
    }

    /// <summary>
    /// ルーティングイベントの処理結果を取得するための引数クラスです。
    /// </summary>
    public class BooleanResultEventArgs : RoutingEventArgs
    {
        bool result;

        /// <summary>
        /// コンストラクタです
        /// </summary>
        /// <param name="routingEvent">ルーティングイベントオブジェクト</param>
        public BooleanResultEventArgs(RoutingEvent routingEvent)
            : base(routingEvent)
        {
            // Result starts false, so a query that no handler answers reads as a negative result.
            this.Result = false;
        }

        /// <summary>
        /// 処理の結果フラグを取得、または設定します。
        /// </summary>
        public virtual bool Result
        {
            get { return this.result; }
            set { this.result = value; }
        }
    }

    /// <summary>
    /// コンポーネントオブジェクトの変更状態を問い合わせた際のルーティングイベントに渡すための引数クラスです。
    /// </summary>
    public class QueryComponentDirtyEventArgs : BooleanResultEventArgs
    {
        /// <summary>
        /// コンストラクタです
        /// </summary>
        public QueryComponentDirtyEventArgs()
            : base(new QueryComponentDirtyEvent())
        {
        }
    }

    /// <summary>
    /// 音響プロジェクトアイテムオブジェクトが一致するか問い合わせられた際のルーティングイベントに渡すための引数クラスです。
    /// </summary>
    public class QuerySoundProjectItemBindingEventArgs : BooleanResultEventArgs
    {
        Component client;
        /// <summary>
        /// A set, so a component reported by more than one handler is counted once.
        /// </summary>
        HashSet<Component> bindingComponents = new HashSet<Component>();

        /// <summary>
        /// コンストラクタです
        /// </summary>
        public QuerySoundProjectItemBindingEventArgs(Component component)
            : base(new QuerySoundProjectItemBindingEvent())
        {
            if (component == null)
                throw new ArgumentNullException("component");

            this.client = component;
        }

        /// <summary>
        /// 検査対象のコンポーネントを取得します。
        /// </summary>
        public Component Component
        {
            get { return this.client; }
        }

        /// <summary>
        /// 見つかった音響プロジェクトアイテムオブジェクトが一致したコンポーネントのコレクションを取得します。
        /// </summary>
        public HashSet<Component> BindingComponents
        {
            get { return this.bindingComponents; }
        }
        
        /// <summary>
        /// 処理の結果フラグを取得、または設定します。
        /// </summary>
        public override bool Result
        {
            // True as soon as one or more components have been added to BindingComponents. A value
            // assigned through the setter goes to the base field and does not change what this
            // getter returns.
            get { return 0 < this.bindingComponents.Count; }
            set{  base.Result = value;}
        }
    }
}
