/*
 * A frame changer that leaves frames as they are: Change returns its input, and Clone makes a
 * fresh instance. Equality depends only on the exact runtime type, so any two instances of this
 * type are equal, and the hash code is taken from that type to match.
 */
using System;
using BraraTia.ToolDevelopmentKit.ComponentModel;

namespace BraraTia.ToolDevelopmentKit.Animation
{
    public class NullFrameChanger : ObservableObject, IFrameChanger
    {
        public object Clone()
        {
            return new NullFrameChanger();
        }

        public float Change(float frame)
        {
            return frame;
        }

        public override bool Equals(object other)
        {
            if (Object.ReferenceEquals(other, this))
            {
                return true;
            }
            else if (other == null)
            {
                return false;
            }
            else if (other.GetType() == this.GetType())
            {
                // The type has no fields to compare, so being exactly the same type is enough for
                // equality; a subclass instance is not equal, because GetType must match exactly.
                return true;
            }
            return false;
        }

        public override int GetHashCode()
        {
            return GetType().GetHashCode();
        }
    }
}
