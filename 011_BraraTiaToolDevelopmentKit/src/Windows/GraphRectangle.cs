/*
 * An axis-aligned float rectangle kept as an origin X, Y and a size WX, WY, with Width and Height
 * as aliases of the size. Besides geometry queries it offers hit tests against points, segments
 * and other rectangles. Merge builds up a union, and its first call replaces the contents. Range
 * arithmetic is delegated to GraphRange1, which orders its ends.
 */
using System.Text;

namespace BraraTia.ToolDevelopmentKit.Windows
{
  internal class GraphRectangle
  {
    #region Constructors

    public GraphRectangle()
    {
    }

    public GraphRectangle(GraphRectangle r)
    {
      X = r.X;
      Y = r.Y;

      WX = r.WX;
      WY = r.WY;
    }

    public GraphRectangle(GraphVector2 p, float width, float height)
    {
      X = p.X;
      Y = p.Y;
      WX = width;
      WY = height;
    }

    public GraphRectangle(float x, float y, float width, float height)
    {
      X = x;
      Y = y;
      WX = width;
      WY = height;
    }

    public GraphRectangle(GraphVector2 p0, GraphVector2 p1)
    {
      float x0 = p0.X;
      float y0 = p0.Y;
      float x1 = p1.X;
      float y1 = p1.Y;

      // Corners may come in any order and are sorted per axis, so the size is never negative: (4,
      // 1) and (0, 3) give X 0, Y 1, WX 4, WY 2.
      if (x0 > x1)
        GraphMath.Swap(ref x0, ref x1);
      if (y0 > y1)
        GraphMath.Swap(ref y0, ref y1);

      X = x0;
      Y = y0;
      WX = x1 - x0;
      WY = y1 - y0;
    }

    #endregion
    #region Properties

    public float X
    {
      get { return _x; }
      set { _x = value; }
    }

    public float Y
    {
      get { return _y; }
      set { _y = value; }
    }

    public float MinX { get { return X; } }
    public float MinY { get { return Y; } }
    public float MaxX { get { return X + WX; } }
    public float MaxY { get { return Y + WY; } }

    public float Width
    {
      get { return WX; }
      set { WX = value; }
    }

    public float Height
    {
      get { return WY; }
      set { WY = value; }
    }

    public float WX
    {
      get { return _wx; }
      set { _wx = value; }
    }

    public float WY
    {
      get { return _wy; }
      set { _wy = value; }
    }

    public GraphVector2 MaxPoint { get { return new GraphVector2(MaxX, MaxY); } }
    public GraphVector2 MinPoint { get { return new GraphVector2(MinX, MinY); } }
    public GraphVector2 Size { get { return new GraphVector2(WX, WY); } }

    public GraphVector2 Center
    {
      get { return new GraphVector2(X + WX / 2, Y + WY / 2); }
      set
      {
        // Moves the origin so the given point becomes the center, keeping the size.
        X = value.X - WX / 2;
        Y = value.Y - WY / 2;
      }
    }

    #endregion

    public void Set(GraphRectangle r)
    {
      X = r.X;
      Y = r.Y;
      WX = r.WX;
      WY = r.WY;
    }

    public void Set(float x, float y, float width, float height)
    {
      X = x;
      Y = y;
      WX = width;
      WY = height;
    }

    public void ScaleCenter(float scale)
    {
      // The center is read before resizing and restored after, so the rectangle grows or shrinks
      // about it: (0, 0, 10, 4) scaled by 2 becomes (-5, -2, 20, 8).
      GraphVector2 c = Center;
      WX *= scale;
      WY *= scale;
      Center = c;
    }

    public bool Contains(GraphVector2 p)
    {
      // GraphRange1 orders its ends, so the test still works with a negative width or height, and
      // points on the border count as inside.
      var rx = new GraphRange1(X, X + WX);
      var ry = new GraphRange1(Y, Y + WY);
      return rx.Contains(p.X) && ry.Contains(p.Y);
    }

    public bool Touch(GraphSegment segment)
    {
      const int step = 100;

      for (int i = 0; i < step; i++)
      {
        // Samples 100 points, starting from P1 at t = 0 and moving toward P0, with t stopping at
        // 0.99. A touch is reported at the first sample inside.
        float t = (float)i / step;

        GraphVector2 p = segment.P0 * t + segment.P1 * (1 - t);

        if (Contains(p))
          return true;
      }

      return false;
    }

