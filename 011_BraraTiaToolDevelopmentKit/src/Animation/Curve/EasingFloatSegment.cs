/*
 * Evaluates an animated float between keys with easing, where each key's slope mode shapes the
 * curve. The base FloatSegment finds the two keys around a frame and passes them to
 * EvaluateImplement, which blends their values with a cubic weight picked by the left key's
 * OutSlope and the right key's InSlope. Keys live in one collection that is exposed both as Keys
 * and as EasingKeys. Copying, cloning, equality and hashing all go through the base class and
 * consider only the keys.
 */
using System;


namespace BraraTia.ToolDevelopmentKit.Animation.Curve
{
  public class EasingFloatSegment : FloatSegment, IEasingFloatSegment
  {
    /// <summary>
    /// One instance is returned by both Keys and EasingKeys, so keys added through either are the
    /// ones the base evaluation searches.
    /// </summary>
    private readonly IEasingFloatKeyCollection _easingFloatKeys = new EasingFloatKeyCollection();

    public EasingFloatSegment()
    {
    }
    
    /// <summary>
    /// Only keys are copied, as clones; Scale and Offset keep the base constructor defaults of 1
    /// and 0.
    /// </summary>
    public EasingFloatSegment(IEasingFloatSegment source)
    {
      this.Set(source);
    }

    #region IFloatSegment members
    
    public override IFloatKeyCollection Keys
    {
      get { return this._easingFloatKeys;}
    }

    #endregion

    #region IEasingFloatSegment members
    
    public IEasingFloatKeyCollection EasingKeys
    {
      get { return this._easingFloatKeys; }
    }

    #endregion

    #region FloatSegment members

    /// <summary>
    /// The copy constructor clones every key, so the clone shares no key objects with this segment.
    /// </summary>
    public override Object Clone()
    {
      return new EasingFloatSegment(this);
    }

    /// <summary>
    /// A source that is not an IFloatSegment becomes null, and the base Set then throws
    /// NullReferenceException on source.Keys after this segment's keys have already been cleared.
    /// </summary>
    public override void Set(Object source)
    {
      Set(source as IFloatSegment);
    }

    public override void Set(IFloatSegment source)
    {
      base.Set(source);
    }
        
    #endregion

    #region Object members
    
    public override String ToString()
    {
      return "Easing" + base.ToString();
    }

    /// <summary>
    /// Segments of different runtime types are never equal; otherwise the base compares key counts
    /// and keys pairwise, ignoring Scale and Offset.
    /// </summary>
    public override Boolean Equals(Object other)
    {
      if (other == null)
        return false;
      if (other == this)
        return true;
      if (other.GetType() != this.GetType())
        return false;

      return Equals(other as EasingFloatSegment);
    }

    /// <summary>
    /// Reusing the base hash keeps equal segments hashing alike, since both depend only on runtime
    /// type and keys.
    /// </summary>
    public override Int32 GetHashCode()
    {
      return base.GetHashCode();
    }

    #endregion
    #region FloatSegment members
    
    protected override Single EvaluateImplement(Single frame, IFloatKey lhs, IFloatKey rhs)
    {
      return EvalHermiteWithoutWeight(frame, lhs, rhs);
    }

    #endregion

    // BezierOnly
    private Single EvalBezierOnly(Single frame, IFloatKey lhs, IFloatKey rhs)
    {
      var dt = rhs.Frame - lhs.Frame;

      // A zero-length span returns the right key's value and avoids dividing by zero in 1 / dt.
      if(System.Math.Abs(dt) < float.Epsilon)
      {
        return rhs.Value;
      }

      Single lhsVal = lhs.Value;
      Single rhsVal = rhs.Value;

      Single y1 = lhsVal;
      Single y2 = rhsVal;

      Single slopeT;

      // Each slope mode becomes a tangent in units of the straight-line slope (y2 - y1) / dt: Slow
      // 0, Linear 1, Fast 2.
      switch(((IEasingFloatKey)lhs).OutSlope)
      {
        case EasingFloatKeySlopeMode.Slow:
          {
            slopeT = 0.0f;
            break;
          }
        case EasingFloatKeySlopeMode.Linear:
          {
            slopeT = 1.0f;
            break;
          }
        case EasingFloatKeySlopeMode.Fast:
          {
            slopeT = 2.0f;
            break;
          }
        default:
          {
            throw new ArgumentOutOfRangeException();
          }
      }

      Single slopeB;

      switch(((IEasingFloatKey)rhs).InSlope)
      {
        case EasingFloatKeySlopeMode.Slow:
          {
            slopeB = 0.0f;
            break;
          }
        case EasingFloatKeySlopeMode.Linear:
          {
            slopeB = 1.0f;
            break;
          }
        case EasingFloatKeySlopeMode.Fast:
          {
            slopeB = 2.0f;
            break;
          }
        default:
          {
            throw new ArgumentOutOfRangeException();
          }
      }

      Single lhsX   = frame - lhs.Frame;
      Single ratioX = 1.0f / dt;
      Single ratio  = lhsX * ratioX;
            
      // Cubic Hermite basis running from 0 to 1 with start tangent slopeT and end tangent slopeB;
      // for slopeT 2 and slopeB 0 at ratio 0.5, 0.5 * ((0) * 0.25 + (-1) * 0.5 + 2) gives 0.75.
      Single y4 = ratio * ((slopeT + slopeB - 2.0f) * ratio * ratio + (-2.0f * slopeT - slopeB + 3.0f) * ratio + slopeT);

      return y1 + (y2 - y1) * y4;
    }
  
