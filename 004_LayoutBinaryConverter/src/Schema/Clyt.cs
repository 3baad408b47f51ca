/*
 * Maps the layout XML document to classes that XmlSerializer reads and writes, with a document,
 * its body, and one lyt holding the flat pane list, the pane tree, the group tree, the screen
 * setting and the texture and font lists. Panes are listed once in paneSet; paneHierarchy and the
 * groups refer to them only by name string, so renaming a pane means changing every tree node and
 * group reference that carries its name. Each pane carries its kind-specific part in Item, and
 * each drawable part carries a classic and a detailed material beside an XmlIgnore MaterialInfo
 * filled after loading. Materials and text boxes name textures and fonts by file name without
 * folder or extension, which is what GetName derives from the listed paths.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using VALLELIO.LayoutBinaryConverter.Serializer;

// XML mapping of the layout file (.clyt). Element and attribute names are the member names; every
// type lives in the LayoutEditor namespace. Members marked XmlIgnore are filled by the converter.
namespace VALLELIO.LayoutBinaryConverter.Schema.Clyt
{
    [XmlRoot("document", Namespace = XmlNames.LayoutEditor)]
    [XmlType(Namespace = XmlNames.LayoutEditor)]
    public class Document
    {
        [XmlAttribute] public string version;
        public DocumentBody body;
    }

    [XmlType(Namespace = XmlNames.LayoutEditor)]
    public class DocumentBody
    {
        public LYT lyt;
    }

    [XmlType(Namespace = XmlNames.LayoutEditor)]
    public class LYT
    {
        /// <summary>
        /// Written as one paneSet wrapper element with a pane child per entry; the order here is
        /// the file order, and parent and child links come from paneHierarchy, not from this array.
        /// </summary>
        [XmlArrayItem("pane")] public Pane[] paneSet;
        /// <summary>
        /// The tree holds names only, so a name here that has no matching pane in paneSet is not
        /// caught by the serializer itself.
        /// </summary>
        public PaneHierarchy paneHierarchy;
        public GroupSet groupSet;
        public ScreenSetting screenSetting;
        /// <summary>
        /// Repeated textureFile elements sit directly under lyt with no wrapper; when the file has
        /// none the array stays null rather than empty, and the same holds for fontFile.
        /// </summary>
        [XmlElement("textureFile")] public TextureFile[] textureFile;
        [XmlElement("fontFile")] public FontFile[] fontFile;
    }

    [XmlType(Namespace = XmlNames.LayoutEditor)]
    public class PaneHierarchy
    {
        public PaneTree paneTree;
    }

    [XmlType(Namespace = XmlNames.LayoutEditor)]
    public class PaneTree
    {
        [XmlAttribute] public string name;
        /// <summary>
        /// Nested paneTree elements give the children; a leaf node leaves this array null.
        /// </summary>
        [XmlElement("paneTree")] public PaneTree[] paneTree;
    }

    [XmlType(Namespace = XmlNames.LayoutEditor)]
    public class GroupSet
    {
        /// <summary>
        /// Only one root group is held here; every other group is nested below it through
        /// Group.group.
        /// </summary>
        public Group group;
    }

    [XmlType(Namespace = XmlNames.LayoutEditor)]
    public class Group
    {
        [XmlAttribute] public string name;
        [XmlElement("paneRef")] public GroupPaneRef[] paneRef;
        /// <summary>
        /// Groups nest recursively, so walking all groups needs recursion or a stack, and paneRef
        /// of each level lists panes only by name.
        /// </summary>
        [XmlElement("group")] public Group[] group;
    }

    [XmlType(Namespace = XmlNames.LayoutEditor)]
    public class GroupPaneRef
    {
        [XmlAttribute] public string name;
    }

    [XmlType(Namespace = XmlNames.LayoutEditor)]
    public class ScreenSetting
    {
        /// <summary>
        /// Enum attributes are written by member name, for example origin="Center"; an unknown name
        /// fails deserialization.
        /// </summary>
        [XmlAttribute] public ScreenOriginType origin;
        public Vec2 layoutSize;
    }

    public enum ScreenOriginType { Classic, Center }

    [XmlType(Namespace = XmlNames.LayoutEditor)]
    public class Vec2
    {
        [XmlAttribute] public float x;
        [XmlAttribute] public float y;
        public Vec2() { }
        public Vec2(float x, float y) { this.x = x; this.y = y; }
    }

    [XmlType(Namespace = XmlNames.LayoutEditor)]
    public class Vec3
    {
        [XmlAttribute] public float x;
        [XmlAttribute] public float y;
        [XmlAttribute] public float z;
    }

    [XmlType(Namespace = XmlNames.LayoutEditor)]
    public class Color4
    {
        [XmlAttribute] public byte r;
        [XmlAttribute] public byte g;
        [XmlAttribute] public byte b;
        [XmlAttribute] public byte a;
        public Color4() { }
        public Color4(byte r, byte g, byte b, byte a) { this.r = r; this.g = g; this.b = b; this.a = a; }
    }

    [XmlType(Namespace = XmlNames.LayoutEditor)]
    public class WhiteColor : Color4
    {
        public WhiteColor() { }
        public WhiteColor(byte r, byte g, byte b, byte a) : base(r, g, b, a) { }
    }

    public enum PaneKind { Null, Picture, TextBox, Window, Bounding, None }
    public enum HorizontalPosition { Left, Center, Right }
    public enum VerticalPosition { Top, Center, Bottom }

    [XmlType(Namespace = XmlNames.LayoutEditor)]
    public class Position
    {
        [XmlAttribute] public HorizontalPosition x;
        [XmlAttribute] public VerticalPosition y;
    }

    [XmlType(Namespace = XmlNames.LayoutEditor)]
    public class Pane
    {
        [XmlAttribute] public string name;
        [XmlAttribute] public PaneKind kind;
        [XmlAttribute] public bool hidden;
        /// <summary>
        /// XmlSerializer builds the object with this initializer first and only overwrites members
        /// present in the file, so a missing visible attribute means true, and a missing alpha
        /// means 255.
        /// </summary>
        [XmlAttribute] public bool visible = true;
        [XmlAttribute] public bool influencedAlpha;
        [XmlAttribute] public bool locationAdjust;
        [XmlAttribute] public byte alpha = 255;
        /// <summary>
        /// These initializers are the values used when the element is absent, for example a pane
        /// without scale gets (1, 1) and one without size gets (0, 0).
        /// </summary>
        public Position basePositionType = new Position();
        public Vec3 translate = new Vec3();
        public Vec3 rotate = new Vec3();
        public Vec2 scale = new Vec2(1.0f, 1.0f);
        public Vec2 size = new Vec2();
        /// <summary>
        /// The item element name picks the type, so a string, intList or floatList child becomes a
        /// UserDataString, UserDataIntList or UserDataFloatList; the array is typed object, so
        /// readers must test each entry's type.
        /// </summary>
        [XmlArrayItem("string", typeof(UserDataString))]
        [XmlArrayItem("intList", typeof(UserDataIntList))]
        [XmlArrayItem("floatList", typeof(UserDataFloatList))]
        public object[] userData;
        /// <summary>
        /// At most one of the four child elements fills Item, and its element name decides the
        /// runtime type; with none of them present Item stays null.
        /// </summary>
        [XmlElement("picture", typeof(Picture))]
        [XmlElement("textBox", typeof(TextBox))]
        [XmlElement("window", typeof(Window))]
        [XmlElement("bounding", typeof(Bounding))]
        public object Item;

        /// <summary>The child panes, filled from the pane hierarchy.</summary>
        [XmlIgnore] public List<Pane> ChildList;

        public Pane() { }
        /// <summary>
        /// Builds a pane in code; every other member keeps the defaults set by the field
        /// initializers above.
        /// </summary>
        public Pane(string name, Vec2 size)
        {
            this.name = name;
            this.size = size;
        }
    }

    [XmlType(Namespace = XmlNames.LayoutEditor)]
    public class UserDataString
    {
        [XmlAttribute] public string name;
        /// <summary>
        /// XmlText maps the element's text content, so list values stay as one unparsed string
        /// here, the same for the int and float lists.
        /// </summary>
        [XmlText] public string Value;
    }

    [XmlType(Namespace = XmlNames.LayoutEditor)]
    public class UserDataIntList
    {
        [XmlAttribute] public string name;
        [XmlText] public string Value;
    }

    [XmlType(Namespace = XmlNames.LayoutEditor)]
    public class UserDataFloatList
    {
        [XmlAttribute] public string name;
        [XmlText] public string Value;
    }

    [XmlType(Namespace = XmlNames.LayoutEditor)]
    public class Picture
    {
        [XmlAttribute] public bool detailSetting;
        /// <summary>
        /// Vertex colors default to opaque white (255, 255, 255, 255) when the file leaves them
        /// out.
        /// </summary>
        public Color4 vtxColLT = new Color4(255, 255, 255, 255);
        public Color4 vtxColRT = new Color4(255, 255, 255, 255);
        public Color4 vtxColLB = new Color4(255, 255, 255, 255);
        public Color4 vtxColRB = new Color4(255, 255, 255, 255);
        public Material material;
        /// <summary>
        /// Both material forms can be present in the file; detailSetting decides which of them the
        /// pane is meant to use.
        /// </summary>
        public Material_CTR materialCtr;
        [XmlElement("texCoord")] public TexCoord[] texCoord;
        [XmlIgnore] public MaterialInfo MaterialInfo;

        public Picture() { }
        public Picture(Material material) { this.material = material; }
    }

    public enum TextAlignment { Synchronous, Left, Center, Right }

    [XmlType(Namespace = XmlNames.LayoutEditor)]
    public class TextBox
    {
        [XmlAttribute] public string font;
        [XmlAttribute] public TextAlignment textAlignment;
        /// <summary>
        /// allocateStringLengthSpecified follows the XmlSerializer Specified convention: it becomes
        /// true only when the allocateStringLength attribute was present, and when it is false the
        /// attribute is left out on writing.
        /// </summary>
        [XmlAttribute] public uint allocateStringLength;
        [XmlIgnore] public bool allocateStringLengthSpecified;
        [XmlAttribute] public float charSpace;
        [XmlAttribute] public float lineSpace;
        /// <summary>
        /// Defaults to an empty string so a text box without a text element never holds null here.
        /// </summary>
        public string text = "";
        public Vec2 fontSize = new Vec2();
        public Position positionType = new Position();
        public Color4 topColor = new Color4(255, 255, 255, 255);
        public Color4 bottomColor = new Color4(255, 255, 255, 255);
        public Material material;
        public Material_CTR materialCtr;
        [XmlIgnore] public MaterialInfo MaterialInfo;
    }

    public enum WindowFrameType { CornerLT, CornerRT, CornerLB, CornerRB, FrameL, FrameR, FrameT, FrameB, Default }
    public enum TextureFlip { None, FlipH, FlipV, Rotate90, Rotate180, Rotate270 }

    [XmlType(Namespace = XmlNames.LayoutEditor)]
    public class Window
    {
        public WindowInflation inflation = new WindowInflation();
        /// <summary>
        /// Read from a useLTMaterial element whose value attribute holds the flag; when the element
        /// is missing this field stays null rather than false.
        /// </summary>
        public UseLTMaterial useLTMaterial;
        public WindowContent content;
        /// <summary>
        /// Repeated frame elements, each naming its corner or edge through frameType; nothing here
        /// limits their count or forbids two with the same frameType.
        /// </summary>
        [XmlElement("frame")] public WindowFrame[] frame;
    }

    [XmlType(Namespace = XmlNames.LayoutEditor)]
    public class WindowInflation
    {
        [XmlAttribute] public float l;
        [XmlAttribute] public float r;
        [XmlAttribute] public float t;
        [XmlAttribute] public float b;
    }

    [XmlType(Namespace = XmlNames.LayoutEditor)]
    public class UseLTMaterial
    {
        [XmlAttribute] public bool value;
    }

    [XmlType(Namespace = XmlNames.LayoutEditor)]
    public class WindowContent
    {
        [XmlAttribute] public bool detailSetting;
        public Color4 vtxColLT = new Color4(255, 255, 255, 255);
        public Color4 vtxColRT = new Color4(255, 255, 255, 255);
        public Color4 vtxColLB = new Color4(255, 255, 255, 255);
        public Color4 vtxColRB = new Color4(255, 255, 255, 255);
        public Material material;
        public Material_CTR materialCtr;
        [XmlElement("texCoord")] public TexCoord[] texCoord;
        [XmlIgnore] public MaterialInfo MaterialInfo;
    }

    [XmlType(Namespace = XmlNames.LayoutEditor)]
    public class WindowFrame
    {
        [XmlAttribute] public WindowFrameType frameType;
        [XmlAttribute] public TextureFlip textureFlip;
        [XmlAttribute] public bool detailSetting;
        public Material material;
        public Material_CTR materialCtr;
        [XmlIgnore] public MaterialInfo MaterialInfo;
    }

    /// <summary>
    /// Holds no data; the presence of a bounding element alone is what sets Pane.Item to this type.
    /// </summary>
    [XmlType(Namespace = XmlNames.LayoutEditor)]
    public class Bounding
    {
    }

    [XmlType(Namespace = XmlNames.LayoutEditor)]
    public class TexCoord
    {
        /// <summary>
        /// Defaults describe the whole texture on the quad, for example LT at (0, 0) and RB at (1,
        /// 1).
        /// </summary>
        public Vec2 texLT = new Vec2(0.0f, 0.0f);
        public Vec2 texRT = new Vec2(1.0f, 0.0f);
        public Vec2 texLB = new Vec2(0.0f, 1.0f);
        public Vec2 texRB = new Vec2(1.0f, 1.0f);
    }

    [XmlType(Namespace = XmlNames.LayoutEditor)]
    public class TexBlendRatio
    {
        [XmlAttribute] public byte color;
    }

    /// <summary>The classic material, used when the pane has no detail setting.</summary>
    [XmlType(Namespace = XmlNames.LayoutEditor)]
    public class Material
    {
        [XmlAttribute] public string name;
        /// <summary>
        /// A material without these elements blends from transparent black to opaque white.
        /// </summary>
        public Color4 blackColor = new Color4(0, 0, 0, 0);
        public WhiteColor whiteColor = new WhiteColor(255, 255, 255, 255);
        [XmlElement("texMap")] public TexMap[] texMap;
        [XmlElement("texMatrix")] public TexMatrix[] texMatrix;
        [XmlElement("texCoordGen")] public TexCoordGen[] texCoordGen;
        [XmlElement("texBlendRatio")] public TexBlendRatio[] texBlendRatio;

        public Material() { }
        public Material(string name) { this.name = name; }
    }

    /// <summary>The target GPU material, used with the detail setting.</summary>
    [XmlType(Namespace = XmlNames.LayoutEditor)]
    public class Material_CTR
    {
        [XmlAttribute] public string name;
        /// <summary>
        /// The stage count is its own attribute, read separately from the length of the tevStage
        /// array below.
        /// </summary>
        [XmlAttribute] public int tevStageNum;
        public Color4 tevColReg = new Color4(0, 0, 0, 0);
        /// <summary>
        /// Repeated tevConstReg elements directly under the material, in file order, with no
        /// wrapper element.
        /// </summary>
        [XmlElement("tevConstReg")] public Color4[] tevConstReg;
        [XmlElement("texMap")] public TexMap[] texMap;
        [XmlElement("texMatrix")] public TexMatrix[] texMatrix;
        [XmlElement("texCoordGen")] public TexCoordGen[] texCoordGen;
        [XmlElement("tevStage")] public Material_CTRTevStage[] tevStage;
        public Material_CTRAlphaCompare alphaCompare;
        public Material_CTRBlendMode blendMode;
    }

    public enum TexWrapMode { Clamp, Repeat, Mirror }
    public enum TexFilter { Near, Linear }

    [XmlType(Namespace = XmlNames.LayoutEditor)]
    public class TexMap
    {
        [XmlAttribute] public string imageName;
        [XmlAttribute] public TexWrapMode wrapS;
        [XmlAttribute] public TexWrapMode wrapT;
        /// <summary>
        /// Filters default to Linear when absent, while wrapS and wrapT default to Clamp as the
        /// first enum member.
        /// </summary>
        [XmlAttribute] public TexFilter minFilter = TexFilter.Linear;
        [XmlAttribute] public TexFilter magFilter = TexFilter.Linear;
    }

    [XmlType(Namespace = XmlNames.LayoutEditor)]
    public class TexMatrix
    {
        [XmlAttribute] public float rotate;
        public Vec2 scale = new Vec2(1.0f, 1.0f);
        public Vec2 translate = new Vec2();
    }

    public enum TexGenSrc { Tex0, Tex1, Tex2, OrthogonalProjection, PaneBasedProjection }

    [XmlType(Namespace = XmlNames.LayoutEditor)]
    public class TexCoordGen
    {
        [XmlAttribute] public TexGenSrc srcParam;
    }

    public enum TevMode { Replace, Modulate, Add, AddSigned, Interpolate, Subtract, DotProduct3Rgb, DotProduct3Rgba, AddMult, MultAdd }
    public enum TevSource { PrimaryColor, FragmentPrimaryColor, FragmentSecondaryColor, Texture0, Texture1, Texture2, Texture3, PreviousBuffer, Constant, Previous }
    public enum TevOp { Rgb, InvRgb, Alpha, InvAlpha, Rrr, InvRrr, Ggg, InvGgg, Bbb, InvBbb }
    public enum TevScale { V1, V2, V4 }
    public enum TevKonstSel { Const0, Const1, Const2, Const3, Const4, Const5 }

    [XmlType(Namespace = XmlNames.LayoutEditor)]
    public class Material_CTRTevStage
    {
        public Material_CTRTevStageCombiner rgb = new Material_CTRTevStageCombiner();
        public Material_CTRTevStageCombiner alpha = new Material_CTRTevStageCombiner();
    }

    /// <summary>One combiner: mode of three sources with their operands, then scale.</summary>
    [XmlType(Namespace = XmlNames.LayoutEditor)]
    public class Material_CTRTevStageCombiner
    {
        [XmlAttribute] public TevMode mode;
        [XmlAttribute] public TevScale scale;
        [XmlAttribute] public TevKonstSel konst;
        [XmlAttribute] public bool savePrevReg;
        /// <summary>
        /// Repeated src and op elements are kept in file order, which is the order the combiner
        /// reads its sources.
        /// </summary>
        [XmlElement("src")] public TevSource[] src;
        [XmlElement("op")] public TevOp[] op;
    }

    public enum Compare { Never, Less, LEqual, Equal, NEqual, GEqual, Greater, Always }

    [XmlType(Namespace = XmlNames.LayoutEditor)]
    public class Material_CTRAlphaCompare
    {
        /// <summary>
        /// An absent comp attribute means Always, which lets every fragment pass regardless of ref.
        /// </summary>
        [XmlAttribute] public Compare comp = Compare.Always;
        /// <summary>
        /// The @ prefix lets the C# keyword serve as a field name; the attribute in the file is
        /// ref.
        /// </summary>
        [XmlAttribute("ref")] public float @ref;
    }

    public enum BlendType { None, Blend, Logic }
    public enum BlendFactor { V0, V1, DstClr, InvDstClr, SrcAlpha, InvSrcAlpha, DstAlpha, InvDstAlpha, SrcClr, InvSrcClr }
    public enum BlendOp { Add, Subtract, ReverseSubtract, SelectMin, SelectMax }
    public enum LogicOp { Clear, And, RevAnd, Copy, Set, InvCopy, NoOp, Inv, Nand, Or, Nor, Xor, Equiv, InvAnd, RevOr, InvOr }

    [XmlType(Namespace = XmlNames.LayoutEditor)]
    public class Material_CTRBlendMode
    {
        [XmlAttribute] public BlendType type;
        [XmlAttribute] public BlendFactor srcFactor;
        [XmlAttribute] public BlendFactor dstFactor;
        [XmlAttribute] public BlendOp blendOp;
        [XmlAttribute] public LogicOp logicOp;
    }

    /// <summary>Texel formats of the target GPU, in the order of their binary codes.</summary>
    public enum TexelFormat { L4, A4, L8, A8, LA4, LA8, HILO8, RGB565, RGB8, RGBA5551, RGBA4, RGBA8, ETC1, ETC1A4 }

    [XmlType(Namespace = XmlNames.LayoutEditor)]
    public class TextureFile
    {
        [XmlAttribute] public string imagePath;
        [XmlAttribute] public TexelFormat format;

        /// <summary>The image file name without folder and extension; materials refer to it.</summary>
        public string GetName()
        {
            // Drops folder and extension, for example imagePath "img/bg_01.tga" gives "bg_01"; a
            // null imagePath gives null.
            return Path.GetFileNameWithoutExtension(imagePath);
        }

        public string GetConvertedFileName()
        {
            // For "img/bg_01.tga" this yields "bg_01.bclim", the converted texture's file name.
            return GetName() + ".bclim";
        }
    }

    [XmlType(Namespace = XmlNames.LayoutEditor)]
    public class FontFile
    {
        [XmlAttribute] public string path;

        /// <summary>The font file name without folder and extension; text boxes refer to it.</summary>
        public string GetName()
        {
            // For path "fonts/main.fnt" this gives "main", the name text boxes use in their font
            // attribute.
            return Path.GetFileNameWithoutExtension(path);
        }

        public string GetFileName()
        {
            // Keeps the extension but drops the folder, so "fonts/main.fnt" gives "main.fnt".
            return Path.GetFileName(path);
        }
    }
}
