/*
 * Base for float animation segments, which store keys and evaluate a value at any frame. Evaluate
 * returns the first or last key value, times Scale plus Offset, when there is one key or the frame
 * lies outside the keys. Otherwise it searches for the two keys around the frame and passes them
 * to the subclass's EvaluateImplement. The search starts from a cached index kept between calls.
 * Subclasses supply the key collection and the interpolation.
 */
using System;
using System.Text;


namespace BraraTia.ToolDevelopmentKit.Animation.Curve
{
  public abstract class FloatSegment : IFloatSegment
  {
    /// <summary>
    /// Index of the left key of the span found by the last search, used to start the next one.
    /// </summary>
    private Int32 _cachedLeftIndex = 0;
    private Single _scale;
    private Single _offset;

    public FloatSegment()
    {
      this.Scale  = 1f;
      this.Offset = 0f;
    }

    #region IFloatSegment members

    public Single Scale
    {
      get
      {
        return _scale;
      }

      set
      {
        _scale = value;
      }
    }

    public Single Offset
    {
      get
      {
        return _offset;
      }

      set
      {
        _offset = value;
      }
    }      

    public virtual void Set(Object source)
    {
      Set(source as IFloatSegment);
    }
    
    public virtual void Set(IFloatSegment source)
    {
      // Clearing happens before source is read, so a null source throws with this segment already
      // emptied; Scale and Offset are not copied.
      this.Keys.Clear();
    
      foreach (IFloatKey key in source.Keys)
      {
        this.Keys.Add((IFloatKey)key.Clone());
      }
    }

    public Single GetStartFrame()
    {
      return this.Keys.GetFirstKey().Frame;
    }

    public virtual Single GetDuration()
    {
      IFloatKeyCollection keys = this.Keys;

      // Keys at frames 5 and 20 give a duration of 15.
      return keys.GetLastKey().Frame - keys.GetFirstKey().Frame;
    }

    public Single Evaluate(Single frame)
    {
      IFloatKeyCollection keys = this.Keys;
      IFloatKey           lhs  = keys.GetFirstKey();

      // With a single key the segment is constant at that key's value.
      if (keys.Count == 1)
      {
        return lhs.Value * this.Scale + this.Offset;
      }

      if (frame < lhs.Frame)
      {
        return lhs.Value * this.Scale + this.Offset;
      }

      IFloatKey rhs = keys.GetLastKey();

      return this.Evaluate(frame, lhs, rhs);
    }

    public abstract IFloatKeyCollection Keys { get; }

    public abstract Object Clone();

    #endregion

    #region Object members
    
    public override String ToString()
    {
      StringBuilder sb = new StringBuilder();
      
      sb.AppendFormat("(");

      for (Int32 i = 0; i < this.Keys.Count; ++i)
      {
        sb.Append(this.Keys[i].ToString());
        if (i != this.Keys.Count - 1)
        {
          sb.Append(" ");
        }
      }
      sb.Append(")");
      
      return sb.ToString();
    }

    public override Boolean Equals(Object other)
    {
      if (other == null)
        return false;
      if (other == this)
        return true;
      if (other.GetType() != this.GetType())
        return false;

      return this.Equals(other as FloatSegment);
    }

    public override Int32 GetHashCode()
    {
      // XOR makes the hash ignore key order, and equal keys cancel each other out.
      Int32 hashCode = this.GetType().GetHashCode();
      
      foreach (IFloatKey key in this.Keys)
      {
        hashCode ^= key.GetHashCode();
      }

      return hashCode;
    }

    #endregion

    protected Boolean Equals(FloatSegment other)
    {
      IFloatKeyCollection keys      = this.Keys;
      Int32               keysCount = keys.Count;

      if (keysCount != other.Keys.Count)
      {
        return false;
      }

      // Keys are compared in index order, so equal sets of keys held in a different order are not
      // equal.
      for (Int32 i = 0; i < keysCount; ++i)
      {
        if (keys[i].Equals(other.Keys[i]) == false)
        {
          return false;
        }
      }

      return true;
    }

    protected abstract Single EvaluateImplement(Single frame, IFloatKey lhs, IFloatKey rhs);

    private Single Evaluate(Single frame, IFloatKey lhs, IFloatKey rhs)
    {
      // Frames at or past the last key hold its value.
      if (frame >= rhs.Frame)
      {
        return rhs.Value * this.Scale + this.Offset;
      }

      return this.Evaluate(frame, lhs);
    }
    private Single Evaluate(Single frame, IFloatKey lhs)
    {
      IFloatKeyCollection keys = this.Keys;

      Int32 count = keys.Count;

      // The cached index can point past the end after keys are removed, so it falls back to the
      // first key.
      if (this._cachedLeftIndex >= count)
      {
        this._cachedLeftIndex = 0;
      }

      IFloatKey innerlhs = keys[this._cachedLeftIndex];
      Int32     start;

      // If the cached key is not after the frame, the scan resumes just past it; otherwise it
      // restarts from the first key.
      if (innerlhs.Frame <= frame)
      {
        start = this._cachedLeftIndex + 1;
      }
      else
      {
        innerlhs = keys.GetFirstKey();
        start    = 1;
      }

      IFloatKey rhs = null;

      // With keys at 0, 10 and 20 and frame 15, key 10 fails frame < 10, key 20 stops the scan,
      // and the cache becomes 1.
      for (var i = start; i < count; ++i)
      {
        rhs = keys[i];

        if (frame < rhs.Frame)
        {
          this._cachedLeftIndex = i - 1;
          break;
        }

        innerlhs = rhs;
      }

      // The callers guarantee frame is below the last key's frame, so the loop always stops on a
      // key and rhs is never null here.
      return this.EvaluateImplement(frame, innerlhs, rhs);
    }
  }
}
