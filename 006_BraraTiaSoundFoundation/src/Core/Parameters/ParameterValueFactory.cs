using System;
using BraraTia.ToolDevelopmentKit;

namespace BraraTia.SoundFoundation.Core.Parameters
{
    /// <summary>
    /// T型を返す Create メソッド持つ ParameterValueVariableFactory クラス。
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class ParameterValueFactory<T>
        : IParameterValueFactory
        where T : IParameterValue, new()
    {
        /// <summary>
        /// 作成するパラメータ値のデータ型です。
        /// </summary>
        public Type Type
        {
            get { return typeof(T); }
        }

        /// <summary>
        /// 指定されたパラメータ値のインスタンスを作成します。
        /// </summary>
        /// <returns></returns>
        public IParameterValue Create()
        {
            // For a reference type default(T) is null, so a new instance is built; for a value
            // type the zeroed default is returned boxed.
            T parameterValue = default(T);
            if (parameterValue == null)
                parameterValue = new T();

            return parameterValue;
        }
    }
}
