using System.Collections.Generic;

namespace BraraTia.ToolDevelopmentKit.Animation.AnimationObject
{
    /// <summary>
    /// Animated members of a target (built by AnimationGroupFactory) with the blend operation of
    /// each member: member i uses BlendOperationSet.Operations[BlendOperationIndexTable[i]].
    /// </summary>
    public class AnimationGroup : IAnimationGroup
    {
        private readonly List<string> invalidBindLogs = new List<string>();

        public string Name { get; set; }

        public AnimationMemberAccessInfo[] MemberAccessInfoSet { get; set; }

        public int[] BlendOperationIndexTable { get; set; }

        public bool[] BinarizeFlagSet { get; set; }

        public IBlendOperationSet BlendOperationSet { get; set; }

        public List<string> InvalidBindLogs
        {
            get { return this.invalidBindLogs; }
        }

        public object GetAnimationMember(IAnimationTarget target, int index)
        {
            Ensure.Argument.NotNull(target);
            return target.GetValue(this, index);
        }

        /// <summary>
        /// Index of the operation named typeName, or -1 when the set has none.
        /// </summary>
        public int GetOperationIndex(string typeName)
        {
            for (int i = 0; i < BlendOperationSet.Operations.Count; ++i)
            {
                if (BlendOperationSet.Operations[i].Name == typeName)
                {
                    return i;
                }
            }
            return -1;
        }

        public IBlendOperation GetBlendOperation(int memberIndex)
        {
            return BlendOperationSet.Operations[BlendOperationIndexTable[memberIndex]];
        }

        public object Clone()
        {
            var clone = new AnimationGroup();
            clone.Set(this);
            return clone;
        }

        /// <summary>
        /// Copies the tables; the access infos and the operation set are shared, not cloned.
        /// </summary>
        public void Set(object source)
        {
            var group = source as IAnimationGroup;
            Ensure.Argument.NotNull(group);

            Name = group.Name;
            MemberAccessInfoSet = ArrayUtility.CreateAndCopyIfExist(group.MemberAccessInfoSet);
            BlendOperationIndexTable = ArrayUtility.CreateAndCopyIfExist(group.BlendOperationIndexTable);
            BinarizeFlagSet = ArrayUtility.CreateAndCopyIfExist(group.BinarizeFlagSet);
            BlendOperationSet = group.BlendOperationSet;
            this.invalidBindLogs.Clear();
            this.invalidBindLogs.AddRange(group.InvalidBindLogs);
        }
    }
}
