/*
 * Stepped boolean animation curve: Evaluate returns the value of the last key at or before the
 * frame, with no blending between keys. It returns DefaultValue when there are no keys. Frames
 * before the first key use PreRepeatMethod and all other frames use PostRepeatMethod; the chosen
 * method maps the frame through EvalInfo before the key search in evalNormal. That search starts
 * from _prevIndex, an index kept across calls, so evaluating changes state on the curve. Most
 * reads require the key collection to report its keys as sorted by frame.
 */
namespace BraraTia.ToolDevelopmentKit.Animation.Curve
{
    using BraraTia.ToolDevelopmentKit.Collections;

    public class BoolCurve : AnimationCurve, IBoolCurve
    {
        bool _default;
        /// <summary>
        /// The key collection is created once and kept for the curve's lifetime; Set refills it
        /// rather than replacing it.
        /// </summary>
        readonly IBoolKeyCollection _keys = new Animation.Curve.BoolKeyCollection();

        /// <summary>
        /// Holds the index of the key found by the last evalNormal search and is used as the next
        /// search's starting point. It is reset to 0 when keys have been removed below it.
        /// </summary>
        int _prevIndex = 0;

        public BoolCurve() { }

        public BoolCurve(IBoolCurve source)
        {
            this.Set(source);
        }

        public override float StartFrame
        {
            get
            {
                // The range comes from the first and last keys, so it needs at least one key and
                // sorted keys.
                Ensure.Operation.True(this.Keys.IsKeysSorted());
                return this.Keys.GetFirstKey().Frame;
            }
            set
            {
                // The check is passed false, so any assignment is rejected; the range changes only
                // by moving keys.
                Ensure.Operation.True(false, "BoolCurve.StartFrame");
            }
        }

        public override float EndFrame
        {
            get
            {
                Ensure.Operation.True(this.Keys.IsKeysSorted());
                return this.Keys.GetLastKey().Frame;
            }
            set
            {
                Ensure.Operation.True(false, "BoolCurve.EndFrame");
            }
        }

        public override bool IsConstant
        {
            get
            {
                // Only a single key counts as constant; an empty curve, which evaluates to
                // DefaultValue, does not.
                return this.Keys.Count == 1;
            }
        }

        public bool DefaultValue
        {
            get
            {
                return this._default;
            }
            set
            {
                this._default = value;
                this.OnPropertyChanged("DefaultValue");
            }
        }

        public IBoolKeyCollection Keys
        {
            get
            {
                return this._keys;
            }
        }

        public override object Clone()
        {
            // The cast selects the copy constructor that takes IBoolCurve, which copies through
            // Set.
            return new BoolCurve((IBoolCurve)this);
        }

        public override void Set(object source)
        {
            // Both untyped overloads funnel into Set(IBoolCurve) by an as-cast, so a source of
            // another curve type arrives as null and fails the argument check.
            this.Set(source as IBoolCurve);
        }

        public override void Set(IAnimationCurve curve)
        {
            this.Set(curve as IBoolCurve);
        }

        public void Set(IBoolCurve source)
        {
            Ensure.Argument.NotNull(source);

            this.PreRepeatMethod      = source.PreRepeatMethod;
            this.PostRepeatMethod     = source.PostRepeatMethod;
            this.DefaultValue         = source.DefaultValue;
            // Keys are copied into the existing collection through ListUtility.CloneCopy, so the
            // Keys instance stays the same.
            ListUtility.CloneCopy(source.Keys, this.Keys);
        }

        public bool Evaluate(float frame)
        {
            Ensure.Operation.True(this.isKeysSorted());

            if (this.isEmpty())
            {
                return this.DefaultValue;
            }

            EvalInfo sEval = new EvalInfo(this, frame);
            // A frame before StartFrame uses PreRepeatMethod; every other frame, including frames
            // inside the key range, uses PostRepeatMethod.
            AnimationCurveRepeatMethod repeat = this.evalRepeatMethod(frame);

            return this.evalRepeat(sEval, repeat);
        }

        public override void VisitKeys(AnimationVisitKeyDelegate visitor)
        {
            foreach (var key in Keys)
            {
                visitor(key);
            }
        }

        public override string ToString()
        {
            System.Text.StringBuilder builder = new System.Text.StringBuilder();
            builder.Append("BoolCurve(");
            builder.AppendFormat("PreRepeatMethod[{0}]", PreRepeatMethod);
            builder.AppendFormat(" PostRepeatMethod[{0}]", PostRepeatMethod);
            builder.AppendFormat(" DefaultValue[{0}]", DefaultValue);

            foreach (var key in Keys)
            {
                builder.Append(" ");
                builder.Append(key.ToString());
            }

            builder.Append(")");

            return builder.ToString();
        }

        public override bool Equals(object other)
        {
            if (other == null)            return false;
            if (other == this)            return true;
            if (other.GetType() != this.GetType()) return false;

            return this.Equals(other as BoolCurve);
        }

        public override int GetHashCode()
        {
            // The hash XORs the base hash, DefaultValue and every key's hash, and like evaluation
            // it requires sorted keys.
            Ensure.Operation.True(this.isKeysSorted());

            int hash = base.GetHashCode();

            hash ^= this.DefaultValue.GetHashCode();

            foreach (var v in this.Keys)
            {
                hash ^= v.GetHashCode();
            }

            return hash;
        }

