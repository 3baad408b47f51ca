/*
 * A closed one-dimensional float interval with containment, clamping and growth. GraphRange2 and
 * GraphRectangle use it for each axis. The two-value constructor orders its ends, while the
 * Minimum and Maximum setters assign without reordering.
 */
using System;

namespace BraraTia.ToolDevelopmentKit.Windows
{
  internal sealed class GraphRange1
  {
    #region Constructors

    /// <summary>
    /// Both ends start at 0, so Inflate on a new range always keeps 0 inside.
    /// </summary>
    public GraphRange1()
    {
    }

    public GraphRange1(float value0, float value1)
    {
      // Either order works: (5, 2) and (2, 5) both give [2, 5].
      if (value0 < value1)
      {
        m_Minimum = value0;
        m_Maximum = value1;
      }
      else
      {
        m_Minimum = value1;
        m_Maximum = value0;
      }
    }

    public GraphRange1(GraphRange1 source)
    {
      Set(source);
    }

    #endregion
    #region Properties

    public float Minimum
    {
      get { return m_Minimum; }
      set { m_Minimum = value; }
    }

    public float Maximum
    {
      get { return m_Maximum; }
      set { m_Maximum = value; }
    }

    public float Length { get { return m_Maximum - m_Minimum; } }

    #endregion

    public static bool Contains(float value, float minimum, float maximum)
    {
      // Both ends are inclusive, and a NaN value is never contained.
      return minimum <= value && value <= maximum;
    }

    public bool Contains(float value)
    {
      return Contains(value, m_Minimum, m_Maximum);
    }

    public void Truncate(ref float value)
    {
      if (value < m_Minimum)
      {
        value = m_Minimum;
      }
      else if (value > m_Maximum)
      {
        value = m_Maximum;
      }
    }

    public float Truncate(float value)
    {
      // With [0, 10], -3 gives 0, 12 gives 10 and 4 comes back unchanged.
      if (value < m_Minimum)
      {
        return m_Minimum;
      }
      else if (value > m_Maximum)
      {
        return m_Maximum;
      }
      return value;
    }


    public void Inflate(float value)
    {
      // Grows just enough to include the value and never shrinks: [0, 10] becomes [0, 15] after
      // Inflate(15) and stays as it is after Inflate(5).
      if (value < m_Minimum)
      {
        m_Minimum = value;
      }

      if (value > m_Maximum)
      {
        m_Maximum = value;
      }
    }

    public void Set(GraphRange1 source)
    {
      m_Minimum = source.m_Minimum;
      m_Maximum = source.m_Maximum;
    }

    public override string ToString()
    {
      return String.Format("[Minimum={0}, Maximum={1}]", Minimum, Maximum);
    }

    #region Fields

    float m_Minimum;
    float m_Maximum;

    #endregion
  }
}
