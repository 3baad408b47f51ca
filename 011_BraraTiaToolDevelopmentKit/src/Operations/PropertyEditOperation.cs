using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;

namespace BraraTia.ToolDevelopmentKit.Operations
{
    /// <summary>
    /// プロパティの編集情報と、状態を保持するクラスです。
    /// </summary>
    public sealed class PropertyEditOperation<TTarget, TObject> : IPropertyEditOperation
    {
        /// <summary>
        /// <see cref="PropertyEditOperation"/> の新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="target">操作対象のオブジェクトです。</param>
        /// <param name="propertyName">データ操作対象のプロパティの名前です。</param>
        /// <param name="data">変更先のデータ <see cref="object"/> です。</param>
        public PropertyEditOperation(TTarget target, string propertyName, TObject data)
            :
            this(new[] { target }, propertyName, data)
        {
        }

        /// <summary>
        /// <see cref="PropertyEditOperation"/> の新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="target">操作対象のオブジェクトです。</param>
        /// <param name="propertyExpression">操作対象のプロパティを表す式です。</param>
        /// <param name="data">変更先のデータ <see cref="object"/> です。</param>
        public PropertyEditOperation(TTarget target, Expression<Func<TTarget, TObject>> propertyExpression, TObject data)
            :
            this(new[] { target }, propertyExpression, data)
        {
        }

        /// <summary>
        /// <see cref="PropertyEditOperation"/> の新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="target">操作対象のオブジェクトです。</param>
        /// <param name="propertyInfo">操作対象のプロパティの情報です。</param>
        /// <param name="data">変更先のデータ <see cref="object"/> です。</param>
        public PropertyEditOperation(TTarget target, PropertyInfo propertyInfo, TObject data)
            :
            this(new[] { target }, propertyInfo, data)
        {
        }

        /// <summary>
        /// <see cref="PropertyEditOperation"/> の新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="targets">操作対象のオブジェクトの列挙です。</param>
        /// <param name="propertyName">データ操作対象のプロパティの名前です。</param>
        /// <param name="data">変更先のデータ <see cref="object"/> です。</param>
        public PropertyEditOperation(IEnumerable<TTarget> targets, string propertyName, TObject data)
            :
            this(targets, targets.First().GetType().GetProperty(propertyName), data)
        {
        }

        /// <summary>
        /// <see cref="PropertyEditOperation"/> の新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="targets">操作対象のオブジェクトの列挙です。</param>
        /// <param name="propertyExpression">操作対象のプロパティを表す式です。</param>
        /// <param name="data">変更先のデータ <see cref="object"/> です。</param>
        public PropertyEditOperation(IEnumerable<TTarget> targets, Expression<Func<TTarget, TObject>> propertyExpression, TObject data)
        {
            Ensure.Argument.NotNull(targets);
            Ensure.Argument.NotNull(propertyExpression);

            var property = propertyExpression.Body as MemberExpression;

            // バインディング可能なプロパティを指しているか
            Ensure.Operation.ObjectNotNull(property);

            // The property is looked up by name on the runtime type of the first target, so
            // targets must share that type and the sequence must not be empty.
            this.propertyInfo = targets.First().GetType().GetProperty(property.Member.Name);
            this.targets = targets;

            // Holds one slot per target, all set to the same new value at first; Execute swaps
            // each slot with that target's current value.
            this.data = new TObject[this.targets.Count()];
            for (int i = 0; i < this.data.Length; i++)
            {
                this.data[i] = data;
            }
        }

        /// <summary>
        /// <see cref="PropertyEditOperation"/> の新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="targets">操作対象のオブジェクトの列挙です。</param>
        /// <param name="propertyInfo">操作対象のプロパティの情報です。</param>
        /// <param name="data">変更先のデータ <see cref="object"/> です。</param>
        public PropertyEditOperation(IEnumerable<TTarget> targets, PropertyInfo propertyInfo, TObject data)
        {
            Ensure.Argument.NotNull(targets);
            Ensure.Argument.NotNull(propertyInfo);

            this.targets = targets;
            this.propertyInfo = propertyInfo;

            this.data = new TObject[this.targets.Count()];
            for (int i = 0; i < this.data.Length; i++)
            {
                this.data[i] = data;
            }
        }

