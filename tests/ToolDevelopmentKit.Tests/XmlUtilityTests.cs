/*
 * Checks XmlUtility's renaming: RenameAttribute changes an attribute's name and keeps its value,
 * and Rename gives an element a new name in place, keeping its attributes, text and child elements
 * in order.
 */
using System.Xml;
using BraraTia.ToolDevelopmentKit.Xml;
using Xunit;

public class XmlUtilityTests
{
    [Fact]
    public void RenameAttributeKeepsTheValue()
    {
        var document = new XmlDocument();
        document.LoadXml("<root><item old=\"7\" /></root>");
        var item = (XmlElement)document.DocumentElement.FirstChild;

        XmlUtility.RenameAttribute(document, item, "old", "new");
        Assert.Equal("<item new=\"7\" />", item.OuterXml);
    }

    [Fact]
    public void RenameKeepsTextContent()
    {
        var document = new XmlDocument();
        document.LoadXml("<root><item a=\"1\">text<b /></item></root>");

        XmlUtility.Rename(document, (XmlElement)document.DocumentElement.FirstChild, "renamed");
        Assert.Equal("<root><renamed a=\"1\">text<b /></renamed></root>", document.OuterXml);
    }
}
