/*
 * Defers the writing of a field object's byte length, EndAddr minus StartAddr as a 32-bit int,
 * into a write-context slot. It requires the field object to already be in the stream's object
 * cache. The constructor accepts null arguments without checking.
 */
using System;
using System.Linq;
using System.Text;

using BraraTia.ToolDevelopmentKit.ObjectBinarization;

namespace BraraTia.ToolDevelopmentKit.Binary
{
    public class AnimationMemberBinarySizeResolver : IResolvable
    {
        #region Propertyies

        public ReferencedStream.WriteContext Context
        {
            set;
            get;
        }

        public FieldObjectAccessor FieldObject
        {
            set;
            get;
        }

        #endregion

        #region Public Methods

        public AnimationMemberBinarySizeResolver(ReferencedStream.WriteContext context, FieldObjectAccessor fieldObject)
        {
            Context = context;
            FieldObject = fieldObject;
        }

        #endregion

        #region Functions of IResolvable implementation

        public void Resolve(ReferencedStream stream)
        {
            Ensure.Operation.True(stream.ObjectCache.Contains(FieldObject));
            var accessor = stream.ObjectCache[FieldObject];

            // For example, a field spanning 0x100 to 0x140 writes 64.
            Context.Write(EndianBitConverter.GetBytes((int)(accessor.EndAddr - accessor.StartAddr)));
        }

        #endregion
    }
}
