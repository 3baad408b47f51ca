/*
 * Checks value blending, curve cloning and segment key typing, each case on its own.
 */
using System;
using BraraTia.ToolDevelopmentKit.Animation.AnimationObject;
using BraraTia.ToolDevelopmentKit.Animation.Curve;
using Xunit;

public class AnimationBlendAndCurveTests
{
    [Fact]
    public void IntBlendAddsOntoAnOverwrittenValue()
    {
        object dst = 0;
        var operation = new IntBlendOperation();
        operation.Blend(ref dst, 3, 0.5f, 0, true);
        operation.Blend(ref dst, 4, 0.5f, 0, false);
        // The expected 3.5 is 3 × 0.5 plus 4 × 0.5: the call passing true replaces the starting 0,
        // and the call passing false adds onto it.
        Assert.Equal(3.5f, dst);
    }

    [Fact]
    public void CompositeCurveCloneKeepsItsMode()
    {
        var curve = new CompositeFloatCurve { CompositeMode = CompositeMode.Mult };
        Assert.Equal(CompositeMode.Mult, ((CompositeFloatCurve)curve.Clone()).CompositeMode);
    }

    [Fact]
    public void StepSegmentRejectsALinearKey()
    {
        var segment = new StepFloatSegment();
        // A step segment refuses a linear key as it is added.
        Assert.Throws<ArgumentException>(() => segment.Keys.Add(new LinearFloatKey(0, 1)));
    }
}
