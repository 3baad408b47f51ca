using System.Collections.Generic;

namespace BraraTia.SoundFoundation.Projects
{
    /// <summary>
    /// オブジェクトのコンテナを提供する手段を表します。
    /// </summary>
    public class ComponentBindingCollection : List<IComponentBinding>, IComponentBindingCollection
    {
    }
}
