using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using VALLELIO.LayoutBinaryConverter;
using Xunit;

// The binary writers: .bclyt (LayoutWriter), .bclim (BclimConverter from a tagged TGA) and .bclan
// (AnimShareWriter), each read back from disk.
public class LayoutWritersTests : IDisposable
{
    readonly string dir = Path.Combine(Path.GetTempPath(), "lbc14_" + Guid.NewGuid().ToString("N"));
    readonly string outDir;
    static readonly byte[] Texels = Enumerable.Range(0, 6).Select(i => (byte)(i + 1)).ToArray();

    public LayoutWritersTests()
    {
        outDir = Path.Combine(dir, "out");
        Directory.CreateDirectory(Path.Combine(dir, "tex"));
        Directory.CreateDirectory(Path.Combine(dir, "font"));
        File.WriteAllBytes(Path.Combine(dir, "tex", "tex.tga"), TaggedTga("Rgba8", Texels));
        File.WriteAllText(Path.Combine(dir, "font", "font.bcfnt"), "font");
    }
    public void Dispose() { Directory.Delete(dir, true); }

    // A 16x8 tagged TGA laid out as 010's Bmp2Tga writes it: header, ID field (version text and
    // block offset), image, then 12-byte key + size (16 + data) blocks up to vallelio_end.
    static byte[] TaggedTga(string format, byte[] texels, int idLength = 20)
    {
        var s = new MemoryStream();
        var w = new BinaryWriter(s);
        w.Write(new byte[] { (byte)idLength, 0, 2, 0, 0, 0, 0, 0, 0, 0, 0, 0, 16, 0, 8, 0, 32, 8 });
        w.Write(Encoding.ASCII.GetBytes("VALLELIO_Tga Ver"));
        w.Write(18 + 20 + 4u);
        w.Write(new byte[4]);
        foreach (var block in new[] { Tuple.Create("vallelio_tfm", Encoding.ASCII.GetBytes(format)), Tuple.Create("vallelio_txd", texels), Tuple.Create("vallelio_end", new byte[0]) })
        {
            w.Write(Encoding.ASCII.GetBytes(block.Item1));
            w.Write((uint)(16 + block.Item2.Length));
            w.Write(block.Item2);
        }
        return s.ToArray();
    }

    static string Tag(byte[] b, int at) { return Encoding.ASCII.GetString(b, at, 4); }
    static string Text(byte[] b, int at) { return Encoding.ASCII.GetString(b, at, Array.IndexOf(b, (byte)0, at) - at); }

    // The blocks after the 20-byte header, as (name, offset), checking that they fill the file.
    static List<Tuple<string, int>> Blocks(byte[] b)
    {
        var blocks = new List<Tuple<string, int>>();
        int at = 20;
        for (; at < b.Length; at += BitConverter.ToInt32(b, at + 4))
        {
            blocks.Add(Tuple.Create(Tag(b, at), at));
        }
        Assert.Equal(b.Length, at);
        return blocks;
    }

    string WriteLayout(string panes = LayoutLoadTests.Panes)
    {
        string clyt = Path.Combine(dir, "menu.clyt");
        File.WriteAllText(clyt, LayoutLoadTests.Clyt(panes));
        new LayoutArchiveWriter(false, false, false, false).WriteLayout(outDir, clyt, new XmlFileService(false, false, false, false).LoadLayout(clyt));
        return Path.Combine(outDir, "blyt", "menu.bclyt");
    }

