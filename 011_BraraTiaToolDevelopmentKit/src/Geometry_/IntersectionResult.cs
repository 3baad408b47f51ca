/*
 * Several names share a value: None and Outside are 0, Intersect1 and Inside are 1, and
 * Intersect2, Intersect and all three OnPlane names are 2, so a switch cannot list two aliases as
 * separate cases.
 */
namespace BraraTia.ToolDevelopmentKit.Geometry_
{
    public enum IntersectionResult : int
    {
        None = 0,

        Intersect1 = 1,
        Intersect2 = 2,

        Outside = 0,

        Inside = 1,
        Intersect = 2,

        Line3OnPlane = Intersect,
        Ray3OnPlane = Intersect,
        Segment3OnPlane = Intersect,
    }
}
