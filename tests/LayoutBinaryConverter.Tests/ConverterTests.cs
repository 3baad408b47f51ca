using System;
using System.IO;
using System.Linq;
using Xunit;

// The program start (LayoutConverter.Execute): its failures, animation output, layout lookup and schema validation.
public class ConverterTests : IDisposable
{
    readonly string dir = Path.Combine(Path.GetTempPath(), "lbc15_" + Guid.NewGuid().ToString("N"));

    public ConverterTests()
    {
        Directory.CreateDirectory(Path.Combine(dir, "tex"));
        Directory.CreateDirectory(Path.Combine(dir, "font"));
        File.WriteAllText(Path.Combine(dir, "menu.clyt"), LayoutLoadTests.Clyt());
        File.WriteAllBytes(Path.Combine(dir, "font", "font.bcfnt"), new byte[] { 1, 2, 3 });
        // A tagged 2x2 TGA: header with a 20-byte ID field (version text, offset of the tag blocks), then the blocks
        // (key, size of the 16-byte block header plus the data, data), as 010's Bmp2Tga writes them.
        var tga = new byte[18 + 20];
        tga[0] = 20; tga[2] = 2; tga[12] = 2; tga[14] = 2; tga[16] = 32;
        BitConverter.GetBytes(38u).CopyTo(tga, 34);
        File.WriteAllBytes(Path.Combine(dir, "tex", "tex.tga"), tga.Concat(Block("vallelio_tfm", new byte[] { 82, 71, 66, 65, 56, 0 }))
            .Concat(Block("vallelio_txd", new byte[16])).Concat(Block("vallelio_end", new byte[0])).ToArray());
    }

    static byte[] Block(string key, byte[] data)
    {
        return System.Text.Encoding.ASCII.GetBytes(key).Concat(BitConverter.GetBytes(16 + data.Length)).Concat(data).ToArray();
    }

    public void Dispose() { Directory.Delete(dir, true); }

    string P(params string[] parts) { return Path.Combine(new[] { dir }.Concat(parts).ToArray()); }

    [Fact]
    public void FailuresReturnOne()
    {
        File.WriteAllText(P("dup.clyt"), LayoutLoadTests.Clyt(LayoutLoadTests.Panes + "<pane name=\"pic\" kind=\"Null\"/>"));
        Assert.Equal(1, new LayoutConverter().Execute(new[] { P("dup.clyt"), P("out") }));
        Assert.Equal(1, new LayoutConverter().Execute(new[] { P("menu.clyt") }));
        Assert.Equal(1, new LayoutConverter().Execute(new[] { "-nope", P("menu.clyt"), P("out") }));
        Assert.Equal(1, new LayoutConverter().Execute(new[] { P("tex", "tex.tga"), P("out") }));
        Assert.Equal(1, new LayoutConverter().Execute(new[] { "-split-tag", "-omit-same-key", "-omit-no-key-all", P("menu.clyt"), P("out") }));
    }

    [Fact]
    public void AnimationIsNamedAfterClanAndSkipsTexturesMissingFromLayout()
    {
        File.WriteAllText(P("menu.clan"), "<document version='1.2.0' xmlns='http://www.nintendo.co.jp/VALLELIO/LayoutEditor' xmlns:xsi='http://www.w3.org/2001/XMLSchema-instance'><body>" +
            "<lan animType='TexturePattern' convertStartFrame='0' convertEndFrame='10' animLoop='OneTime'><animContent name='picMat'><animTexPatternTarget target='Image'>" +
            "<key xsi:type='StepU16' frame='0' value='0' slopeType='Step'/><key xsi:type='StepU16' frame='5' value='1' slopeType='Step'/>" +
            "<refRes name='tex'/><refRes name='gone'/></animTexPatternTarget></animContent></lan>" +
            "<animTag name='open' startFrame='0' endFrame='10' animLoop='OneTime'/></body></document>");
        // A tag without output flags is written with all its curves; -whole-tag adds the whole-animation file.
        Assert.Equal(0, new LayoutConverter().Execute(new[] { "-whole-tag", dir, P("out") }));
        Assert.True(File.Exists(P("out", "anim", "menu_open.bclan")));
        Assert.True(File.Exists(P("out", "anim", "menu.bclan")));
        Assert.Equal(new[] { "tex.bclim" }, Directory.GetFiles(P("out", "timg")).Select(Path.GetFileName));
    }

    [Fact]
    public void FindFirstLayoutNameFindsClyt()
    {
        Assert.Equal("menu", LayoutFileUtil.FindFirstLayoutName(P("menu.clan")));
    }

    [Fact]
    public void ValidationFindsSchemaUnderVallelioRoot()
    {
        string schemaDir = P("XMLSchemata", "LayoutEditorFileFormat", "ver_1_2");
        Directory.CreateDirectory(schemaDir);
        File.WriteAllText(Path.Combine(schemaDir, "clyt.xsd"),
            "<xs:schema xmlns:xs='http://www.w3.org/2001/XMLSchema' targetNamespace='http://www.nintendo.co.jp/VALLELIO/LayoutEditor'>" +
            "<xs:element name='document'><xs:complexType><xs:sequence><xs:any processContents='skip' maxOccurs='unbounded'/></xs:sequence>" +
            "<xs:attribute name='version' type='xs:string'/></xs:complexType></xs:element></xs:schema>");
        Environment.SetEnvironmentVariable("VALLELIO_ROOT", dir);
        Assert.Equal("pic", new XmlFileService(false, false, false, true).LoadLayout(P("menu.clyt")).RootPane.ChildList[0].name);
    }
}
