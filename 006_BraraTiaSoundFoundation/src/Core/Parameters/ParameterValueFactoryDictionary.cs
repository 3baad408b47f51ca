using System.Collections.Generic;

namespace BraraTia.SoundFoundation.Core.Parameters
{
    /// <summary>
    /// IParameterValueFactoryインスタンスをKeyで管理する辞書クラスです。
    /// </summary>
    public class ParameterValueFactoryDictionary
        : Dictionary<string, IParameterValueFactory>
    {
    }
}