    private Single EvalHermiteWithoutWeight(Single frame, IFloatKey lhs, IFloatKey rhs)
    {
      var dt = rhs.Frame - lhs.Frame;

      if (System.Math.Abs(dt) < float.Epsilon)
      {
        return rhs.Value;
      }
      Single lhsVal = lhs.Value;
      Single rhsVal = rhs.Value;

      Single lhsX   = frame - lhs.Frame;
      Single ratioX = 1.0f / dt;
      Single ratio  = lhsX * ratioX;

      // NaN marks the weight as unset; a slope value outside the three handled modes leaves it NaN
      // and causes the throw below.
      var cachedWeight = float.NaN;

      switch(((IEasingFloatKey)lhs).OutSlope)
      {
        // Each branch is the Hermite cubic from EvalBezierOnly expanded for one fixed tangent
        // pair; for example Slow into Fast, tangents 0 and 2, reduces to ratio squared.
        case EasingFloatKeySlopeMode.Slow:
          {
            switch(((IEasingFloatKey)rhs).InSlope)
            {
              case EasingFloatKeySlopeMode.Slow:
                {
                  // Both tangents 0 give smoothstep: ratio 0.5 yields (-1 + 3) * 0.25 = 0.5.
                  cachedWeight = (-2.0f * ratio + 3.0f) * ratio * ratio;
                  break;
                }
              case EasingFloatKeySlopeMode.Linear:
                {
                  cachedWeight = (2.0f - ratio) * ratio * ratio;
                  break;
                }
              case EasingFloatKeySlopeMode.Fast:
                {
                  cachedWeight = ratio * ratio;
                  break;
                }
            }
            break;
          }
        case EasingFloatKeySlopeMode.Linear:
          {
            switch(((IEasingFloatKey)rhs).InSlope)
            {
              case EasingFloatKeySlopeMode.Slow:
                {
                  cachedWeight = ((1.0f - ratio) * ratio + 1.0f) * ratio;
                  break;
                }
              case EasingFloatKeySlopeMode.Linear:
                {
                  cachedWeight = ratio;
                  break;
                }
              case EasingFloatKeySlopeMode.Fast:
                {
                  cachedWeight = ((ratio - 1.0f) * ratio + 1.0f) * ratio;
                  break;
                }
            }
            break;
          }
        case EasingFloatKeySlopeMode.Fast:
          {
            switch(((IEasingFloatKey)rhs).InSlope)
            {
              case EasingFloatKeySlopeMode.Slow:
                {
                  // Tangents 2 and 0: ratio 0.5 yields 1.5 * 0.5 = 0.75, so the value leaves the
                  // left key quickly and settles into the right one.
                  cachedWeight = (2.0f - ratio) * ratio;
                  break;
                }
              case EasingFloatKeySlopeMode.Linear:
                {
                  cachedWeight = ((ratio - 2.0f) * ratio + 2.0f) * ratio;
                  break;
                }
              case EasingFloatKeySlopeMode.Fast:
                {
                  cachedWeight = ((2.0f * ratio - 3.0f) * ratio + 2.0f) * ratio;
                  break;
                }
            }
            break;
          }
      }

      if (float.IsNaN(cachedWeight))
      {
        throw new ArgumentOutOfRangeException();
      }

      // Every branch gives weight 0 at ratio 0 and 1 at ratio 1, so the curve meets both key
      // values; this result is not scaled by Scale or Offset.
      return lhsVal + (rhsVal - lhsVal) * cachedWeight;
    }
  }
}
