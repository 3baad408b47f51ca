/*
 * Boolean key for a stepped curve, holding a frame and a value. Each setter raises a change
 * notification under its property name, and BoolKeyCollection watches for "Frame" to mark its keys
 * unsorted. Copying goes through Set, and equality and hashing use both frame and value.
 */
namespace BraraTia.ToolDevelopmentKit.Animation.Curve
{
    public class BoolKey : ComponentModel.ObservableObject, IBoolKey
    {
        float _frame;
        bool _value;

        public BoolKey() { }

        public BoolKey(float frame, bool value)
        {
            this.Set(frame, value);
        }

        public BoolKey(IBoolKey source)
        {
            this.Set(source);
        }

        public float Frame
        {
            get
            {
                return this._frame;
            }
            set
            {
                this._frame = value;
                this.OnPropertyChanged("Frame");
            }
        }

        public bool Value
        {
            get
            {
                return this._value;
            }
            set
            {
                this._value = value;
                this.OnPropertyChanged("Value");
            }
        }

        public object Clone()
        {
            return new BoolKey(this);
        }

        public void Set(object source)
        {
            // A source that is not an IBoolKey arrives as null and fails the argument check in
            // Set(IBoolKey).
            this.Set(source as IBoolKey);
        }

        public void Set(IBoolKey source)
        {
            Ensure.Argument.NotNull(source);
            this.Set(source.Frame, source.Value);
        }

        public void Set(float frame, bool value)
        {
            // Assigning through the properties raises "Frame" and then "Value", so copying into a
            // key also tells a watching collection that its order may have changed.
            this.Frame = frame;
            this.Value = value;
        }

        public override bool Equals(object other)
        {
            if (other == null) return false;
            if (other == (object)this) return true;
            // The exact runtime types must match, so a key of a different IBoolKey implementation
            // is never equal, even with the same frame and value.
            if (other.GetType() != this.GetType()) return false;

            return this.Equals(other as BoolKey);
        }

        public override int GetHashCode()
        {
            // Hashing the same two fields that Equals compares keeps equal keys at equal hashes.
            return this.Frame.GetHashCode() ^ this.Value.GetHashCode();
        }

        public override string ToString()
        {
            return string.Format("[{0} {1}]", this.Frame, this.Value);
        }

        protected bool Equals(BoolKey other)
        {
            Ensure.Argument.NotNull(other);

            return this.Frame == other.Frame &&
                   this.Value  == other.Value;
        }

    } // end of class: BoolKey
} // end of namespace: BraraTia.ToolDevelopmentKit.Animation.Curve