    /// <summary>
    /// Reports a touch when either rectangle holds a corner of the other, and corners on the border
    /// count, or when the two cross like a plus sign.
    /// </summary>
    public bool Touch(GraphRectangle rect)
    {
      if (Contains(new GraphVector2(rect.MinX, rect.MinY)))
        return true;
      if (Contains(new GraphVector2(rect.MinX, rect.MaxY)))
        return true;
      if (Contains(new GraphVector2(rect.MaxX, rect.MinY)))
        return true;
      if (Contains(new GraphVector2(rect.MaxX, rect.MaxY)))
        return true;

      if (rect.Contains(new GraphVector2(MinX, MinY)))
        return true;
      if (rect.Contains(new GraphVector2(MinX, MaxY)))
        return true;
      if (rect.Contains(new GraphVector2(MaxX, MinY)))
        return true;
      if (rect.Contains(new GraphVector2(MaxX, MaxY)))
        return true;

      // A plus-sign cross: (0, 0, 10, 2) and (4, -5, 2, 12) share no corner yet overlap. This test
      // and the next catch it whichever rectangle is which.
      if (MinX <= rect.MinX && rect.MaxX <= MaxX && rect.MinY <= MinY && MaxY <= rect.MaxY)
        return true;
      if (rect.MinX <= MinX && MaxX <= rect.MaxX && MinY <= rect.MinY && rect.MaxY <= MaxY)
        return true;

      return false;
    }

    public void Merge(GraphRectangle rect)
    {
      // The first merge since construction replaces the contents, so a new rectangle's 0, 0 origin
      // is not pulled into the union. The copy constructor does not copy this flag, and Set does
      // not reset it.
      if (!m_IsMergeStarted)
      {
        Set(rect);
        m_IsMergeStarted = true;
      }
      else
      {
        // Later merges take the union of the bounds: (0, 0, 1, 1) merged with (2, 3, 1, 1) gives
        // (0, 0, 3, 4).
        var rx = new GraphRange1(MinX, MaxX);
        var ry = new GraphRange1(MinY, MaxY);

        rx.Inflate(rect.MinX);
        rx.Inflate(rect.MaxX);

        ry.Inflate(rect.MinY);
        ry.Inflate(rect.MaxY);

        X = rx.Minimum;
        Y = ry.Minimum;
        WX = rx.Length;
        WY = ry.Length;
      }
    }

    public void Merge(GraphVector2 p)
    {
      if (!m_IsMergeStarted)
      {
        // A first merged point gives a zero-size rectangle at that point.
        X = p.X;
        Y = p.Y;
        WX = 0;
        WY = 0;
        m_IsMergeStarted = true;
      }
      else
      {
        var rx = new GraphRange1(MinX, MaxX);
        var ry = new GraphRange1(MinY, MaxY);

        rx.Inflate(p.X);
        ry.Inflate(p.Y);

        X = rx.Minimum;
        Y = ry.Minimum;
        WX = rx.Length;
        WY = ry.Length;
      }
    }

    public void MergeX(float src)
    {
      // MergeX and MergeY ignore the merge flag and always grow from the current bounds.
      var rx = new GraphRange1(MinX, MaxX);
      rx.Inflate(src);

      X = rx.Minimum;
      WX = rx.Length;
    }

    public void MergeY(float src)
    {
      var ry = new GraphRange1(MinY, MaxY);
      ry.Inflate(src);

      Y = ry.Minimum;
      WY = ry.Length;
    }

    public override string ToString()
    {
      var sb = new StringBuilder();
      sb.Append("[");
      sb.Append("X=");
      sb.Append(X);
      sb.Append(", Y=");
      sb.Append(Y);
      sb.Append(", WX=");
      sb.Append(WX);
      sb.Append(", WY=");
      sb.Append(WY);
      sb.Append("]");
      return sb.ToString();
    }

    #region Fields
    private float _x;
    private float _y;
    private float _wx;
    private float _wy;
    private bool m_IsMergeStarted;
    #endregion
  }
}