    [Fact]
    public void ConvertsLayoutWithTexturesAndFonts()
    {
        string clyt = Path.Combine(dir, "menu.clyt");
        File.WriteAllText(clyt, LayoutLoadTests.Clyt());
        Assert.Equal(0, new LayoutConverter().Execute(new[] { clyt, outDir }));
        byte[] b = File.ReadAllBytes(Path.Combine(outDir, "blyt", "menu.bclyt"));

        Assert.Equal("CLYT", Tag(b, 0));
        Assert.Equal(b.Length, BitConverter.ToInt32(b, 12));
        var blocks = Blocks(b);
        Assert.Equal("lyt1 txl1 fnl1 mat1 pan1 pas1 pic1 usd1 pas1 txt1 pae1 wnd1 pae1 grp1 grs1 grp1 gre1", string.Join(" ", blocks.Select(x => x.Item1)));
        Assert.Equal(blocks.Count, BitConverter.ToUInt16(b, 16));
        var at = new Dictionary<string, int>();   // the last block of each name
        blocks.ForEach(x => at[x.Item1] = x.Item2);
        Assert.Equal(400f, BitConverter.ToSingle(b, at["lyt1"] + 12));
        Assert.Equal("tex.bclim", Text(b, at["txl1"] + 12 + BitConverter.ToInt32(b, at["txl1"] + 12)));
        Assert.Equal("font.bcfnt", Text(b, at["fnl1"] + 12 + BitConverter.ToInt32(b, at["fnl1"] + 12)));
        int mat = at["mat1"];
        Assert.Equal(4, BitConverter.ToUInt16(b, mat + 8));
        Assert.Equal("winMat", Text(b, mat + BitConverter.ToInt32(b, mat + 12 + 2 * 4)));
        Assert.Equal(1u, BitConverter.ToUInt32(b, mat + BitConverter.ToInt32(b, mat + 12) + 52) & 3);   // picMat: one texMap
        Assert.Equal("pic", Text(b, at["pic1"] + 12));
        Assert.Equal(32f, BitConverter.ToSingle(b, at["pic1"] + 76));
        Assert.Equal("tag", Text(b, at["pic1"] + 36));
        int usd = at["usd1"];
        Assert.Equal("n", Text(b, usd + 12 + BitConverter.ToInt32(b, usd + 12)));
        Assert.Equal(2, BitConverter.ToInt32(b, usd + 12 + BitConverter.ToInt32(b, usd + 16) + 4));
        int txt = at["txt1"];
        Assert.Equal(1, BitConverter.ToUInt16(b, txt + 88));   // material index of txtMat
        Assert.Equal("Hi", Encoding.Unicode.GetString(b, txt + BitConverter.ToInt32(b, txt + 96), 4));
        Assert.Equal("G1", Text(b, at["grp1"] + 8));
        Assert.Equal("txt", Text(b, at["grp1"] + 36 + 24));

        byte[] clim = File.ReadAllBytes(Path.Combine(outDir, "timg", "tex.bclim"));
        Assert.Equal(Texels, clim.Take(6));
        int head = 8;   // 6 texel bytes padded to 4
        Assert.Equal("CLIM", Tag(clim, head));
        Assert.Equal(clim.Length, BitConverter.ToInt32(clim, head + 12));
        Assert.Equal("imag", Tag(clim, head + 20));
        Assert.Equal(new[] { 16, 8 }, new[] { BitConverter.ToUInt16(clim, head + 28), BitConverter.ToUInt16(clim, head + 30) }.Select(x => (int)x));
        Assert.Equal(11u, BitConverter.ToUInt32(clim, head + 32));   // RGBA8
        Assert.Equal(6u, BitConverter.ToUInt32(clim, head + 36));
        Assert.Equal(head + 40, clim.Length);

        Assert.Equal("font", File.ReadAllText(Path.Combine(outDir, "font", "font.bcfnt")));
    }

    [Theory]
    [InlineData("untagged", "No additional information")]
    [InlineData("truncated", "Invalid additional information")]
    [InlineData("format", "unknown texture format")]
    public void BadTextureFailsAndLeavesNoBclim(string fault, string message)
    {
        byte[] tga = TaggedTga(fault == "format" ? "Rgba9" : "Rgba8", Texels, fault == "untagged" ? 0 : 20);
        File.WriteAllBytes(Path.Combine(dir, "tex", "tex.tga"), fault == "truncated" ? tga.Take(tga.Length - 20).ToArray() : tga);

        var e = Assert.Throws<LayoutException>(() => WriteLayout());
        Assert.StartsWith(message, e.Message);
        Assert.False(File.Exists(Path.Combine(outDir, "timg", "tex.bclim")));
    }

    [Fact]
    public void BlankExtendedUserDataWritesNoBlockAndIsNotCounted()
    {
        byte[] b = File.ReadAllBytes(WriteLayout(LayoutLoadTests.Panes.Replace("<intList name='n'>1 2</intList>", "<intList name='n'> </intList>")));

        var blocks = Blocks(b);
        Assert.DoesNotContain(blocks, x => x.Item1 == "usd1");
        Assert.Equal(blocks.Count, BitConverter.ToUInt16(b, 16));
    }

    [Fact]
    public void WindowFramesAreWrittenInSlotOrder()
    {
        string frames = string.Concat(new[] { "CornerRB", "CornerLT", "CornerLB", "CornerRT" }.Select(t => "<frame frameType='" + t + "'><material name='m" + t + "'/></frame>"));
        string panes = LayoutLoadTests.Panes.Replace("<frame frameType='CornerLT'><material name='frmMat'/></frame>", frames);
        byte[] b = File.ReadAllBytes(WriteLayout(panes));

        int wnd = Blocks(b).Single(x => x.Item1 == "wnd1").Item2;
        int table = wnd + BitConverter.ToInt32(b, wnd + 108);
        // Materials are numbered in input order from 3 (after picMat, txtMat, winMat): RB 3, LT 4, LB 5, RT 6.
        var indexes = Enumerable.Range(0, 4).Select(i => (int)BitConverter.ToUInt16(b, wnd + BitConverter.ToInt32(b, table + 4 * i)));
        Assert.Equal(new[] { 4, 6, 5, 3 }, indexes);

        var e = Assert.Throws<ConversionException>(() => WriteLayout(panes.Replace("CornerRT", "CornerLT")));
        Assert.Equal("window[win] - invalid frame type", e.Message);
    }

