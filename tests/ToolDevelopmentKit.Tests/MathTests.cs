/*
 * Exercises the kit's vector, matrix, frustum and color types with small values that can be
 * checked by hand; inverses are checked by multiplying back and comparing with identity within a
 * tolerance.
 */
using System;
using BraraTia.ToolDevelopmentKit;
using BraraTia.ToolDevelopmentKit.Geometry_;
using Xunit;

public class VectorMatrixTests
{
    [Fact]
    public void Vector3Arithmetic()
    {
        var x = new Vector3(1, 0, 0);
        var y = new Vector3(0, 1, 0);
        Assert.Equal(new Vector3(0, 0, 1), Vector3.Cross(x, y));
        Assert.Equal(0f, Vector3.Dot(x, y));
        Assert.Equal(new Vector3(1, 1, 0), x + y);
        Assert.Equal(new Vector3(2, -2, 0), (x - y) * 2);
        Assert.Equal(new Vector3(0.6f, 0.8f, 0), Vector3.Normalize(new Vector3(3, 4, 0)));
        // A zero-length vector cannot be normalized and throws, and index 3 is past the three
        // components.
        Assert.Throws<DivideByZeroException>(() => Vector3.Zero.Normalize());
        Assert.Throws<ArgumentOutOfRangeException>(() => x[3]);
    }

    [Fact]
    public void Matrix33ProductInverseAndVector()
    {
        // Upper triangular, so the determinant is the diagonal product 2 * 1 * 4 = 8, and being
        // nonzero it lets Invert succeed.
        var m = new Matrix33(2, 0, 0, 0, 1, 1, 0, 0, 4);
        Assert.Equal(8f, m.Determinant);
        var inverse = new Matrix33(m);
        inverse.Invert();
        Assert.True((m * inverse).Equals(Matrix33.Identity, 1e-6f));
        // Row by row: (2*1, 1*1 + 1*2, 4*2) = (2, 3, 8).
        Assert.Equal(new Vector3(2, 3, 8), m * new Vector3(1, 1, 2));
        Assert.Throws<InvalidOperationException>(() => Matrix33.Zero.Invert());
    }

    [Fact]
    public void Matrix34ComposesAffineTransforms()
    {
        var move = new Matrix34();
        move.SetTranslate(1, 2, 3);
        var scale = new Matrix34();
        scale.SetScale(2, 2, 2);
        // Scale first, then move.
        Assert.Equal(new Vector3(3, 4, 5), (move * scale) * new Vector3(1, 1, 1));
        var inverse = new Matrix34(move * scale);
        inverse.Invert();
        Assert.True(((move * scale) * inverse).Equals(Matrix34.Identity, 1e-6f));
    }

    [Fact]
    public void Matrix44ProductAndSizeConversion()
    {
        var m = new Matrix44(1, 2, 0, 0, 0, 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1);
        // Squaring this shear adds the off-diagonal 2 to itself, giving 4.
        Assert.Equal(new Matrix44(1, 4, 0, 0, 0, 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1), m * m);
        Assert.Equal(new Vector4(3, 1, 0, 1), m * new Vector4(1, 1, 0, 1));
        var from33 = new Matrix44(new Matrix33(2, 0, 0, 0, 2, 0, 0, 0, 2));
        // Widened from a 3x3, the copied diagonal keeps its 2 and the added corner is 1.
        Assert.Equal(1f, from33[3, 3]);
        Assert.Equal(2f, from33[2, 2]);
        Assert.Equal(new Matrix22(1, 4, 0, 1), new Matrix22(1, 2, 0, 1) * new Matrix22(1, 2, 0, 1));
    }

    [Fact]
    public void FrustumFromCameraClipsBoxes()
    {
        // Camera at the origin looking down -Z, 90 degrees wide, depth 1 to 10.
        var frustum = new Frustum(90, 1, 1, 10, new Matrix34());
        Assert.Equal(6, frustum.ClipPlanes.Count);
        // This box straddles the view axis at depth 4 to 6; the next one is behind the camera, and
        // the third sits at x 20, outside the half width of 5 that a 90-degree view has at depth
        // 5.
        Assert.True(frustum.Intersection(new AABB(new Vector3(-1, -1, -6), new Vector3(1, 1, -4))));
        Assert.False(frustum.Intersection(new AABB(new Vector3(-1, -1, 4), new Vector3(1, 1, 6))));
        Assert.False(frustum.Intersection(new AABB(new Vector3(20, -1, -6), new Vector3(22, 1, -4))));
        Assert.True(frustum.Intersection(new Sphere(new Vector3(0, 0, -5), 1)));
        // Centered at depth 20, beyond the far plane at 10 by more than its radius.
        Assert.False(frustum.Intersection(new Sphere(new Vector3(0, 0, -20), 1)));
    }

    [Fact]
    public void HsvaColorRoundTripsThroughRgba()
    {
        var rgba = new RgbaColor(1f, 0.5f, 0.25f, 1f);
        var hsva = new HsvaColor(rgba);
        var back = new RgbaColor(hsva);
        Assert.Equal(1f, back.R, 5);
        Assert.Equal(0.5f, back.G, 5);
        Assert.Equal(0.25f, back.B, 5);
        Assert.Equal(0.8f, new RgbaColor(new HsvaColor(0.5f, 1f, 0.8f, 1f)).B, 5);
    }
}
