/*
 * Checks that Exp inverts LogN for a rotation about Z, comparing the Z and W components to five
 * places.
 */
using BraraTia.ToolDevelopmentKit;
using Xunit;

public class QuaternionTests
{
    [Fact]
    public void ExpOfLogNGivesTheRotationBack()
    {
        var rotation = new Quaternion(new Vector3(0, 0, 1), 1.0f);
        var back = Quaternion.Exp(Quaternion.LogN(rotation));
        Assert.Equal(rotation.Z, back.Z, 5);
        Assert.Equal(rotation.W, back.W, 5);
    }
}
