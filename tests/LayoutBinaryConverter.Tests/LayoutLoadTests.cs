using System;
using System.IO;
using VALLELIO.LayoutBinaryConverter.Properties;
using VALLELIO.LayoutBinaryConverter.Schema.Clyt;
using Xunit;

// Loading a hand-made .clyt through XmlFileService into a LayoutModel, and the model's validation rules.
public class LayoutLoadTests : IDisposable
{
    readonly string dir = Path.Combine(Path.GetTempPath(), "lbc13_" + Guid.NewGuid().ToString("N"));

    public LayoutLoadTests() { Directory.CreateDirectory(dir); }
    public void Dispose() { Directory.Delete(dir, true); }

    internal const string Panes =
        "<pane name='pic' kind='Picture'><size x='32' y='16'/>" +
        "<userData><string name=''>tag</string><intList name='n'>1 2</intList></userData>" +
        "<picture detailSetting='false'><material name='picMat'><texMap imageName='tex' wrapS='Repeat'/></material><texCoord/></picture></pane>" +
        "<pane name='txt' kind='TextBox'><textBox font='font' textAlignment='Center'><text>Hi</text><material name='txtMat'/></textBox></pane>" +
        "<pane name='win' kind='Window'><window><content><material name='winMat'/></content>" +
        "<frame frameType='CornerLT'><material name='frmMat'/></frame></window></pane>";

    // A layout with a picture (material, texture), a text box (font), a window, groups and user data.
    internal static string Clyt(string panes = Panes, string texture = "tex/tex.tga", string version = "1.2.0")
    {
        return ("<?xml version='1.0' encoding='utf-8'?>" +
            "<document version='" + version + "' xmlns='http://www.nintendo.co.jp/VALLELIO/LayoutEditor'><body><lyt>" +
            "<paneSet>" + panes + "</paneSet>" +
            "<paneHierarchy><paneTree name='RootPane'><paneTree name='pic'><paneTree name='txt'/></paneTree><paneTree name='win'/></paneTree></paneHierarchy>" +
            "<groupSet><group name='RootGroup'><group name='G1'><paneRef name='pic'/><paneRef name='txt'/></group></group></groupSet>" +
            "<screenSetting origin='Center'><layoutSize x='400' y='240'/></screenSetting>" +
            "<textureFile imagePath='" + texture + "' format='RGBA8'/>" +
            "<fontFile path='font/font.bcfnt'/>" +
            "</lyt></body></document>").Replace('\'', '"');
    }

    LayoutModel Load(string xml, bool skipVersion = false)
    {
        string path = Path.Combine(dir, "menu.clyt");
        File.WriteAllText(path, xml);
        return new XmlFileService(false, false, skipVersion, false).LoadLayout(path);
    }

    [Fact]
    public void LoadsLayoutIntoModel()
    {
        LayoutModel model = Load(Clyt());

        Assert.Equal(new[] { "pic", "win" }, model.RootPane.ChildList.ConvertAll(p => p.name));
        Assert.Equal(HorizontalPosition.Center, model.RootPane.basePositionType.x);
        Assert.Equal(400f, model.RootPane.size.x);
        Pane pic = model.PaneDictionary["pic"];
        Assert.Equal("txt", pic.ChildList[0].name);
        Assert.Equal(16f, pic.size.y);
        Assert.Equal("tag", ((UserDataString)pic.userData[0]).Value);
        Assert.Equal("1 2", ((UserDataIntList)pic.userData[1]).Value);
        Assert.Equal(TextAlignment.Center, ((TextBox)model.PaneDictionary["txt"].Item).textAlignment);
        Assert.Equal(WindowFrameType.CornerLT, ((Window)model.PaneDictionary["win"].Item).frame[0].frameType);
        Assert.Equal("G1", model.GroupSet.group.group[0].name);

        Assert.Equal(new[] { "picMat", "txtMat", "winMat", "frmMat" }, model.MaterialList.ConvertAll(m => m.name));
        Assert.Equal(TexWrapMode.Repeat, model.MaterialList[0].texMap[0].wrapS);
        Assert.Empty(model.MaterialList[1].texMap);   // a text box material keeps no textures
        Assert.Equal(1, ((TextBox)model.PaneDictionary["txt"].Item).MaterialInfo.BinaryIndex);
        Assert.Equal("tex.bclim", model.MaterialTextureFiles["TEX"].GetConvertedFileName());
        Assert.Equal(TexelFormat.RGBA8, model.TextureFileIndex["tex"].format);
        Assert.Equal("font.bcfnt", model.PaneFontFiles["font"].GetFileName());
    }

    [Fact]
    public void SharedMaterialNameIsOneMaterialOnlyWhenContentIsEqual()
    {
        string same = Panes + "<pane name='pic2' kind='Picture'><picture><material name='picMat'><texMap imageName='tex' wrapS='Repeat'/></material></picture></pane>";
        Assert.Equal(4, Load(Clyt(same)).MaterialList.Count);

        string differs = Panes + "<pane name='pic2' kind='Picture'><picture><material name='picMat'><texMap imageName='tex'/></material></picture></pane>";
        var e = Assert.Throws<ConversionException>(() => Load(Clyt(differs)).MaterialList);
        Assert.Equal(string.Format(Resources.ErrorSameMaterialNameExist, "picMat"), e.Message);
    }

    [Fact]
    public void DuplicatedPaneNameIsReported()
    {
        var e = Assert.Throws<ConversionException>(() => Load(Clyt(Panes + "<pane name='txt' kind='Null'/>")));
        Assert.Equal(Resources.ErrorSamePaneNameExist, e.Message);
        // The root pane is in the table first, so a document pane cannot take its name.
        e = Assert.Throws<ConversionException>(() => Load(Clyt(Panes + "<pane name='RootPane' kind='Null'/>")));
        Assert.Equal(Resources.ErrorSamePaneNameExist, e.Message);
    }

    [Fact]
    public void MissingTextureIsReported()
    {
        LayoutModel model = Load(Clyt(texture: "tex/other.tga"));
        var e = Assert.Throws<ConversionException>(() => model.MaterialTextureFiles);
        Assert.Equal(string.Format(Resources.ErrorTexFileNameNotFound, "tex"), e.Message);
    }

    [Fact]
    public void NamesVersionAndUserDataAreValidated()
    {
        var e = Assert.Throws<ConversionException>(() => Load(Clyt(Panes + "<pane name='p23456789012345678' kind='Null'/>")));
        Assert.Equal(string.Format(Resources.ErrorInvalidPaneName, "p23456789012345678"), e.Message);
        Load(Clyt(Panes + "<pane name='p234567890123456' kind='Null'/>"));

        e = Assert.Throws<ConversionException>(() => Load(Clyt(Panes + "<pane name='u' kind='Null'><userData><string name=''>123456789</string></userData></pane>")));
        Assert.Equal(string.Format(Resources.ErrorInvalidUserData, "123456789"), e.Message);

        e = Assert.Throws<ConversionException>(() => Load(Clyt(version: "1.3.0")));
        Assert.Equal(string.Format(Resources.ErrorFileVersion, "1.2.*", "1.3.0"), e.Message);
        Load(Clyt(version: "1.3.0"), skipVersion: true);

        e = Assert.Throws<ConversionException>(() => Load(Clyt().Replace("<paneHierarchy>", "<paneHierarchy/><x>").Replace("</paneHierarchy>", "</x>")));
        Assert.Equal(Resources.ErrorEmptyData, e.Message);
    }
}