        /// <summary>
        /// <see cref="PropertyEditOperation"/> の新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="targets">操作対象のオブジェクトの列挙です。</param>
        /// <param name="propertyInfo">操作対象のプロパティの情報です。</param>
        /// <param name="data">変更先のデータ <see cref="object"/> です。</param>
        private PropertyEditOperation(IEnumerable<TTarget> targets, PropertyInfo propertyInfo, TObject[] data)
        {
            Ensure.Argument.NotNull(targets);
            Ensure.Argument.NotNull(propertyInfo);
            Ensure.Argument.NotNull(data);

            this.targets = targets;
            this.propertyInfo = propertyInfo;
            this.data = data;
        }

        /// <summary>
        /// データ操作（Undo または Redo 操作）を表す IOperation オブジェクトを取得します。
        /// </summary>
        /// <returns> データ操作（Undo または Redo 操作）を表す IOperation オブジェクトです。</returns>
        public IOperation Execute()
        {
            try
            {
                int i = 0;

                // The targets sequence is enumerated again on every call, so its count and order
                // must stay the same as when the data array was sized.
                foreach (var target in this.targets)
                {
                    var currentData = (TObject)this.propertyInfo.GetValue(target, null);
                    // Swapping the values makes the same instance both redo and undo: running
                    // Execute twice restores the original values.
                    this.propertyInfo.SetValue(target, this.data[i], null);
                    this.data[i] = currentData;
                    ++i;
                }
            }
            catch (Exception e)
            {
                string errStr = string.Format("Error in PropertyEditOperation :Type=[{0}] Prop=[{1}] : {2}",
                             typeof(TTarget).Name, this.propertyInfo.Name, e.Message);

                // Any failure while getting or setting is rethrown through Ensure with the type
                // and property names. Targets earlier in the loop keep their swapped values.
                Ensure.Operation.True(false, errStr);
            }

            return this;
        }

        /// <summary>
        /// 編集情報を統合できるかどうかを調べます。
        /// </summary>
        /// <returns> 指定した <paramref name="other"/> をこのオペレーションに統合できるかどうかを表す値です。 </returns>
        public bool CanIntegrate(IOperation other)
        {
            Ensure.Argument.NotNull(other);

            var integratable = other as PropertyEditOperation<TTarget, TObject>;


            if (integratable == null)
                return false;

            if (integratable.propertyInfo == null)
                return false;

            // Only the property name is compared, not the declaring type.
            if (this.propertyInfo.Name != integratable.propertyInfo.Name)
                return false;

            var targetsArray = this.targets.ToArray();
            var targetsArrayOfOther = integratable.targets.ToArray();

            // 組み合わせの合計が異なれば、下記ループで対応しきれない
            if (targetsArray.Length != targetsArrayOfOther.Length)
                return false;

            for (int i = 0; i < targetsArray.Length; i++)
            {
                // 対象が異なれば、統合しない
                if (!object.ReferenceEquals(targetsArray[i], targetsArrayOfOther[i]))
                    return false;
            }

            return true;
        }

        /// <summary>
        /// 現在の編集情報に、指定した編集情報をパックします。
        /// </summary>
        /// <returns> 指定した <see cref="IOperation"/> とパックした <see cref="IPropertyEditOperation"/> です。</returns>
        public IOperation Integrate(IOperation other)
        {
            Ensure.Operation.True(CanIntegrate(other));
            // The new operation keeps this one's data, which hold the values from before the first
            // edit, so one undo goes back to the start of the merged edits. Other's values are not
            // copied.
            return new PropertyEditOperation<TTarget, TObject>(this.targets, this.propertyInfo, this.data);
        }

        #region fields

        private readonly IEnumerable<TTarget> targets;
        private readonly PropertyInfo propertyInfo;
        private readonly TObject[] data;

        #endregion
    }
}
