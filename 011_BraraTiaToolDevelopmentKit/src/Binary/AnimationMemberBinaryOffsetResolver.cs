/*
 * Defers the writing of a signed 32-bit offset into a slot held by a write context until the
 * referenced field object has been placed in the stream. Resolve reads the field's start address
 * from the stream's object cache and subtracts the base object's target address. For the X, Y or Z
 * variants it first adds that component's offset within a Vector3, so the result can point inside
 * the vector. Resolve fails if the field object is not yet in the cache, so it has to run after
 * that object is written.
 */
using System;
using System.Linq;
using System.Text;

using BraraTia.ToolDevelopmentKit.Animation;
using BraraTia.ToolDevelopmentKit.ObjectBinarization;

namespace BraraTia.ToolDevelopmentKit.Binary
{
    public class AnimationMemberBinaryOffsetResolver : IResolvable
    {
        /// <summary>
        /// None means the whole field. X, Y and Z pick component index 0, 1 or 2 of a Vector3.
        /// </summary>
        public enum TargetMember
        {
            None,
            X,
            Y,
            Z
        }

        #region Propertyies

        public ReferencedStream.WriteContext Context
        {
            set;
            get;
        }

        public object BaseObject
        {
            set;
            get;
        }

        public FieldObjectAccessor FieldObject
        {
            set;
            get;
        }

        public TargetMember PrimitiveMember
        {
            set;
            get;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Leaves the member as None, so the offset points at the start of the field.
        /// </summary>
        public AnimationMemberBinaryOffsetResolver(ReferencedStream.WriteContext context, object baseObject, FieldObjectAccessor fieldObject)
            : this(context, baseObject, fieldObject, TargetMember.None)
        {}

        public AnimationMemberBinaryOffsetResolver(ReferencedStream.WriteContext context, object baseObject, FieldObjectAccessor fieldObject, TargetMember member)
        {
            // BaseObject is not checked here. It must have a target address in the stream by the
            // time Resolve runs.
            Ensure.Argument.NotNull(context);
            Ensure.Argument.NotNull(fieldObject);

            Context = context;
            BaseObject = baseObject;
            FieldObject = fieldObject;
            PrimitiveMember = member;
        }

        #endregion

        #region Functions of IResolvable implementation

        public void Resolve(ReferencedStream stream)
        {
            Ensure.Operation.True(stream.ObjectCache.Contains(FieldObject));
            var accessor = stream.ObjectCache[FieldObject];

            var baseAddress = stream.GetTargetAddress(BaseObject);
            int offset;
            switch (PrimitiveMember)
            {
                case TargetMember.None:
                    offset = 0;
                    break;
                case TargetMember.X:
                    offset = PrimitiveVector<Vector3>.GetOffset(0);
                    break;
                case TargetMember.Y:
                    offset = PrimitiveVector<Vector3>.GetOffset(1);
                    break;
                case TargetMember.Z:
                    offset = PrimitiveVector<Vector3>.GetOffset(2);
                    break;
                default:
                    // This is reached only for an enum value outside the four declared members,
                    // and it fails the operation check.
                    Ensure.Operation.True(false); // never come here
                    offset = 0;
                    break;
            }

            // Worked example: a field starting at 0x200 with a base at 0x180 writes 128 for None.
            // For Y, the written value is 128 plus GetOffset(1).
            if (PrimitiveMember == TargetMember.None)
            {
                Context.Write(EndianBitConverter.GetBytes((int)(accessor.StartAddr - baseAddress)));
            }
            else
            {
                var memberOffset = new Address(offset);
                Context.Write(EndianBitConverter.GetBytes((int)(accessor.StartAddr + memberOffset - baseAddress)));
            }
        }

        #endregion
    }
}
