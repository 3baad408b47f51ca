/*
 * Binarizes a member animation aimed at the visibility group and checks that the mesh name quoted
 * inside its path is written as a bare, zero-terminated ASCII string.
 */
using System;
using System.Text;
using BraraTia.ToolDevelopmentKit.Animation.Curve;
using BraraTia.ToolDevelopmentKit.Animation.Primitive;
using BraraTia.ToolDevelopmentKit.Binary;
using BraraTia.ToolDevelopmentKit.ObjectBinarization;
using Xunit;

public class MemberAnimationBinaryTests
{
    [Fact]
    public void VisibilityTargetNameIsWrittenWithoutQuotes()
    {
        // One linear segment with the single key (0, 1) makes a constant curve, shared by all
        // three axes.
        var constant = new SegmentsFloatCurve();
        constant.Segments.Add(new LinearFloatSegment());
        constant.Segments[0].Keys.Add(new LinearFloatKey(0, 1));
        var member = new MemberAnimationDataBinary
        {
            OwnerAnimation = new AnimationDataBinary { TargetAnimationGroupName = "VisibilityAnimation" },
            Path = "Meshes[\"HeadMesh\"].Visible",
            Animation = new Vector3Animation { XCurve = constant, YCurve = constant, ZCurve = constant },
        };
        var exporter = new BinaryExporter();
        ToolDevelopmentKitBinarizerBuilder.Setup(exporter);
        var b = exporter.Binarizer.ToBytes(member);

        // The target name is the second relative string reference, after the path.
        int at = 8 + BitConverter.ToInt32(b, 8);
        Assert.Equal("HeadMesh", Encoding.ASCII.GetString(b, at, Array.IndexOf(b, (byte)0, at) - at));
    }
}
