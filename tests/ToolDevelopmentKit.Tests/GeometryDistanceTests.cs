/*
 * Checks GeometryTester.DistanceSquared for a point against a polyline and for two parallel lines.
 */
using BraraTia.ToolDevelopmentKit;
using BraraTia.ToolDevelopmentKit.Geometry_;
using Xunit;

public class GeometryDistanceTests
{
    [Fact]
    public void PolylineDistanceMeasuresANearerLaterSegment()
    {
        // The first segment lies 10 from the origin, but the last one ends at (1,0,0), so the
        // squared distance is at most 1.
        var polyline = new Polyline(new[] { new Vector3(0, 10, 0), new Vector3(10, 10, 0), new Vector3(1, 0, 0) });
        Assert.True(GeometryTester.DistanceSquared(new Vector3(0, 0, 0), polyline) <= 1f);
    }

    [Fact]
    public void ParallelLinesDistanceIgnoresTheOffsetAlongThem()
    {
        var line0 = new Line3(new Vector3(0, 0, 0), new Vector3(1, 0, 0));
        var line1 = new Line3(new Vector3(3, 4, 0), new Vector3(1, 0, 0));
        Assert.Equal(16f, GeometryTester.DistanceSquared(line0, line1), 4);
    }
}
