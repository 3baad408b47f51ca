/*
 * Models a node in a tree of named sound-project components whose properties live in a
 * ParameterDictionary rather than in fields. The constructor gives each instance a fresh
 * ComponentID, a child list owned by it, a parameter dictionary filled by InitializeParameters,
 * and an EventRouter, and only then subscribes to child-list and parameter changes. Adding or
 * removing children updates their Parent and bubbles a ComponentChildrenChangedEventArgs through
 * the router. A change to the Name parameter raises NameChanged and bubbles a
 * ComponentNameChangedEventArgs carrying the old and new names. Typed Get/Set helpers read and
 * write parameters that already exist, while the SetInstance helpers register new ones.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using BraraTia.SoundFoundation.Core;
using BraraTia.SoundFoundation.Core.Parameters;

namespace BraraTia.SoundFoundation.Projects
{
    public class Component : INamedTreeObject, IParameterProvider, IEventRoutable
    {
        /// <summary>
        /// Assigned once in the constructor and exposed read-only through ID.
        /// </summary>
        private ComponentID _id;
        private ParameterDictionary _parameterDictionary;
        /// <summary>
        /// Name last reported in a rename event; it starts empty, so the first rename to "A"
        /// reports the old name as "".
        /// </summary>
        private String _lastName = string.Empty;

        /// <summary>
        /// When non-null, this replaces Parent as the parent used for event routing (see
        /// IEventRoutable.Parent); the Parent/Children tree itself is unaffected.
        /// </summary>
        private IEventRoutable m_EventTreeParent;
        private EventRouter _router;

        public event EventHandler NameChanged;

        private Component _parent;
        /// <summary>
        /// Created with this component as owner; its CollectionChanged event is what keeps each
        /// child's Parent in step with the list.
        /// </summary>
        private ComponentList _children;

        public Component()
        {
            _id = ComponentID.Create();
            _children = new ComponentList(this);
            // The dictionary must exist before InitializeParameters runs, because every
            // SetInstance helper adds to it.
            _parameterDictionary = new ParameterDictionary();
            _router = new EventRouter(this);
            // _parent is already null at this point, so the setter returns at its equality check
            // and OnParentChanged is not raised during construction.
            Parent = null;

            // A virtual call from the constructor: an override runs before any derived constructor
            // body, so it may rely only on the base fields set above.
            this.InitializeParameters();

            // Handlers are attached only after InitializeParameters, so nothing is listening while
            // the initial parameters are registered, and construction itself produces no
            // NameChanged or rename event.
            this._children.CollectionChanged += _childrenOnCollectionChanged;
            _parameterDictionary.ParameterValueChanged += ParameterValueChanged;
        }

        /// <summary>
        /// 親コンポーネント
        /// </summary>
        public Component Parent
        {
            get { return _parent; }
            set
            {
                // Assigning the current parent again is a no-op and raises nothing.
                if (value == _parent)
                {
                    return;
                }

                _parent = value;

                // OnParentChanged is reached only when the reference actually changes, including
                // changes made by the child-list handler below.
                OnParentChanged(new EventArgs());
            }
        }

        /// <summary>
        /// 親コンポーネント
        /// </summary>
        public IEventRoutable EventTreeParent
        {
            get { return m_EventTreeParent; }
            set { m_EventTreeParent = value; }
        }

        /// <summary>
        /// 子コンポーネント一覧
        /// </summary>
        public ComponentList Children
        {
            get { return _children; }
        }

        /// <summary>
        /// ID
        /// </summary>
        public ComponentID ID
        {
            get { return _id; }
        }

        /// <summary>
        /// コンポーネント名
        /// </summary>
        public virtual string Name
        {
            // Name is stored as the "Name" text parameter. Writing it goes through the parameter
            // dictionary, and a change reported there with key "Name" leads to OnNameChanged via
            // OnParameterValueChanged.
            get { return GetTextValue("Name"); }
            set { SetTextValue("Name", value); }
        }

        /// <summary>
        /// コメント
        /// </summary>
        public virtual string Comment
        {
            get { return GetTextValue("Comment"); }
            set { SetTextValue("Comment", value); }
        }

        /// <summary>
        /// 有効/無効フラグ
        /// </summary>
        public bool IsEnabled
        {
            // Only this node's own flag, which defaults to true from InitializeParameters; use
            // IsHierarchyEnabled for the inherited state.
            get { return GetBoolValue("IsEnabled"); }
            set { SetBoolValue("IsEnabled", value); }
        }

        /// <summary>
        /// 有効/無効フラグの階層全体の集約値
        /// </summary>
        public bool IsHierarchyEnabled
        {
            get
            {
                // Walks up through Parent (not EventTreeParent), starting with this node. For a
                // chain A (enabled) > B (disabled) > C (enabled), C returns false once it reaches
                // B; an enabled root with no parent returns true.
                Component parent = this;
                while (parent != null)
                {
                    if (!parent.IsEnabled)
                    {
                        return false;
                    }
                    parent = parent.Parent;
                }
                return true;
            }
        }

        public Int32 ColorIndex
        {
            // Registered in InitializeParameters with default 0, minimum 0 and maximum 8;
            // enforcing those bounds is left to the IntParameterValue.
            get { return GetIntValue("ColorIndex"); }
            set { SetIntValue("ColorIndex", value); }
        }

        ITreeObject ITreeObject.Parent
        {
            get { return this.Parent; }
            // A value that is not a Component becomes null through the as cast, so assigning one
            // through this interface detaches the component.
            set { this.Parent = value as Component; }
        }

        ITreeObjectCollection ITreeObject.Children
        {
            get { return this.Children; }
        }

        /// <summary>
        /// 外部パラメータ
        /// </summary>
        public IParameterDictionary Parameters
        {
            get { return _parameterDictionary; }
        }

        IEventRoutable IEventRoutable.Parent
        {
            // Routing prefers the explicit EventTreeParent: if it is set, bubbled events go there
            // instead of to Parent; otherwise they follow Parent.
            get { return (m_EventTreeParent != null) ? m_EventTreeParent : this.Parent; }
        }

        Core.Collections.IReadOnlyCollection<IEventRoutable> IEventRoutable.Children
        {
            // Routing sees the same ComponentList as Children, so any child added there also
            // receives dispatched events.
            get { return this._children; }
        }

        EventRouter IEventRoutable.Router
        {
            get { return _router; }
        }


        /// <summary>
        /// 与えられた名称から指定したコンポーネントを返す
        /// </summary>
        protected TComponent FindComponent<TComponent>(ComponentManager componentManager, 
            IEnumerable<String> itemNames)
            where TComponent : Component
        {
            // Tries the names in order and returns the first match; later names are not examined.
            // For {"a", "b"}, if "a" holds no TComponent but "b" does, b's component is returned.
            // An empty list or no match gives null.
            TComponent findComponent = null;

            foreach (String itemName in itemNames)
            {
                TComponent temp = FindComponent<TComponent>(componentManager, itemName);
                if(temp != null)
                {
                    findComponent = temp;
                    break;
                }
            }

            return findComponent;
        }

        /// <summary>
        /// 与えられた名称から指定したコンポーネントを返す
        /// </summary>
        protected TComponent FindComponent<TComponent>(ComponentManager componentManager, String itemName)
            where TComponent : Component
        {
            // Contains is checked first so that an unknown name yields null without using the
            // indexer.
            if (!componentManager.ComponentDictionary.Contains(itemName))
            {
                return null;
            }
            // One name can map to several components; this keeps the first one of the requested
            // type, in the dictionary's order, or null if there is none.
            return componentManager.ComponentDictionary[itemName]
                .Where(component => component is TComponent)
                .Select(component => component as TComponent)
                .FirstOrDefault();
        }

        /// <summary>
        /// 名称に変更をかけたときに呼ばれる
        /// </summary>
        /// <param name="e">イベントパラメータ</param>
        protected void OnNameChanged(EventArgs e)
        {
            // Direct NameChanged subscribers are notified with the caller's EventArgs before the
            // routed event is bubbled.
            NameChanged?.Invoke(this, e);

            // The order matters: the bubbled event must read _lastName before it is overwritten.
            // Renaming "A" to "B" bubbles ("A", "B") and then stores "B" for the next rename.
            String newName = this.Name;
            this._router.BubbleEvent(new ComponentNameChangedEventArgs(_lastName, newName));
            _lastName = newName;
        }

        /// <summary>
        /// コンポーネントの外部パラメータが変更されたときに呼ばれる
        /// </summary>
        /// <param name="e">イベント情報</param>
        protected virtual void OnParameterValueChanged(ParameterEventArgs e)
        {
            // Only the "Name" key triggers anything here. An override that does not call the base
            // method stops NameChanged and the rename bubbling.
            if (e.Key == "Name")
            {
                this.OnNameChanged(EventArgs.Empty);
            }
        }

        /// <summary>
        /// 内部パラメータの初期化(アクションパラメータの生成)
        /// </summary>
        protected virtual void InitializeParameters()
        {
            // Registers the four base parameters. An override should call the base method and must
            // not register these names again, because the dictionary's AddValue rejects a name
            // that already exists.
            SetInstanceTextValue("Name", String.Empty);
            SetInstanceTextValue("Comment", String.Empty);
            SetInstanceIntValue("ColorIndex", 0, 0, 8);
            SetInstanceBoolValue("IsEnabled", true);
        }

        /// <summary>
        /// 親になれるかどうかのバリデーション
        /// </summary>
        /// <param name="parent">親コンポーネント</param>
        protected virtual void ValidateParent(Component parent)
        {
        }

        /// <summary>
        /// 子になれるかどうかのバリデーション
        /// </summary>
        /// <param name="child">子コンポーネント</param>
        protected virtual void ValidateChild(Component child)
        {
        }

        /// <summary>
        /// 親コンポーネントが変更されたときに呼ばれる
        /// </summary>
        /// <param name="e">イベント情報</param>
        protected virtual void OnParentChanged(EventArgs e)
        {
            // none
        }

        /// <summary>
        /// The same router instance returned by IEventRoutable.Router, exposed so subclasses can
        /// dispatch or bubble their own events.
        /// </summary>
        protected EventRouter Router
        {
            get { return _router; }
        }

        /// <summary>
        /// パラメータ値を取得する
        /// </summary>
        /// <typeparam name="TValue">取得する値の型</typeparam>
        /// <param name="name">値の名称</param>
        /// <returns>取得した値</returns>
        /// <exception cref="KeyNotFoundException">パラメータが見つからない場合</exception>
        protected TValue GetValue<TValue>(String name)
        {
            // Casts the stored object directly, so TValue must match its runtime type exactly; for
            // example, asking for Int64 from a boxed Int32 throws InvalidCastException.
            return (TValue)this.Parameters[name].Value;
        }

        /// <summary>
        /// パラメータ値(文字列)を取得する
        /// </summary>
        /// <param name="name">値の名称</param>
        /// <returns>取得した値</returns>
        /// <exception cref="KeyNotFoundException">パラメータが見つからない場合</exception>
        protected String GetTextValue(String name)
        {
            // The typed getters all cast the IParameterValue returned by GetValue(name) to a
            // concrete parameter class. A parameter registered under another type throws
            // InvalidCastException instead of converting.
            return ((TextParameterValue)this.Parameters.GetValue(name)).Value;
        }

        /// <summary>
        /// パラメータ値(ファイルパス)を取得する
        /// </summary>
        /// <param name="name">値の名称</param>
        /// <returns>取得した値</returns>
        /// <exception cref="KeyNotFoundException">パラメータが見つからない場合</exception>
        protected String GetFilePathValue(String name)
        {
            return ((FilePathParameterValue)this.Parameters.GetValue(name)).Value;
        }

        /// <summary>
        /// パラメータ値(符号付き整数)を取得する
        /// </summary>
        /// <param name="name">値の名称</param>
        /// <returns>取得した値</returns>
        /// <exception cref="KeyNotFoundException">パラメータが見つからない場合</exception>
        protected Int32 GetIntValue(String name)
        {
            // Used by ColorIndex.
            return ((IntParameterValue)this.Parameters.GetValue(name)).Value;
        }

        /// <summary>
        /// パラメータ値(符号無し整数)を取得する
        /// </summary>
        /// <param name="name">値の名称</param>
        /// <returns>取得した値</returns>
        /// <exception cref="KeyNotFoundException">パラメータが見つからない場合</exception>
        protected UInt32 GetUIntValue(String name)
        {
            return ((UIntParameterValue)this.Parameters.GetValue(name)).Value;
        }

        /// <summary>
        /// パラメータ値(64bit符号無し整数)を取得する
        /// </summary>
        /// <param name="name">値の名称</param>
        /// <returns>取得した値</returns>
        /// <exception cref="KeyNotFoundException">パラメータが見つからない場合</exception>
        protected UInt64 GetULongValue(String name)
        {
            return ((ULongParameterValue)this.Parameters.GetValue(name)).Value;
        }

        /// <summary>
        /// パラメータ値(単精度浮動小数点数)を取得する
        /// </summary>
        /// <param name="name">値の名称</param>
        /// <returns>取得した値</returns>
        /// <exception cref="KeyNotFoundException">パラメータが見つからない場合</exception>
        protected Single GetFloatValue(String name)
        {
            return ((FloatParameterValue)this.Parameters.GetValue(name)).Value;
        }

        /// <summary>
        /// パラメータ値(bool値)を取得する
        /// </summary>
        /// <param name="name">値の名称</param>
        /// <returns>取得した値</returns>
        /// <exception cref="KeyNotFoundException">パラメータが見つからない場合</exception>
        protected Boolean GetBoolValue(String name)
        {
            // Used by IsEnabled and therefore by IsHierarchyEnabled for every node it visits.
            return ((BoolParameterValue)this.Parameters.GetValue(name)).Value;
        }

        /// <summary>
        /// パラメータ値(wavエンコーディング)を取得する
        /// </summary>
        /// <param name="name">値の名称</param>
        /// <returns>取得した値</returns>
        /// <exception cref="KeyNotFoundException">パラメータが見つからない場合</exception>
        protected WaveEncoding GetWaveEncodingValue(String name)
        {
            return ((WaveEncodingParameterValue)this.Parameters.GetValue(name)).Value;
        }

        /// <summary>
        /// パラメータ値を設定する
        /// </summary>
        /// <typeparam name="TValue">設定値の型</typeparam>
        /// <param name="name">値の名称</param>
        /// <param name="value">設定する値</param>
        /// <exception cref="KeyNotFoundException">パラメータが見つからない場合</exception>
        /// <exception cref="InvalidCastException">設定具体的には<see cref="IParameterValue{T}"/>のTで使われる値と異なる値を設定している場合</exception>
        /// <exception cref="InvalidOperationException">書き込み不能パラメータに書き込みを行った場合</exception>
        protected void SetValue<TValue>(String name, TValue value)
        {
            // Writes into the parameter object already registered under name; it never creates
            // one, so the name must have been added by a SetInstance helper first.
            this.Parameters[name].Value = value;
        }

        /// <summary>
        /// パラメータ値(文字列)を設定する
        /// </summary>
        /// <param name="name">値の名称</param>
        /// <param name="value">設定する値</param>
        /// <exception cref="KeyNotFoundException">パラメータが見つからない場合</exception>
        /// <exception cref="InvalidCastException">設定具体的には<see cref="IParameterValue{T}"/>のTで使われる値と異なる値を設定している場合</exception>
        /// <exception cref="InvalidOperationException">書き込み不能パラメータに書き込みを行った場合</exception>
        protected void SetTextValue(String name, String value)
        {
            // The typed setters all share this body. Their parameter types only narrow what
            // callers can pass at compile time; the runtime type check belongs to the parameter
            // object.
            this.Parameters[name].Value = value;
        }

        /// <summary>
        /// パラメータ値(ファイルパス)を設定する
        /// </summary>
        /// <param name="name">値の名称</param>
        /// <param name="value">設定する値</param>
        /// <exception cref="KeyNotFoundException">パラメータが見つからない場合</exception>
        /// <exception cref="InvalidCastException">設定具体的には<see cref="IParameterValue{T}"/>のTで使われる値と異なる値を設定している場合</exception>
        /// <exception cref="InvalidOperationException">書き込み不能パラメータに書き込みを行った場合</exception>
        protected void SetFilePathValue(String name, String value)
        {
            this.Parameters[name].Value = value;
        }

        /// <summary>
        /// パラメータ値(32bit符号付き整数)を設定する
        /// </summary>
        /// <param name="name">値の名称</param>
        /// <param name="value">設定する値</param>
        /// <exception cref="KeyNotFoundException">パラメータが見つからない場合</exception>
        /// <exception cref="InvalidCastException">設定具体的には<see cref="IParameterValue{T}"/>のTで使われる値と異なる値を設定している場合</exception>
        /// <exception cref="InvalidOperationException">書き込み不能パラメータに書き込みを行った場合</exception>
        protected void SetIntValue(String name, Int32 value)
        {
            // ColorIndex writes arrive here; the range it was registered with belongs to the
            // IntParameterValue, not to this method.
            this.Parameters[name].Value = value;
        }

        /// <summary>
        /// パラメータ値(64bit符号無し整数)を設定する
        /// </summary>
        /// <param name="name">値の名称</param>
        /// <param name="value">設定する値</param>
        /// <exception cref="KeyNotFoundException">パラメータが見つからない場合</exception>
        /// <exception cref="InvalidCastException">設定具体的には<see cref="IParameterValue{T}"/>のTで使われる値と異なる値を設定している場合</exception>
        /// <exception cref="InvalidOperationException">書き込み不能パラメータに書き込みを行った場合</exception>
        protected void SetULongValue(String name, UInt64 value)
        {
            this.Parameters[name].Value = value;
        }

        /// <summary>
        /// パラメータ値(bool値)を設定する
        /// </summary>
        /// <param name="name">値の名称</param>
        /// <param name="value">設定する値</param>
        /// <exception cref="KeyNotFoundException">パラメータが見つからない場合</exception>
        /// <exception cref="InvalidCastException">設定具体的には<see cref="IParameterValue{T}"/>のTで使われる値と異なる値を設定している場合</exception>
        /// <exception cref="InvalidOperationException">書き込み不能パラメータに書き込みを行った場合</exception>
        protected void SetBoolValue(String name, Boolean value)
        {
            this.Parameters[name].Value = value;
        }

        /// <summary>
        /// パラメータ値(wavエンコーディング)を設定する
        /// </summary>
        /// <param name="name">値の名称</param>
        /// <param name="value">設定する値</param>
        /// <exception cref="KeyNotFoundException">パラメータが見つからない場合</exception>
        protected void SetWaveEncodingValue(String name, WaveEncoding value)
        {
            this.Parameters[name].Value = value;
        }

        /// <summary>
        /// パラメータ値(文字列)を追加する
        /// </summary>
        /// <param name="name">値の名称</param>
        /// <param name="value">設定する値</param>
        /// <exception cref="ArgumentException">既に存在する名称の場合</exception>
        protected void SetInstanceTextValue(String name, String value)
        {
            // Despite the Set prefix, the SetInstance helpers add a new entry, each wrapping the
            // value in a new parameter object of the matching type. Change an existing entry with
            // the Set*Value helpers instead.
            _parameterDictionary.AddValue(name, new TextParameterValue(value));
        }

        /// <summary>
        /// パラメータ値(ファイルパス)を追加する
        /// </summary>
        /// <param name="name">値の名称</param>
        /// <param name="value">設定する値</param>
        /// <exception cref="ArgumentException">既に存在する名称の場合</exception>
        protected void SetInstanceFilePathValue(String name, String value)
        {
            _parameterDictionary.AddValue(name, new FilePathParameterValue(value));
        }

        /// <summary>
        /// パラメータ値(32bit符号付き整数)を追加する
        /// </summary>
        /// <param name="name">値の名称</param>
        /// <param name="value">設定する値</param>
        /// <exception cref="ArgumentException">既に存在する名称の場合</exception>
        protected void SetInstanceIntValue(String name, Int32 value)
        {
            _parameterDictionary.AddValue(name, new IntParameterValue(value));
        }

        /// <summary>
        /// パラメータ値(32bit符号付き整数)を追加する
        /// </summary>
        /// <param name="name">値の名称</param>
        /// <param name="value">設定する値</param>
        /// <param name="minValue">最小値</param>
        /// <param name="maxValue">最大値</param>
        /// <exception cref="ArgumentException">既に存在する名称の場合</exception>
        protected void SetInstanceIntValue(String name, Int32 value, Int32 minValue, Int32 maxValue)
        {
            // The bounded overloads pass minimum and maximum to the parameter object; ColorIndex
            // is registered this way with (0, 0, 8).
            _parameterDictionary.AddValue(name, new IntParameterValue(value, minValue, maxValue));
        }

        /// <summary>
        /// パラメータ値(32bit符号無し整数)を追加する
        /// </summary>
        /// <param name="name">値の名称</param>
        /// <param name="value">設定する値</param>
        /// <exception cref="ArgumentException">既に存在する名称の場合</exception>
        protected void SetInstanceUIntValue(String name, UInt32 value)
        {
            _parameterDictionary.AddValue(name, new UIntParameterValue(value));
        }

        /// <summary>
        /// パラメータ値(64bit符号無し整数)を追加する
        /// </summary>
        /// <param name="name">値の名称</param>
        /// <param name="value">設定する値</param>
        /// <exception cref="ArgumentException">既に存在する名称の場合</exception>
        protected void SetInstanceULongValue(String name, UInt64 value)
        {
            _parameterDictionary.AddValue(name, new ULongParameterValue(value));
        }

        /// <summary>
        /// パラメータ値(64bit符号無し整数)を追加する
        /// </summary>
        /// <param name="name">値の名称</param>
        /// <param name="value">設定する値</param>
        /// <param name="minValue">最小値</param>
        /// <param name="maxValue">最大値</param>
        /// <exception cref="ArgumentException">既に存在する名称の場合</exception>
        protected void SetInstanceULongValue(String name, UInt64 value, UInt64 minValue, UInt64 maxValue)
        {
            _parameterDictionary.AddValue(name, new ULongParameterValue(value, minValue, maxValue));
        }

        /// <summary>
        /// パラメータ値(単精度浮動小数点数)を追加する
        /// </summary>
        /// <param name="name">値の名称</param>
        /// <param name="value">設定する値</param>
        /// <exception cref="ArgumentException">既に存在する名称の場合</exception>
        protected void SetInstanceFloatValue(String name, Single value)
        {
            _parameterDictionary.AddValue(name, new FloatParameterValue(value));
        }

        /// <summary>
        /// パラメータ値(単精度浮動小数点数)を追加する
        /// </summary>
        /// <param name="name">値の名称</param>
        /// <param name="value">設定する値</param>
        /// <param name="minValue">最小値</param>
        /// <param name="maxValue">最大値</param>
        /// <exception cref="ArgumentException">既に存在する名称の場合</exception>
        protected void SetInstanceFloatValue(String name, Single value, Single minValue, Single maxValue)
        {
            _parameterDictionary.AddValue(name, new FloatParameterValue(value, minValue, maxValue));
        }

        /// <summary>
        /// パラメータ値(倍精度浮動小数点数)を追加する
        /// </summary>
        /// <param name="name">値の名称</param>
        /// <param name="value">設定する値</param>
        /// <exception cref="ArgumentException">既に存在する名称の場合</exception>
        protected void SetInstanceDoubleValue(String name, Double value)
        {
            _parameterDictionary.AddValue(name, new DoubleParameterValue(value));
        }

        /// <summary>
        /// パラメータ値(倍精度浮動小数点数)を追加する
        /// </summary>
        /// <param name="name">値の名称</param>
        /// <param name="value">設定する値</param>
        /// <param name="minValue">最小値</param>
        /// <param name="maxValue">最大値</param>
        /// <exception cref="ArgumentException">既に存在する名称の場合</exception>
        protected void SetInstanceDoubleValue(String name, Double value, Double minValue, Double maxValue)
        {
            _parameterDictionary.AddValue(name, new DoubleParameterValue(value, minValue, maxValue));
        }

        /// <summary>
        /// パラメータ値(bool値)を追加する
        /// </summary>
        /// <param name="name">値の名称</param>
        /// <param name="value">設定する値</param>
        /// <exception cref="ArgumentException">既に存在する名称の場合</exception>
        protected void SetInstanceBoolValue(String name, Boolean value)
        {
            _parameterDictionary.AddValue(name, new BoolParameterValue(value));
        }

        /// <summary>
        /// パラメータ値(wavエンコーディング)を追加する
        /// </summary>
        /// <param name="name">値の名称</param>
        /// <param name="value">設定する値</param>
        /// <exception cref="ArgumentException">既に存在する名称の場合</exception>
        protected void SetInstanceWaveEncodingValue(String name, WaveEncoding value)
        {
            _parameterDictionary.AddValue(name, new WaveEncodingParameterValue(value));
        }

        /// <summary>
        /// パラメータ値を追加する
        /// </summary>
        /// <param name="name">値の名称</param>
        /// <param name="value">設定する値</param>
        /// <exception cref="ArgumentException">既に存在する名称の場合</exception>
        protected void SetInstanceParameterValue(String name, IParameterValue value)
        {
            // Unlike the typed helpers, which always build their own parameter object, this one
            // takes the object from the caller, so it checks both arguments for null before
            // adding.
            if (name == null)
            {
                throw new ArgumentNullException("name");
            }
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }

            _parameterDictionary.AddValue(name, value);
        }

        private void ParameterValueChanged(object sender, ParameterEventArgs e)
        {
            // Forwards to the virtual method, so subclasses react to parameter changes by
            // overriding OnParameterValueChanged rather than subscribing again.
            OnParameterValueChanged(e);
        }

        private void _childrenOnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            ComponentChildrenChangedEventArgs eventArgs;

            // Maps list changes onto child links and a routed event; only Remove and Add touch the
            // Parent links.
            switch (e.Action)
            {
                // Remove clears the Parent of OldItems[0], and the routed event lists every item
                // in OldItems.
                case NotifyCollectionChangedAction.Remove:
                    ((Component)e.OldItems[0]).Parent = null;
                    eventArgs = new ComponentChildrenChangedEventArgs(ComponentChildrenChangedAction.Remove,
                        e.OldItems.Cast<Component>());
                    break;
                // Add sets the Parent of NewItems[0] to this component, so IsHierarchyEnabled and
                // Parent-based routing see the new owner; the event lists every item in NewItems.
                case NotifyCollectionChangedAction.Add:
                    ((Component)e.NewItems[0]).Parent = this;
                    eventArgs = new ComponentChildrenChangedEventArgs(ComponentChildrenChangedAction.Add,
                        e.NewItems.Cast<Component>());
                    break;
                // Any other action (Replace, Move, Reset) is reported as Reset without an item
                // list, and Parent links are left as they are.
                default:
                    eventArgs = new ComponentChildrenChangedEventArgs(ComponentChildrenChangedAction.Reset);
                    break;
            }

            // Bubbles from this component toward its routing parents, so ancestors learn of the
            // change.
            this._router.BubbleEvent(eventArgs);
        }



    }
}
