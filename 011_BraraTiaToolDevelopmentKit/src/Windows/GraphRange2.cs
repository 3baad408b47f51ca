/*
 * An axis-aligned box stored as two GraphRange1 intervals, one for X and one for Y, with each
 * operation applied axis by axis.
 */
namespace BraraTia.ToolDevelopmentKit.Windows
{
  internal sealed class GraphRange2
  {
    #region Constructors

    public GraphRange2()
    {
    }

    public GraphRange2(GraphRange2 source)
    {
      Set(source);
    }

    public GraphRange2(float x0, float y0, float x1, float y1)
    {
      // Each axis is ordered on its own: corners (3, 1) and (0, 4) give X [0, 3] and Y [1, 4].
      m_X.Set(new GraphRange1(x0, x1));
      m_Y.Set(new GraphRange1(y0, y1));
    }

    public GraphRange2(GraphVector2 p0, GraphVector2 p1)
    {
      m_X.Set(new GraphRange1(p0.X, p1.X));
      m_Y.Set(new GraphRange1(p0.Y, p1.Y));
    }

    #endregion
    #region Properties

    public GraphVector2 Minimum
    {
      // Minimum and Maximum are assembled from the two axes, and setting them writes each axis
      // without reordering.
      get { return new GraphVector2(m_X.Minimum, m_Y.Minimum); }
      set
      {
        m_X.Minimum = value.X;
        m_Y.Minimum = value.Y;
      }
    }

    public GraphVector2 Maximum
    {
      get { return new GraphVector2(m_X.Maximum, m_Y.Maximum); }
      set
      {
        m_X.Maximum = value.X;
        m_Y.Maximum = value.Y;
      }
    }

    #endregion

    public bool Contains(GraphVector2 point)
    {
      // A point must lie inside both axes, ends included.
      if (m_X.Contains(point.X))
        return m_Y.Contains(point.Y);
      return false;
    }

    public void Truncate(ref GraphVector2 point)
    {
      point.X = m_X.Truncate(point.X);
      point.Y = m_Y.Truncate(point.Y);
    }

    public void Truncate(GraphVector2 point)
    {
      point.X = m_X.Truncate(point.X);
      point.Y = m_Y.Truncate(point.Y);
    }

    public void Inflate(GraphVector2 point)
    {
      m_X.Inflate(point.X);
      m_Y.Inflate(point.Y);
    }

    public void Set(GraphRange2 source)
    {
      // Copies the values into this box's own ranges; the readonly range objects are never shared
      // or replaced.
      m_X.Set(source.m_X);
      m_Y.Set(source.m_Y);
    }

    public override string ToString()
    {
      return string.Format("[{0}, {1}]", Minimum, Maximum);
    }

    #region Fields

    readonly GraphRange1 m_X = new GraphRange1();
    readonly GraphRange1 m_Y = new GraphRange1();

    #endregion
  }
}
