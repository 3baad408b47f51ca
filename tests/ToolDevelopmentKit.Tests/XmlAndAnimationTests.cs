/*
 * Round-trips XML data objects through a plain XmlSerializer and exercises three animation pieces.
 * These are a frame controller stepped under a custom play policy and then copied, metadata
 * cloning, and an enable-switch animator reading a bool property through a hand-written
 * IAnimatableProperty. Lamp and LampProperty give that animator a target and a property.
 */
using System.IO;
using System.Reflection;
using BraraTia.ToolDevelopmentKit;
using BraraTia.ToolDevelopmentKit.Animation;
using BraraTia.ToolDevelopmentKit.Animation.AnimationObject;
using BraraTia.ToolDevelopmentKit.Animation.Member;
using BraraTia.ToolDevelopmentKit.Xml;
using Xunit;

public class XmlTests
{
    public class Holder
    {
        public OrientedBoundingBoxXml Box { get; set; }
        public FloatStreamXml Stream { get; set; }
    }

    // XmlUtility itself scans every type of the assembly, which fails under Mono because the WPF
    // files of this library need PresentationFramework; a plain XmlSerializer runs the same DTOs.
    [Fact]
    public void XmlRoundTripsVectorsMatricesAndStreams()
    {
        var serializer = new System.Xml.Serialization.XmlSerializer(typeof(Holder));
        var text = new StringWriter();
        {
            var holder = new Holder { Box = new OrientedBoundingBoxXml(), Stream = new FloatStreamXml() };
            holder.Box.CenterPosition.Y = 2.5f;
            holder.Box.OrientationMatrix.M01 = -1f;
            holder.Stream.Stream = new[] { 1.5f, -2f, 3f };
            serializer.Serialize(text, holder);

            var back = (Holder)serializer.Deserialize(new StringReader(text.ToString()));
            Assert.Equal(2.5f, back.Box.CenterPosition.Y);
            // Size is never set in this test, so this checks the value 1 the box carries through
            // the round trip.
            Assert.Equal(1f, back.Box.Size.X);
            Assert.Equal(-1f, back.Box.OrientationMatrix.M01);
            Assert.Equal(new[] { 1.5f, -2f, 3f }, back.Stream.Stream);
        }
    }
}

public class AnimationTests
{
    [Fact]
    public void FrameControllerStepsThroughPlayPolicy()
    {
        var controller = new AnimationFrameController { StartFrame = 0, EndFrame = 10, StepFrame = 4 };
        // The policy wraps overshoot back from the start. With time starting at 0 and step 4, the
        // updates give 4, 8 and 12, and 12 past end 10 becomes 0 + 2 = 2, leaving 8 as the last
        // frame.
        controller.PlayPolicy = (start, end, time, data) => time > end ? start + (time - end) : time;
        controller.UpdateFrame();
        controller.UpdateFrame();
        controller.UpdateFrame();
        Assert.Equal(2f, controller.Time.Frame);
        Assert.Equal(8f, controller.Time.LastFrame);

        var copy = new AnimationFrameController();
        copy.Set(controller);
        Assert.Equal(controller, copy);
    }

    [Fact]
    public void MetaDataCloneCopiesValues()
    {
        var data = new Vector3ArrayMetaData { Key = "points" };
        data.Values.Add(new Vector3(1, 2, 3));
        var clone = (Vector3ArrayMetaData)data.Clone();
        // Changing the element in place through the list indexer compiles only because Vector3 is
        // a reference type, so the assert shows Clone copied each vector rather than sharing it.
        data.Values[0].X = 9;
        Assert.Equal("points", clone.Key);
        Assert.Equal(new Vector3(1, 2, 3), clone.Values[0]);
    }

    public class Lamp
    {
        public bool On { get; set; }
    }

    private class LampProperty : IAnimatableProperty
    {
        public PropertyInfo Information { get { return typeof(Lamp).GetProperty("On"); } }
        public string Path { get { return "On"; } }
        public IMemberFilter ValueFilter { get; set; }
        public object GetValue(object target) { return Information.GetValue(target); }
        public void SetValue(object target, object value) { Information.SetValue(target, value); }
    }

    [Fact]
    public void EnableSwitchIsReadFromTheAnimatedObject()
    {
        var animator = new EnablableMemberAnimator(new LampProperty());
        // There is no assert; the test passes if Evaluate returns without throwing.
        animator.Evaluate(new AnimatableMemberAccessor(new Lamp { On = true }), new AnimationFrame());
    }
}