        protected bool Equals(BoolCurve other)
        {
            Ensure.Argument.NotNull(other);

            if (this.PreRepeatMethod != other.PreRepeatMethod) return false;
            if (this.PostRepeatMethod != other.PostRepeatMethod) return false;
            if (this.DefaultValue != other.DefaultValue) return false;
            if (this.Keys.Count != other.Keys.Count) return false;

            for (int i = 0; i < this.Keys.Count; i++)
            {
                // Keys are compared by position, so both curves must hold equal keys in the same
                // order.
                if (!this.Keys[i].Equals(other.Keys[i])) return false;
            }

            return true;
        }

        bool evalRepeat(EvalInfo sEval, AnimationCurveRepeatMethod repeat)
        {
            switch (repeat)
            {
            case AnimationCurveRepeatMethod.None:       return this.evalNone(sEval);
            case AnimationCurveRepeatMethod.Repeat:     return this.evalRepeat(sEval);
            case AnimationCurveRepeatMethod.Mirror:     return this.evalMirror(sEval);
            case AnimationCurveRepeatMethod.RelativeRepeat: return this.evalRelativeRepeat(sEval);
            default:
                // An unknown repeat method fails this check; DefaultValue is returned only if the
                // check returns.
                Ensure.Operation.True(false);
                return this.DefaultValue;
            }
        }

        bool isKeysSorted()
        {
            return this.Keys.IsKeysSorted();
        }

        bool isEmpty()
        {
            return this.Keys.Count == 0;
        }

        AnimationCurveRepeatMethod evalRepeatMethod(float frame)
        {
            return frame < this.StartFrame ? this.PreRepeatMethod : this.PostRepeatMethod;
        }

        bool evalNone(EvalInfo sEval)
        {
            float frame = sEval.Frame;

            // A frame exactly at the end is evaluated at StartFrame plus Duration. Frames outside
            // the range take the first or last key's value, and only frames strictly inside reach
            // evalNormal directly.
            if (sEval.EndFrame == frame)
            {
                return this.evalEndFrame();
            }
            else if (frame < sEval.StartFrame)
            {
                return this.getStartValue();
            }
            else if (sEval.EndFrame < frame)
            {
                return this.getEndValue();
            }

            return this.evalNormal(frame);
        }

        bool evalRepeat(EvalInfo sEval)
        {
            // Repeat evaluates at the frame that EvalInfo maps back into the key range.
            return this.evalNormal(sEval.RegularFrame);
        }

        bool evalMirror(EvalInfo sEval)
        {
            // With an even span number, Mirror behaves like Repeat. Odd spans use the mirrored
            // frame, with the same end-frame special case as evalNone.
            if (sEval.IsSpanNumberEven())
            {
                return this.evalRepeat(sEval);
            }

            float frame = sEval.RegularMirrorFrame;
            if (sEval.EndFrame == frame)
            {
                return this.evalEndFrame();
            }

            return this.evalNormal(frame);
        }

        bool evalRelativeRepeat(EvalInfo sEval)
        {
            // RelativeRepeat evaluates exactly like Repeat for this curve.
            return this.evalRepeat(sEval);
        }

        bool evalNormal(float frame)
        {
            // frame : normalized frame
            // The idea here is that no interpolation is done, just simple switching: key.Value is used
            // until the requested frame is before the next key, after which next key.Value is returned
            // (i.e. it 'switches')

            Ensure.Argument.True(this.checkInRange(frame));

            IBoolKeyCollection keys = this.Keys;
            int keyCount = keys.Count;

            // Keys may have been removed since the last call, so a cached index past the end
            // restarts the search from the first key.
            if (this._prevIndex >= keyCount)
            {
                this._prevIndex = 0;
            }

            IBoolKey cur = keys[this._prevIndex];
            int index;

            // If the cached key is at or before the frame, the search goes forward from the next
            // key; otherwise it restarts from the first key. Example with keys at 0 (false), 10
            // (true) and 20 (false): frame 15 with _prevIndex 0 starts at key 0, passes key 10,
            // stops at key 20 because 15 < 20, stores _prevIndex 1 and returns true. A later frame
            // 5 finds key 10 after it, restarts, stops at key 10, stores 0 and returns false.
            if (cur.Frame <= frame)
            {
                index = this._prevIndex + 1;
            }
            else
            {
                cur = keys.GetFirstKey();
                index = 1;
            }

            IBoolKey next = null;

            for (; index < keyCount; ++index)
            {
                next = keys[index];

                if (frame < next.Frame)
                {
                    // The stored index is the key just before the first key that lies after the
                    // frame. When the loop runs past the last key, _prevIndex is left unchanged
                    // and cur is the last key.
                    this._prevIndex = index - 1;
                    break;
                }

                cur = next;
            }

            // After the search, cur is the last key at or before the frame.
            Ensure.Operation.True(frame >= cur.Frame);
            if (next != null)
            {
                Ensure.Operation.True(frame <= next.Frame);
            }

            return cur.Value;
        }

        bool checkInRange(float frame)
        {
            // Accepts frames from StartFrame through StartFrame plus Duration, with both ends
            // included.
            if (this.StartFrame + this.Duration < frame)
            {
                return false;
            }
            else if (frame < this.StartFrame)
            {
                return false;
            }
            return true;
        }

        bool getStartValue()
        {
            return this.Keys.GetFirstKey().Value;
        }

        bool getEndValue()
        {
            return this.Keys.GetLastKey().Value;
        }

        bool evalEndFrame()
        {
            // Evaluates at StartFrame plus Duration rather than at the requested frame.
            return this.evalNormal(this.StartFrame + this.Duration);
        }

    } // end of class: BoolCurve
} // end of namespace: BraraTia.ToolDevelopmentKit.Animation.Curve