    [Fact]
    public void CollectRefsWritesOneAnimationPerEnabledTag()
    {
        string clan = Path.Combine(dir, "menu.clan");
        File.WriteAllText(clan, ("<?xml version='1.0'?><document version='1.2.0' xmlns='http://www.nintendo.co.jp/VALLELIO/LayoutEditor' xmlns:xsi='http://www.w3.org/2001/XMLSchema-instance'><body>" +
            "<lan animType='PaneSRT' convertEndFrame='10' animLoop='OneTime'><animContent name='pic'><animPaneSRTTarget target='TranslateX'>" +
            "<key frame='0' value='0'/><key frame='10' value='5' slope='1'/></animPaneSRTTarget></animContent></lan>" +
            "<lan animType='TexturePattern' convertEndFrame='10' animLoop='OneTime'><animContent name='picMat'><animTexPatternTarget target='Image'>" +
            "<key xsi:type='StepU16' frame='2' value='0'/><refRes name='tex'/></animTexPatternTarget></animContent></lan>" +
            "<lan animType='Visibility' convertEndFrame='10' animLoop='OneTime'><animContent name='txt'><animVisibilityTarget target='Visibility'>" +
            "<key frame='0' value='0'/><key frame='8' value='1'/></animVisibilityTarget></animContent></lan>" +
            "<animTag name='in' endFrame='10' animLoop='OneTime' outputEnabled='true' outputPaneSRT='true' outputVisibility='false' outputTexturePattern='true'><group name='G1'/></animTag>" +
            "<animTag name='off' endFrame='10' animLoop='OneTime' outputEnabled='false' outputVisibility='true'/>" +
            "<animTag name='blink' startFrame='5' endFrame='10' animLoop='Loop' outputEnabled='true' outputPaneSRT='false' outputVisibility='true' outputTexturePattern='false'/>" +
            "<animShare><animShareInfo srcPaneName='pic' targetGroupName='G1'/></animShare>" +
            "</body></document>").Replace('\'', '"'));

        var refs = new AnimationRefCollector(true, false, false, false, false, false, false, false)
            .CollectRefs(outDir, clan, new XmlFileService(false, false, false, false).LoadAnimation(clan));

        Assert.Equal(new[] { "tex" }, refs.Keys);
        Assert.Equal(new[] { "menu_blink.bclan", "menu_in.bclan" }, Directory.GetFiles(Path.Combine(outDir, "anim")).Select(Path.GetFileName).OrderBy(x => x, StringComparer.Ordinal));

        byte[] b = File.ReadAllBytes(Path.Combine(outDir, "anim", "menu_in.bclan"));
        Assert.Equal("CLAN", Tag(b, 0));
        Assert.Equal(b.Length, BitConverter.ToInt32(b, 12));
        var blocks = Blocks(b);
        Assert.Equal("pat1 pah1 pai1", string.Join(" ", blocks.Select(x => x.Item1)));
        Assert.Equal(3, BitConverter.ToUInt16(b, 16));
        int pat = blocks[0].Item2;
        Assert.Equal("in", Text(b, pat + BitConverter.ToInt32(b, pat + 12)));
        Assert.Equal("G1", Text(b, pat + BitConverter.ToInt32(b, pat + 16)));
        int pah = blocks[1].Item2;
        Assert.Equal("pic", Text(b, pah + BitConverter.ToInt32(b, pah + 8)));
        int pai = blocks[2].Item2;
        Assert.Equal(new[] { 11, 1, 2 }, new[] { 8, 12, 14 }.Select(o => (int)BitConverter.ToUInt16(b, pai + o)));   // frames, textures, entries
        Assert.Equal("tex.bclim", Text(b, pai + 20 + BitConverter.ToInt32(b, pai + 20)));
        int entries = pai + BitConverter.ToInt32(b, pai + 16);
        int pane = pai + BitConverter.ToInt32(b, entries), material = pai + BitConverter.ToInt32(b, entries + 4);
        Assert.Equal("pic", Text(b, pane));
        Assert.Equal("picMat", Text(b, material));
        int target = material + BitConverter.ToInt32(b, material + 28);
        target += BitConverter.ToInt32(b, target + 4);
        Assert.Equal(new byte[] { (byte)VALLELIO.LayoutBinaryConverter.Schema.Clan.AnimTargetType.Image, 1, 1, 0 }, b.Skip(target).Take(4));
        Assert.Equal(2f, BitConverter.ToSingle(b, target + 4));

        // The visibility keys of the 5..10 tag are written from its start frame.
        b = File.ReadAllBytes(Path.Combine(outDir, "anim", "menu_blink.bclan"));
        pai = Blocks(b).Single(x => x.Item1 == "pai1").Item2;
        Assert.Equal(5, BitConverter.ToUInt16(b, pai + 8));
        int item = pai + BitConverter.ToInt32(b, pai + BitConverter.ToInt32(b, pai + 16));
        int group = item + BitConverter.ToInt32(b, item + 28);
        target = group + BitConverter.ToInt32(b, group + 4);
        Assert.Equal(new[] { -5f, 3f }, new[] { 4, 12 }.Select(o => BitConverter.ToSingle(b, target + o)));
        Assert.Equal(1, BitConverter.ToUInt16(b, target + 16));
    }
}
