using System.IO;
using System.Xml.Serialization;
using BraraTia.ToolDevelopmentKit.Xml;
using Xunit;

public class BoolCurveXmlTests
{
    [Fact]
    public void BoolCurveXmlRoundTripsItsKeys()
    {
        var curve = new BoolCurveXml { DefaultValue = true };
        curve.Keys.Add(new BoolKeyXml { Frame = 4, Value = true });
        // The key collection is passed as an extra type, as a serializer over several XML types
        // of the kit would know it.
        var serializer = new XmlSerializer(typeof(BoolCurveXml), new[] { typeof(BoolKeyCollectionXml) });
        var text = new StringWriter();
        serializer.Serialize(text, curve);

        var back = (BoolCurveXml)serializer.Deserialize(new StringReader(text.ToString()));
        Assert.True(back.DefaultValue);
        Assert.Equal(4f, back.Keys[0].Frame);
        Assert.True(back.Keys[0].Value);
    }
}
