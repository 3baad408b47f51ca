/*
 * Rewrites template menu layout and animation XML files so their colours, textures, pane
 * visibility and a few animation keys match a Theme, and saves the results under new names.
 * changeLayout is the entry point. For the lower screen and then the upper screen it runs a static
 * step and a dynamic step. Each step loads a layout file and an animation file in turn, points the
 * shared xmlDocument, xmlNSManager and rootElement fields at the loaded document, applies that
 * screen's parameter routine and saves. The parameter routines call small helpers that find
 * elements by name through XPath queries using the "root" prefix and overwrite their attributes in
 * place. setThemeInfo must be called before any conversion, because every routine reads the theme
 * field.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using ThemeMaker.Views;
using System.IO;

namespace ThemeMaker
{
    /// <summary>
    /// Every load replaces the shared document fields, and all helpers read them. The helpers
    /// therefore always act on whichever file was loaded last, so calls that load files on one
    /// instance must not be interleaved.
    /// </summary>
    class LayoutManager
    {
        /// <summary>
        /// Holds the file currently being edited. Each conversion block and each
        /// GetDefaultTextureList call replaces it with a freshly loaded document.
        /// </summary>
        private XmlDocument xmlDocument = null;
        /// <summary>
        /// Rebuilt for every loaded document, because it is created from that document's NameTable.
        /// It binds the "root" prefix that every XPath query here uses.
        /// </summary>
        private XmlNamespaceManager xmlNSManager = null;
        /// <summary>
        /// Starting node for every query. Queries written with "//" search the whole document from
        /// here, while queries without it search only the children of the element they are run on.
        /// </summary>
        private XmlElement rootElement = null;
        /// <summary>
        /// Stays null until setThemeInfo runs. If a conversion starts before that, it throws a
        /// NullReferenceException on the first theme read.
        /// </summary>
        private Theme theme = null;
        
        /// <summary>
        /// Ends in a backslash, so the file names below are appended directly without a separator.
        /// </summary>
        private string layoutFolderPath;

        /// <summary>
        /// Each pair reads a DEMO template and writes an _00 file in the same folder. The templates
        /// are never overwritten, so every run starts again from the unmodified template rather
        /// than from the previous output.
        /// </summary>
        private string inputStaticDClytFilePath;
        private string outputStaticDClytFilePath;
        private string inputStaticDClanFilePath;
        private string outputStaticDClanFilePath;

        /// <summary>
        /// The _play files are the ones handled by the dynamic steps. The files without that suffix
        /// are handled by the static steps.
        /// </summary>
        private string inputDynamicDClytFilePath;
        private string outputDynamicDClytFilePath;
        private string inputDynamicDClanFilePath;
        private string outputDynamicDClanFilePath;

        /// <summary>
        /// The U paths mirror the D paths and are processed by ChangeLayoutParameterU instead of
        /// ChangeLayoutParameterD.
        /// </summary>
        private string inputStaticUClytFilePath;
        private string outputStaticUClytFilePath;
        private string inputStaticUClanFilePath;
        private string outputStaticUClanFilePath;

        private string inputDynamicUClytFilePath;
        private string outputDynamicUClytFilePath;
        private string inputDynamicUClanFilePath;
        private string outputDynamicUClanFilePath;

        /// <summary>
        /// Namespace URI that the "root" prefix resolves to. Elements in the loaded files match the
        /// queries only if they are in this namespace.
        /// </summary>
        private string xmlRootNameSpace;

        /// <summary>
        /// Used as the owner window of every error message box this class shows.
        /// </summary>
        public RootWindow rootWindow = null;

        /// <summary>
        /// レイアウトの値を決めるのに使う定数
        /// </summary>
        public enum eColorType
        {
            /// <summary>
            /// setMaterialColor maps each value to one member of the chosen TemplateColor. ShadowA
            /// is the only value that writes an alpha value; every other value writes RGB. None and
            /// textShadowPosition have no case in that switch, so they write the default Color.
            /// </summary>
            None        ,
            Dark        ,
            Light       ,
            Main        ,
            Grow        ,
            Shadow      ,
            ShadowA     ,
            TextShadow  ,
            TextMain    ,
            TextSelect  ,
            textShadowPosition,
        }

        public enum eSourceType
        {
            /// <summary>
            /// Selects which colour element of a material setMaterialColor writes. Constant0 to
            /// Constant5 are indexes into the material's tevConstReg children in document order.
            /// buffer is its tevColReg child. white and black are the whiteColor and blackColor
            /// children of the material element that has the same name.
            /// </summary>
            None,
            buffer,
            Constant0,
            Constant1,
            Constant2,
            Constant3,
            Constant4,
            Constant5,
            white,
            black,
        }

        /// <summary>
        /// App.tmakeRootPath is read once, here. If it changes later, the paths stored in this
        /// instance do not follow it.
        /// </summary>
        public LayoutManager()
        {
            layoutFolderPath = App.tmakeRootPath + "\\resources\\clyt\\Menu\\layout_out\\";
            
            inputStaticDClytFilePath  = layoutFolderPath + "DummyMenu_D_DEMO.clyt";
            outputStaticDClytFilePath = layoutFolderPath + "DummyMenu_D_00.clyt";

            inputStaticDClanFilePath  = layoutFolderPath + "DummyMenu_D_DEMO.clan";
            outputStaticDClanFilePath = layoutFolderPath + "DummyMenu_D_00.clan";

            inputDynamicDClytFilePath = layoutFolderPath + "DummyMenu_D_DEMO_play.clyt";
            outputDynamicDClytFilePath = layoutFolderPath + "DummyMenu_D_00_play.clyt";

            inputDynamicDClanFilePath = layoutFolderPath + "DummyMenu_D_DEMO_play.clan";
            outputDynamicDClanFilePath = layoutFolderPath + "DummyMenu_D_00_play.clan";

            inputStaticUClytFilePath = layoutFolderPath + "DummyMenu_U_DEMO.clyt";
            outputStaticUClytFilePath = layoutFolderPath + "DummyMenu_U_00.clyt";

            inputStaticUClanFilePath = layoutFolderPath + "DummyMenu_U_DEMO.clan";
            outputStaticUClanFilePath = layoutFolderPath + "DummyMenu_U_00.clan";

            inputDynamicUClytFilePath = layoutFolderPath + "DummyMenu_U_DEMO_play.clyt";
            outputDynamicUClytFilePath = layoutFolderPath + "DummyMenu_U_00_play.clyt";

            inputDynamicUClanFilePath = layoutFolderPath + "DummyMenu_U_DEMO_play.clan";
            outputDynamicUClanFilePath = layoutFolderPath + "DummyMenu_U_00_play.clan";

            xmlRootNameSpace = "http://www.nintendo.co.jp/VALLELIO/LayoutEditor";
        }

        /// <summary>
        /// Must be called before changeLayout. The change flags on the theme (IsFirstConvert,
        /// IsDownChanged, IsUpChanged) are read when changeLayout runs, not when this method is
        /// called.
        /// </summary>
        public void setThemeInfo(Theme _theme)
        {
            theme = _theme;
        }

        /// <summary>
        /// Writes each channel as a decimal string from 0 to 255 and leaves any "a" attribute
        /// untouched. For example, R=255, G=128, B=0 gives r="255", g="128", b="0". A null element
        /// throws a NullReferenceException.
        /// </summary>
        private void SetColorRGB(XmlElement _element, Color _color)
        {
            _element.SetAttribute("r", _color.R.ToString());
            _element.SetAttribute("g", _color.G.ToString());
            _element.SetAttribute("b", _color.B.ToString());
        }

        /// <summary>
        /// Writes only the "a" attribute, so the element's RGB values are kept.
        /// </summary>
        private void SetColorA(XmlElement _element, byte _colorA)
        {
            _element.SetAttribute("a", _colorA.ToString());
        }

        /// <summary>
        /// Writes the attribute named "alpha", which is a different attribute from the "a" that
        /// SetColorA writes.
        /// </summary>
        private void SetColorAlpha(XmlElement _element, byte _colorA)
        {
            _element.SetAttribute("alpha", _colorA.ToString());
        }
                
        /// <summary>
        /// テクスチャパスとテクスチャ名を書き換える。
        /// </summary>
        /// <param name="themeTextureFilePath">テクスチャファイルのパス</param>
        /// <param name="oldTextureName">古いテクスチャ名</param>
        private void ChangeTexture(string themeTextureFilePath, string oldTextureName)
        {
            // Nothing changes unless the path is non-empty and Util.IsExistFile accepts it. An
            // empty theme image name therefore leaves the template's dummy texture in place.
            if (themeTextureFilePath != "" && Util.IsExistFile(themeTextureFilePath))
            {
                // textureFile entries are matched by a substring test on oldTextureName + ".tga".
                // Any imagePath containing that text gets the new full path, wherever the file
                // sits and whatever comes before the name.
                XmlNodeList textureList = rootElement.SelectNodes("//root:textureFile", xmlNSManager);
                for (int i = 0; i < textureList.Count; ++i)
                {
                    XmlElement xmlTexture = (XmlElement)textureList[i];
                    // For example, with oldTextureName "BgDummy_400", an imagePath ending in
                    // "\BgDummy_400.tga" is replaced with the theme's full file path.
                    if (xmlTexture.GetAttribute("imagePath").Contains(oldTextureName + ".tga"))
                    {
                        xmlTexture.SetAttribute("imagePath", themeTextureFilePath);
                    }
                }

                // The reference name is the new file name without its folder or extension. For a
                // path "C:\t\mybg.tga", this gives "mybg".
                string textureName = Path.GetFileNameWithoutExtension(themeTextureFilePath);

                // texMap and refRes entries must equal oldTextureName exactly, unlike the
                // substring match used on textureFile. Each of them is renamed to the new base
                // name so it points at the replaced texture.
                XmlNodeList texMapList = rootElement.SelectNodes("//root:texMap", xmlNSManager);
                for (int i = 0; i < texMapList.Count; ++i)
                {
                    XmlElement xmlTexMap = (XmlElement)texMapList[i];
                    if (xmlTexMap.GetAttribute("imageName") == oldTextureName)
                    {
                        xmlTexMap.SetAttribute("imageName", textureName);
                    }
                }

                XmlNodeList refResList = rootElement.SelectNodes("//root:refRes", xmlNSManager);
                for (int i = 0; i < refResList.Count; ++i)
                {
                    XmlElement xmlRef = (XmlElement)refResList[i];
                    if (xmlRef.GetAttribute("name") == oldTextureName)
                    {
                        xmlRef.SetAttribute("name", textureName);
                    }
                }
            }
        }

        /// <summary>
        /// 指定されたペインの表示/非表示を書き換える。
        /// </summary>
        /// <param name="paneName">ペイン名</param>
        /// <param name="visibleStr">visible書き込む文字列</param>
        private void ChangeVisible(string paneName, string visibleStr )
        {
            // Only the first pane whose name attribute matches exactly is changed. The name is
            // placed inside single quotes in the XPath, so it must not contain a single quote. If
            // no pane matches, the method does nothing.
            XmlElement pane = (XmlElement)rootElement.SelectSingleNode("//root:pane[@name='"+paneName+"']", xmlNSManager);
            if (pane != null)
            {
                // The string is written as given. Callers pass "true" or "false".
                pane.SetAttribute("visible", visibleStr);
            }            
        }

        private void setAnimParamAll(string animContentName, string targetName, string value)
        {
            // Looks up the animation by name anywhere in the document, then looks for its
            // visibility target only among that animation's direct children.
            XmlElement animContent = (XmlElement)rootElement.SelectSingleNode("//root:animContent[@name='"+animContentName+"']", xmlNSManager);
            if (animContent != null)
            {
                XmlElement animTarget = (XmlElement)animContent.SelectSingleNode("root:animVisibilityTarget[@target='"+targetName+"']", xmlNSManager);
                if (animTarget != null)
                {
                    // Every key of the target receives the same value, which flattens the whole
                    // visibility track to one constant.
                    XmlNodeList keyNodeList = animTarget.SelectNodes("root:key", xmlNSManager);
                    for (int n = 0; n < keyNodeList.Count; ++n)
                    {
                        XmlElement key = (XmlElement)keyNodeList[n];
                        key.SetAttribute("value", value);
                    }
                }
            }
        }

        private void setMaterialAlpha(string targetMaterialName, eSourceType sourceType, int alphaVal)
        {
            // Converts a percentage to a byte with integer division. For example, 50 gives
            // 50*255/100 = 12750/100 = 127, 100 gives 255, and 0 gives 0. The expected input range
            // is 0 to 100.
            byte alpha = (byte)(alphaVal * 255 / 100);

            XmlElement material = (XmlElement)rootElement.SelectSingleNode("//root:materialCtr[@name='" + targetMaterialName + "']", xmlNSManager);
            if (material != null)
            {
                XmlElement colorElement = null;
                // Only the Constant1, Constant2 and Constant5 registers are selected here, using
                // the same document-order indexing as setMaterialColor.
                if(sourceType == eSourceType.Constant1)
                {
                    XmlNodeList constNodeList = material.SelectNodes("root:tevConstReg", xmlNSManager);
                    colorElement = (XmlElement)constNodeList[1];
                }
                if(sourceType == eSourceType.Constant2)
                {
                    XmlNodeList constNodeList = material.SelectNodes("root:tevConstReg", xmlNSManager);
                    colorElement = (XmlElement)constNodeList[2];
                }
                if(sourceType == eSourceType.Constant5)
                {
                    XmlNodeList constNodeList = material.SelectNodes("root:tevConstReg", xmlNSManager);
                    colorElement = (XmlElement)constNodeList[5];
                }
                // Sets only the alpha of the chosen register, so a colour written earlier by
                // setMaterialColor keeps its RGB values.
                SetColorA(colorElement, alpha);
            }
       }

        /// <summary>
        /// Shorthand for the common case where the material has the same name as the pane.
        /// </summary>
        private void setMaterialColor(string targetPaneName, Theme.eUIType uiType, eColorType colorType, eSourceType sourceType)
        {
            setMaterialColor(targetPaneName, targetPaneName, uiType, colorType, sourceType);
        }

        private void setMaterialColor(string targetPaneName, string targetMaterialName, Theme.eUIType uiType, eColorType colorType, eSourceType sourceType)
        {
            // PetitSet, ScaleButton and any type without a case keep this freshly constructed
            // TemplateColor.
            TemplateColor color = new TemplateColor();
            switch(uiType)
            {
                case Theme.eUIType.DownBG                 :  color = theme.DownBgColor;                 break;
                // The colour and image variants of the banner background both take their colour
                // from UpBgPatternColor.
                case Theme.eUIType.BannerBGColor          :  color = theme.UpBgPatternColor;            break;
                case Theme.eUIType.BannerBGImage          :  color = theme.UpBgPatternColor;            break;
                case Theme.eUIType.IconPlate              :  color = theme.IconPlateColor;              break;
                case Theme.eUIType.Camera                 :  color = theme.CameraColor;                 break;
                case Theme.eUIType.BannerText             :  color = theme.BannerTextColor;             break;
                case Theme.eUIType.LRBase                 :  color = theme.LRButtonBaseColor;           break;
                case Theme.eUIType.LRArrow                :  color = theme.LRButtonArrowColor;          break;
                case Theme.eUIType.Bottom                 :  color = theme.BottomButtonColor;           break;
                case Theme.eUIType.BottomQuit             :  color = theme.BottomButtonQuitColor;       break;
                case Theme.eUIType.IconBase               :  color = theme.IconBaseColor;               break;
                case Theme.eUIType.IconBaseInFolder       :  color = theme.IconBaseInFolderColor;       break;
                case Theme.eUIType.Cursor                 :  color = theme.CursorColor;                 break;
                case Theme.eUIType.PetitSet               :  break;
                case Theme.eUIType.ScaleButton            :  break;
                case Theme.eUIType.SettingButtonPict      :  color = theme.SettingButtonPictColor;      break;
                case Theme.eUIType.SettingButtonBase      :  color = theme.SettingButtonBaseColor;      break;
                case Theme.eUIType.Folder                 :  color = theme.FolderColor;                 break;
                case Theme.eUIType.FolderPlate            :  color = theme.FolderPlateNormalColor;      break;
                case Theme.eUIType.FolderBackBtn          :  color = theme.FolderPlateCloseColor;       break;
                case Theme.eUIType.FolderBanner           :  color = theme.FolderImageColor;            break;
                case Theme.eUIType.TitleBalloon           :  color = theme.TitleBalloonColor;           break;
            }
            
            Color setColor = new Color();
            // setA is used only when colorType is ShadowA. For every other type, setColor is used
            // instead.
            byte setA = 0;
            switch(colorType)
            {
                case eColorType.Dark      : setColor = color.DarkColor;  break;
                case eColorType.Main      : setColor = color.MainColor;  break;
                case eColorType.Light     : setColor = color.LightColor; break;
                case eColorType.Shadow    : setColor = color.ShadowColor;break;
                case eColorType.ShadowA   : setA = color.ShadowA;        break;
                case eColorType.Grow      : setColor = color.GrowColor;  break;
                case eColorType.TextShadow: setColor = color.TextShadowColor;  break;
                case eColorType.TextMain  : setColor = color.TextMainColor;    break;
                case eColorType.TextSelect: setColor = color.TextSelectColor;  break;
            }

            // The lookup goes by material name on materialCtr elements. If no material matches,
            // nothing is written.
            XmlElement material = (XmlElement)rootElement.SelectSingleNode("//root:materialCtr[@name='"+targetMaterialName+"']", xmlNSManager);
            if (material != null)
            {
                XmlElement colorElement = null;

                // Exactly one branch picks the destination element. A sourceType of None matches
                // no branch, leaving colorElement null.
                if( sourceType == eSourceType.Constant0 )
                {
                    XmlNodeList constNodeList = material.SelectNodes("root:tevConstReg", xmlNSManager);
                    colorElement = (XmlElement)constNodeList[0];
                }
                else if (sourceType == eSourceType.Constant1)
                {
                    XmlNodeList constNodeList = material.SelectNodes("root:tevConstReg", xmlNSManager);
                    colorElement = (XmlElement)constNodeList[1];
                }
                else if (sourceType == eSourceType.Constant2)
                {
                    XmlNodeList constNodeList = material.SelectNodes("root:tevConstReg", xmlNSManager);
                    colorElement = (XmlElement)constNodeList[2];
                }
                else if (sourceType == eSourceType.Constant3)
                {
                    XmlNodeList constNodeList = material.SelectNodes("root:tevConstReg", xmlNSManager);
                    colorElement = (XmlElement)constNodeList[3];
                }
                else if (sourceType == eSourceType.Constant4)
                {
                    XmlNodeList constNodeList = material.SelectNodes("root:tevConstReg", xmlNSManager);
                    colorElement = (XmlElement)constNodeList[4];
                }
                else if (sourceType == eSourceType.Constant5)
                {
                    XmlNodeList constNodeList = material.SelectNodes("root:tevConstReg", xmlNSManager);
                    colorElement = (XmlElement)constNodeList[5];
                }
                else if (sourceType == eSourceType.buffer)
                {
                    XmlElement bufferElement = (XmlElement)material.SelectSingleNode("root:tevColReg", xmlNSManager);
                    colorElement = bufferElement;
                }
                else if(sourceType == eSourceType.white)
                {
                    // white and black are read from the material element with the same name, not
                    // from the materialCtr found above. The materialCtr lookup only decides
                    // whether this branch runs at all.
                    XmlElement matElement = (XmlElement)rootElement.SelectSingleNode("//root:material[@name='"+targetMaterialName+"']", xmlNSManager);
                    XmlElement whiteElement = (XmlElement)matElement.SelectSingleNode("root:whiteColor", xmlNSManager);
                    colorElement = whiteElement;
                }
                else if(sourceType == eSourceType.black)
                {
                    XmlElement matElement = (XmlElement)rootElement.SelectSingleNode("//root:material[@name='"+targetMaterialName+"']", xmlNSManager);
                    XmlElement blackElement = (XmlElement)matElement.SelectSingleNode("root:blackColor", xmlNSManager);
                    colorElement = blackElement;
                }

                // For ShadowA, only "a" is written, so a shadow's RGB and its alpha can be set by
                // two separate calls without overwriting each other.
                if(colorType == eColorType.ShadowA)
                {
                    SetColorA(colorElement, setA);
                }
                else
                {
                    SetColorRGB(colorElement, setColor);
                }
            }
            else
            {
            }
        }
        
        /// <summary>
        /// StaticLayout用の色設定方式です。
        /// DarkMainLightの設定を書き換えます。
        /// </summary>
        /// <param name="targetPaneName"></param>
        /// <param name="uiType"></param>
        private void setMaterialColorDarkMainLight(string targetPaneName, Theme.eUIType uiType)
        {
            // Uses the pane name as the material name.
            setMaterialColorDarkMainLight(targetPaneName, targetPaneName, uiType);
        }

        /// <param name="targetPaneName"></param>
        /// <param name="targetMaterialName">TextPaneの場合は、LT or C を指定</param>
        /// <param name="uiType"></param>
        private void setMaterialColorDarkMainLight(string targetPaneName, string targetMaterialName, Theme.eUIType uiType)
        {
            // Colours stay at their default value for any uiType without a case, including
            // PetitSet, DownBG and TitleBalloon.
            Color darkColor = new Color();
            Color mainColor = new Color();
            Color lightColor = new Color();
            switch(uiType)
            {
                case Theme.eUIType.LRBase     : darkColor = theme.LRButtonBaseColor.DarkColor;  mainColor = theme.LRButtonBaseColor.MainColor;  lightColor = theme.LRButtonBaseColor.LightColor;  break;
                case Theme.eUIType.LRArrow    : darkColor = theme.LRButtonArrowColor.DarkColor; mainColor = theme.LRButtonArrowColor.MainColor; lightColor = theme.LRButtonArrowColor.LightColor; break;
                case Theme.eUIType.IconPlate  : darkColor = theme.IconPlateColor.DarkColor;     mainColor = theme.IconPlateColor.MainColor;     lightColor = theme.IconPlateColor.LightColor;     break;

                case Theme.eUIType.Bottom      : darkColor = theme.BottomButtonColor.DarkColor;      mainColor = theme.BottomButtonColor.MainColor;      lightColor = theme.BottomButtonColor.LightColor;      break;
                case Theme.eUIType.BottomQuit  : darkColor = theme.BottomButtonQuitColor.DarkColor;  mainColor = theme.BottomButtonQuitColor.MainColor;  lightColor = theme.BottomButtonQuitColor.LightColor;  break;

                case Theme.eUIType.IconBase         : darkColor = theme.IconBaseColor.DarkColor;          mainColor = theme.IconBaseColor.MainColor;          lightColor = theme.IconBaseColor.LightColor;          break;
                case Theme.eUIType.IconBaseInFolder : darkColor = theme.IconBaseInFolderColor.DarkColor;  mainColor = theme.IconBaseInFolderColor.MainColor;  lightColor = theme.IconBaseInFolderColor.LightColor;  break;
                case Theme.eUIType.Cursor           : darkColor = theme.CursorColor.DarkColor;            mainColor = theme.CursorColor.MainColor;            lightColor = theme.CursorColor.LightColor;            break;

                case Theme.eUIType.PetitSet             : break;
                case Theme.eUIType.SettingButtonPict    : darkColor = theme.SettingButtonPictColor.DarkColor; mainColor = theme.SettingButtonPictColor.MainColor; lightColor = theme.SettingButtonPictColor.LightColor; break;
                case Theme.eUIType.SettingButtonBase    : darkColor = theme.SettingButtonBaseColor.DarkColor; mainColor = theme.SettingButtonBaseColor.MainColor; lightColor = theme.SettingButtonBaseColor.LightColor; break;

                case Theme.eUIType.Folder               : darkColor = theme.FolderColor.DarkColor;          mainColor = theme.FolderColor.MainColor;          lightColor = theme.FolderColor.LightColor;          break;
                case Theme.eUIType.FolderPlate          : darkColor = theme.FolderPlateNormalColor.DarkColor; mainColor = theme.FolderPlateNormalColor.MainColor; lightColor = theme.FolderPlateNormalColor.LightColor; break;
                case Theme.eUIType.FolderBackBtn        : darkColor = theme.FolderPlateCloseColor.DarkColor;  mainColor = theme.FolderPlateCloseColor.MainColor;  lightColor = theme.FolderPlateCloseColor.LightColor;  break;
                case Theme.eUIType.FolderBanner         : darkColor = theme.FolderImageColor.DarkColor;     mainColor = theme.FolderImageColor.MainColor;     lightColor = theme.FolderImageColor.LightColor;     break;
            }

            XmlElement material = (XmlElement)rootElement.SelectSingleNode("//root:materialCtr[@name='" + targetMaterialName + "']", xmlNSManager);
            if (material != null)
            {
                XmlElement darkElement = null;
                XmlElement mainElement = null;
                XmlElement lightElement = null;

                // The Dark, Main and Light colours are spread over three registers: Dark goes to
                // tevColReg, Main to tevConstReg[1], and Light to tevConstReg[0]. Higher constant
                // registers are left as they were.
                XmlElement bufferElement = (XmlElement)material.SelectSingleNode("root:tevColReg", xmlNSManager);
                XmlNodeList constNodeList = material.SelectNodes("root:tevConstReg", xmlNSManager);

                lightElement = (XmlElement)constNodeList[0];
                mainElement = (XmlElement)constNodeList[1];
                darkElement = bufferElement;
                
                SetColorRGB(darkElement, darkColor);
                SetColorRGB(mainElement, mainColor);
                SetColorRGB(lightElement, lightColor);
            }
            else
            {
            }
        }

        private void setMaterialColorOnlyTextShadowPosition(string targetPaneName, Theme.eUIType uiType)
        {
            // Only Bottom, BottomQuit and FolderBackBtn have a theme value. Any other type still
            // writes y = 0.
            double textShadowPositionY = 0.0;
            if(uiType == Theme.eUIType.Bottom)
            {
                textShadowPositionY = theme.BottomButtonColor.TextShadowPosition;
            }
            else if(uiType == Theme.eUIType.BottomQuit)
            {
                textShadowPositionY = theme.BottomButtonQuitColor.TextShadowPosition;
            }
            else if(uiType == Theme.eUIType.FolderBackBtn)
            {
                textShadowPositionY = theme.FolderPlateCloseColor.TextShadowPosition;
            }

            // Moves the pane by rewriting the y attribute of its translate child. x and z are left
            // as they are.
            XmlElement pane = (XmlElement)rootElement.SelectSingleNode("//root:pane[@name='" + targetPaneName + "']", xmlNSManager);
            if(pane != null)
            {
                XmlElement translate = (XmlElement)pane.SelectSingleNode("root:translate", xmlNSManager);
                translate.SetAttribute("y", textShadowPositionY.ToString());
            }
        }

        /// <summary>
        /// keywordを含む名前のpaneタグを削除します。
        /// </summary>
        /// <param name="keyword">ペイン名に含まれているキーワード</param>
        private void deletePaneElement(string keyword)
        {
            // Despite the summary, the pane name must match exactly, not merely contain the
            // keyword. Only the first match is removed, along with everything nested inside it. A
            // missing pane is ignored.
            XmlElement pane = (XmlElement)rootElement.SelectSingleNode("//root:pane[@name='" + keyword + "']", xmlNSManager);
            if (pane != null)
            {
                XmlNode paneParent = pane.ParentNode;
                paneParent.RemoveChild(pane);
            }
        }

        /// <summary>
        /// Same as deletePaneElement, but removes a paneTree element, which means the hierarchy
        /// entry and all its children.
        /// </summary>
        private void deletePaneTreeElement(string keyword)
        {
            XmlElement pane = (XmlElement)rootElement.SelectSingleNode("//root:paneTree[@name='" + keyword + "']", xmlNSManager);
            if (pane != null)
            {
                XmlNode paneParent = pane.ParentNode;
                paneParent.RemoveChild(pane);
            }
        }

        /// <summary>
        /// メニュー[上Lyt]設定情に応じて、レイアウトを変更する
        /// </summary>
        /// <returns></returns>
        private bool ChangeStaticLayoutU()
        {
            // 静的レイアウトの変更
            try {
                // The stopwatch only times the conversion for the console message.
                System.Diagnostics.Stopwatch sw1 = new System.Diagnostics.Stopwatch();
                sw1.Start();
                // A fresh document is created for each file, so no edits carry over from the
                // previous file. Setting XmlResolver to null stops external resources referenced
                // by the file from being resolved during load.
                xmlDocument = new XmlDocument();
                xmlDocument.XmlResolver = null;
                xmlDocument.Load(inputStaticUClytFilePath);
                xmlNSManager = new XmlNamespaceManager(xmlDocument.NameTable);
                xmlNSManager.AddNamespace("root", xmlRootNameSpace);
                rootElement = xmlDocument.DocumentElement;
                
                // The parameter routine must run after the three shared fields have been reset,
                // because every helper it calls queries rootElement through xmlNSManager.
                ChangeLayoutParameterU();

                // The edited document is written to the _00 path. The template it was read from
                // stays unchanged.
                xmlDocument.Save(outputStaticUClytFilePath);
                sw1.Stop();

                Console.WriteLine("menu_u clyt 変換時間(ms) = {0}", sw1.ElapsedMilliseconds);
            }
            catch (Exception e)
            {
                MessageBox.Show(rootWindow, e.ToString(), Properties.Resources.Dialog_Err_Header);
                return false;
            }

            // 静的開閉アニメーションファイルの変更
            try {
                // The animation file gets the same parameter routine as the layout file.
                // ChangeVisible, the material colour helpers and the delete helpers do nothing
                // when their named element is absent, which lets one routine serve both file
                // kinds.
                System.Diagnostics.Stopwatch sw1 = new System.Diagnostics.Stopwatch();
                sw1.Start();
                xmlDocument = new XmlDocument();
                xmlDocument.XmlResolver = null;
                xmlDocument.Load(inputStaticUClanFilePath);
                xmlNSManager = new XmlNamespaceManager(xmlDocument.NameTable);
                xmlNSManager.AddNamespace("root", xmlRootNameSpace);
                rootElement = xmlDocument.DocumentElement;
                
                ChangeLayoutParameterU();

                xmlDocument.Save(outputStaticUClanFilePath);
                sw1.Stop();

                Console.WriteLine("menu_u clan 変換時間(ms) = {0}", sw1.ElapsedMilliseconds);
            }
            catch (Exception e)
            {
                MessageBox.Show(rootWindow, e.ToString(), Properties.Resources.Dialog_Err_Header);
                return false;
            }

            return true;
        }

        /// <summary>
        /// 動的レイアウトの変更
        /// </summary>
        /// <returns></returns>
        private bool ChangeDynamicLayoutU()
        {
            // 動的レイアウトの変更
            try {
                // Same load, edit and save sequence as the static step, applied to the _play
                // layout file.
                System.Diagnostics.Stopwatch sw1 = new System.Diagnostics.Stopwatch();
                sw1.Start();
                xmlDocument = new XmlDocument();
                xmlDocument.XmlResolver = null;
                xmlDocument.Load(inputDynamicUClytFilePath);
                xmlNSManager = new XmlNamespaceManager(xmlDocument.NameTable);
                xmlNSManager.AddNamespace("root", xmlRootNameSpace);
                rootElement = xmlDocument.DocumentElement;
                
                ChangeLayoutParameterU();

                xmlDocument.Save(outputDynamicUClytFilePath);
                sw1.Stop();

                Console.WriteLine("menu_anim_u clyt 変換時間(ms) = {0}", sw1.ElapsedMilliseconds);
            }
            catch (Exception e)
            {
                MessageBox.Show(rootWindow, e.ToString(), Properties.Resources.Dialog_Err_Header);
                return false;
            }

            // 動的開閉アニメーションファイルの変更
            try {
                // The dynamic animation file is handled last. If it fails, the dynamic layout file
                // saved just before it stays updated.
                System.Diagnostics.Stopwatch sw1 = new System.Diagnostics.Stopwatch();
                sw1.Start();
                xmlDocument = new XmlDocument();
                xmlDocument.XmlResolver = null;
                xmlDocument.Load(inputDynamicUClanFilePath);
                xmlNSManager = new XmlNamespaceManager(xmlDocument.NameTable);
                xmlNSManager.AddNamespace("root", xmlRootNameSpace);
                rootElement = xmlDocument.DocumentElement;
                
                ChangeLayoutParameterU();

                xmlDocument.Save(outputDynamicUClanFilePath);
                sw1.Stop();

                Console.WriteLine("menu_anim_u clan 変換時間(ms) = {0}", sw1.ElapsedMilliseconds);
            }
            catch (Exception e)
            {
                MessageBox.Show(rootWindow, e.ToString(), Properties.Resources.Dialog_Err_Header);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Applies the upper-screen settings. Each group is gated by its own theme option, and a
        /// group whose option is off is left exactly as it is in the template.
        /// </summary>
        private void ChangeLayoutParameterU()
        {
            // For any background type other than None, all five background groups are hidden
            // first. The branch for the chosen type then shows only the groups it needs.
            if(theme.UpBgType != eUpBgImageType.None)
            {
                ChangeVisible("N_Bg_U_00"   , "false");
                ChangeVisible("N_BgS_U_00"  , "false");
                ChangeVisible("N_BannerBgD_00", "false");
                ChangeVisible("N_scroll_01" , "false");
                ChangeVisible("N_scroll_02" , "false");

                if(theme.UpBgType == eUpBgImageType.Wallpaper)
                {
                    // Fix shows a single static image. Its texture replaces the "BgDummy_400"
                    // placeholder.
                    if(theme.UpBgImageSizeType == eBgImageSizeType.Fix)
                    {
                        ChangeTexture(theme.UpBgFixSizeImageName  , "BgDummy_400");
                        ChangeVisible("N_Bg_U_00"    , "true");
                    }
                    else if(theme.UpBgImageSizeType == eBgImageSizeType.Panorama)
                    {
                        ChangeTexture(theme.UpBgPanoramaSizeImageName, "BgSlideDmy");
                        // The movement type picks the scroll group, N_scroll_01 for Normal or
                        // N_scroll_02 for Float. Any other movement type leaves both scroll groups
                        // hidden.
                        if (theme.UpBgSlidePanoramaMoveType == eBgMoveType.Normal)
                        {
                            ChangeVisible("N_BgS_U_00"    , "true");
                            ChangeVisible("N_scroll_01"    , "true");
                        }
                        else if (theme.UpBgSlidePanoramaMoveType == eBgMoveType.Float)
                        {
                            ChangeVisible("N_BgS_U_00"    , "true");
                            ChangeVisible("N_scroll_02"    , "true");
                        }
                    }

                    // For a wallpaper background, the N_Banner_01 group is also hidden.
                    ChangeVisible("N_Banner_01"    , "false");

                }else if(theme.UpBgType == eUpBgImageType.Pattern)
                {
                    ChangeVisible("N_BannerBgD_00", "true");
                    // The texture is replaced only when the theme reports that a pattern image is
                    // in use. Otherwise the template pattern stays.
                    if (theme.isUseUpBgPattern())
                    {
                        ChangeTexture(theme.UpBgPatternImageName1, "BG_64D_00");
                    }
                    // The pattern's tint goes to the colour buffer. Constant1 and Constant2 then
                    // receive the percentage alphas from the theme.
                    setMaterialColor("P_BannerBgD_00", Theme.eUIType.BannerBGImage, eColorType.Main, eSourceType.buffer);
                    setMaterialAlpha("P_BannerBgD_00", eSourceType.Constant1, theme.BannerBgAlphaVal);
                    setMaterialAlpha("P_BannerBgD_00", eSourceType.Constant2, theme.BannerBgGradAlphaVal);
                    // The second pattern layer is switched on or off through Constant5's alpha:
                    // 100% gives 255, which is fully shown, and 0 gives 0, which is hidden.
                    if(theme.BannerBgUse2PatternImage == eCommonType.Use)
                    {
                        if(theme.isUseUpBgPatternUse2())
                        {
                            ChangeTexture(theme.UpBgPatternImageName2, "BG_64D_01");
                        }
                        setMaterialAlpha("P_BannerBgD_00", eSourceType.Constant5, 100);
                    }
                    else
                    {
                        setMaterialAlpha("P_BannerBgD_00", eSourceType.Constant5, 0);
                    }

                }else if(theme.UpBgType == eUpBgImageType.Color)
                {
                    // The Color type uses the same banner material and alpha registers as Pattern,
                    // but replaces no texture and leaves Constant5 alone.
                    ChangeVisible("N_BannerBgD_00","true");
                    setMaterialColor("P_BannerBgD_00", Theme.eUIType.BannerBGColor, eColorType.Main, eSourceType.buffer);
                    setMaterialAlpha("P_BannerBgD_00", eSourceType.Constant1, theme.BannerBgAlphaVal);
                    setMaterialAlpha("P_BannerBgD_00", eSourceType.Constant2, theme.BannerBgGradAlphaVal);
                }
            }
            else
            {
                // With no background type, the banner background group is shown with its template
                // colours.
                ChangeVisible("N_BannerBgD_00", "true");
            }

            // Main and Light colours go to the buffer and to Constant0 of the camera base. The
            // shadow pane gets its RGB and its alpha in two calls on the same buffer, and TextMain
            // tints the pictogram and text panes.
            if (theme.CameraType == eCommonType.Use)
            {
                setMaterialColor("P_CamBase_00"     , Theme.eUIType.Camera, eColorType.Main      , eSourceType.buffer   );
                setMaterialColor("P_CamBase_00"     , Theme.eUIType.Camera, eColorType.Light     , eSourceType.Constant0);
                setMaterialColor("P_CamBaseS_00"    , Theme.eUIType.Camera, eColorType.Shadow    , eSourceType.buffer   );
                setMaterialColor("P_CamBaseS_00"    , Theme.eUIType.Camera, eColorType.ShadowA    , eSourceType.buffer   );
                setMaterialColor("P_PictCam_00"     , Theme.eUIType.Camera, eColorType.TextMain  , eSourceType.buffer   );
                setMaterialColor("P_PictCam_01"     , Theme.eUIType.Camera, eColorType.TextMain  , eSourceType.buffer   );
                setMaterialColor("P_PictL_00"       , Theme.eUIType.Camera, eColorType.TextMain  , eSourceType.buffer   );
                setMaterialColor("P_PictL_01"       , Theme.eUIType.Camera, eColorType.TextMain  , eSourceType.buffer   );
                setMaterialColor("P_PictR_00"       , Theme.eUIType.Camera, eColorType.TextMain  , eSourceType.buffer   );
                setMaterialColor("P_Plus_00"        , Theme.eUIType.Camera, eColorType.TextMain  , eSourceType.buffer   );
                setMaterialColor("T_CamText_00"     , Theme.eUIType.Camera, eColorType.TextMain  , eSourceType.white    );
                setMaterialColor("P_BnrText_00"     , Theme.eUIType.BannerText,     eColorType.Main,      eSourceType.Constant0);
                setMaterialColor("T_BnrText_00"     , Theme.eUIType.BannerText,     eColorType.TextMain,  eSourceType.white    );
            }            
            
            // The dummy folder banner takes either the Folder colours or the FolderBanner colours.
            // Any other folder type leaves the material unchanged.
            if(theme.FolderType == eFolderType.Color)
            {
                setMaterialColorDarkMainLight("P_DmyFBanner_00" , Theme.eUIType.Folder);
            }
            else if(theme.FolderType == eFolderType.Image)
            {
                setMaterialColorDarkMainLight("P_DmyFBanner_00" , Theme.eUIType.FolderBanner);
            }

            // Same pattern as above for the second dummy banner, using IconBase or
            // IconBaseInFolder colours.
            if(theme.IconBaseType == eIconBaseType.Color)
            {
                setMaterialColorDarkMainLight("P_DmyFBanner_01" , Theme.eUIType.IconBase);
            }
            else if(theme.IconBaseType == eIconBaseType.Image)
            {
                setMaterialColorDarkMainLight("P_DmyFBanner_01" , Theme.eUIType.IconBaseInFolder);
            }
        }

        /// <summary>
        /// Runs the static step before the dynamic step and stops at the first one that fails.
        /// </summary>
        private bool ChangeLayoutU()
        {
            // XMLファイルの読み込みの設定を行います
            // XMLファイルに含まれてる不要な改行やタブを無視します
            XmlReaderSettings readerSettings = new XmlReaderSettings();
            readerSettings.IgnoreComments = true;
            readerSettings.IgnoreWhitespace = true;
            
            // The dynamic step is skipped if the static step fails.
            if(ChangeStaticLayoutU() == false)
            {
                return false;
            }
            
            if(ChangeDynamicLayoutU() == false)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Lower-screen counterpart of ChangeStaticLayoutU, using ChangeLayoutParameterD.
        /// </summary>
        private bool ChangeStaticLayoutD()
        {
            // 静的レイアウトの変更
            try {
                System.Diagnostics.Stopwatch sw1 = new System.Diagnostics.Stopwatch();
                sw1.Start();
                xmlDocument = new XmlDocument();
                xmlDocument.XmlResolver = null;
                xmlDocument.Load(inputStaticDClytFilePath);
                xmlNSManager = new XmlNamespaceManager(xmlDocument.NameTable);
                xmlNSManager.AddNamespace("root", xmlRootNameSpace);
                rootElement = xmlDocument.DocumentElement;

                ChangeLayoutParameterD();

                xmlDocument.Save(outputStaticDClytFilePath);
                sw1.Stop();

                Console.WriteLine("menu_d clyt 変換時間(ms) = {0}", sw1.ElapsedMilliseconds);
            }
            catch (Exception e)
            {
                MessageBox.Show(rootWindow, e.ToString(), Properties.Resources.Dialog_Err_Header);
                return false;
            }

            // 静的開閉アニメーションファイルの変更
            try {
                System.Diagnostics.Stopwatch sw1 = new System.Diagnostics.Stopwatch();
                sw1.Start();
                xmlDocument = new XmlDocument();
                xmlDocument.XmlResolver = null;
                xmlDocument.Load(inputStaticDClanFilePath);
                xmlNSManager = new XmlNamespaceManager(xmlDocument.NameTable);
                xmlNSManager.AddNamespace("root", xmlRootNameSpace);
                rootElement = xmlDocument.DocumentElement;
                
                ChangeLayoutParameterD();

                xmlDocument.Save(outputStaticDClanFilePath);
                sw1.Stop();

                Console.WriteLine("menu_d clan 変換時間(ms) = {0}", sw1.ElapsedMilliseconds);
            }
            catch (Exception e)
            {
                MessageBox.Show(rootWindow, e.ToString(), Properties.Resources.Dialog_Err_Header);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Lower-screen counterpart of ChangeDynamicLayoutU. It differs only in running the
        /// parapara animation edit on the animation file.
        /// </summary>
        private bool ChangeDynamicLayoutD()
        {
            // 動的レイアウトの変更
            try {
                System.Diagnostics.Stopwatch sw1 = new System.Diagnostics.Stopwatch();
                sw1.Start();
                xmlDocument = new XmlDocument();
                xmlDocument.XmlResolver = null;
                xmlDocument.Load(inputDynamicDClytFilePath);
                xmlNSManager = new XmlNamespaceManager(xmlDocument.NameTable);
                xmlNSManager.AddNamespace("root", xmlRootNameSpace);
                rootElement = xmlDocument.DocumentElement;
                
                ChangeLayoutParameterD();

                xmlDocument.Save(outputDynamicDClytFilePath);
                sw1.Stop();

                Console.WriteLine("menu_anim_d clyt 変換時間(ms) = {0}", sw1.ElapsedMilliseconds);
            }
            catch (Exception e)
            {
                MessageBox.Show(rootWindow, e.ToString(), Properties.Resources.Dialog_Err_Header);
                return false;
            }

            // 動的開閉アニメーションファイルの変更
            try {
                System.Diagnostics.Stopwatch sw1 = new System.Diagnostics.Stopwatch();
                sw1.Start();
                xmlDocument = new XmlDocument();
                xmlDocument.XmlResolver = null;
                xmlDocument.Load(inputDynamicDClanFilePath);
                xmlNSManager = new XmlNamespaceManager(xmlDocument.NameTable);
                xmlNSManager.AddNamespace("root", xmlRootNameSpace);
                rootElement = xmlDocument.DocumentElement;
                
                ChangeLayoutParameterD();
				// Runs after the parameter routine and only on the dynamic animation file, because
				// that is the file this step loads the N_scroll_03 animation from.
				ChangeLayoutDParaparaAnimation();

                xmlDocument.Save(outputDynamicDClanFilePath);
                sw1.Stop();

                Console.WriteLine("menu_anim_d clan 変換時間(ms) = {0}", sw1.ElapsedMilliseconds);
            }
            catch (Exception e)
            {
                MessageBox.Show(rootWindow, e.ToString(), Properties.Resources.Dialog_Err_Header);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Acts only for a Wallpaper background with the Parapara size type and the Type2
        /// animation. In every other case, the template keys are kept.
        /// </summary>
        private void ChangeLayoutDParaparaAnimation()
        {
            if( (theme.DownBgType == eDownBgImageType.Wallpaper) &&
                (theme.DownBgImageSizeType == eBgImageSizeType.Parapara) )
            {
                if(theme.DownBgSlideParaparaAnimType == eBgParaparaAnimType.Type2)
                {
                    XmlElement animContent = (XmlElement)rootElement.SelectSingleNode("//root:animContent[@name='N_scroll_03']", xmlNSManager);
                    if (animContent != null)
                    {
                        // Only the first SRT target of the animation is edited.
                        XmlElement animationPaneT = (XmlElement)animContent.SelectSingleNode("root:animPaneSRTTarget", xmlNSManager);
                        if (animationPaneT != null)
                        {
                            XmlNodeList keyNodeList = animationPaneT.SelectNodes("root:key", xmlNSManager);
                            XmlElement key = null;
                            for(int i = 0; i<keyNodeList.Count; ++i)
                            {
                                key = (XmlElement)keyNodeList[i];
                                int distValue = 0;
                                // Keys are rewritten in repeating groups of eight: 0, 0, -320,
                                // -320, -640, -640, -320, -320. For example, key index 10 gives 10
                                // % 8 = 2, so its value is -320.
                                switch(i%8)
                                {
                                    case 0: case 1: distValue=   0; break;
                                    case 2: case 3: distValue=-320; break;
                                    case 4: case 5: distValue=-640; break;
                                    case 6: case 7: distValue=-320; break;
                                }
                                key.SetAttribute("value", distValue.ToString());
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Applies the lower-screen background setting, which chooses between deleting, hiding or
        /// showing the wallpaper groups.
        /// </summary>
        private void ChangeLayoutParameterDDownBG()
        {
            // With no background type, the wallpaper pane trees are removed from the document
            // rather than just hidden. The icon plate is shown and N_BlankP_00 is hidden.
            if(theme.DownBgType == eDownBgImageType.None)
            {
                ChangeVisible("N_BgD_D_00"  , "true");
                deletePaneTreeElement("N_Bg_D_00"   );
                deletePaneTreeElement("N_BgS_D_00"  );
                deletePaneTreeElement("N_BgS_D_03"  );
                ChangeVisible("N_IPlt_00"  , "true");
                ChangeVisible("N_BlankP_00", "false");
            }
            else if(theme.DownBgType == eDownBgImageType.Color   )
            {
                // With a colour background, the wallpaper groups are only hidden, so they stay in
                // the output file.
                ChangeVisible("N_BgD_D_00"  , "true");
                ChangeVisible("N_Bg_D_00"   , "false");
                ChangeVisible("N_BgS_D_00"  , "false");
                ChangeVisible("N_BgS_D_03"  , "false");
                ChangeVisible("N_IPlt_00"  , "true");

                // The theme's icon plate colours are applied to the two materials of the W_IPlt_00
                // window, as Dark to the buffer, Main to Constant1 and Light to Constant0.
                setMaterialColorDarkMainLight("W_IPlt_00"  , "W_IPlt_00C "  , Theme.eUIType.IconPlate  );
                setMaterialColorDarkMainLight("W_IPlt_00"  , "W_IPlt_00LT"  , Theme.eUIType.IconPlate  );
                
                // The shadow RGB is written to both the black colour and the buffer of each shadow
                // material.
                setMaterialColor("W_IPltShdw_00"  , "W_IPltShdw_00C "   , Theme.eUIType.IconPlate  , eColorType.Shadow   , eSourceType.black   );
                setMaterialColor("W_IPltShdw_00"  , "W_IPltShdw_00C "   , Theme.eUIType.IconPlate  , eColorType.Shadow   , eSourceType.buffer   );
                
                setMaterialColor("W_IPltShdw_00"  , "W_IPltShdw_00LT"   , Theme.eUIType.IconPlate  , eColorType.Shadow   , eSourceType.black   );
                setMaterialColor("W_IPltShdw_00"  , "W_IPltShdw_00LT"   , Theme.eUIType.IconPlate  , eColorType.Shadow   , eSourceType.buffer   );

                // The shadow alpha is written to both the white colour and Constant0 of each
                // shadow material.
                setMaterialColor("W_IPltShdw_00"  , "W_IPltShdw_00C "   , Theme.eUIType.IconPlate  , eColorType.ShadowA  , eSourceType.white   );
                setMaterialColor("W_IPltShdw_00"  , "W_IPltShdw_00C "   , Theme.eUIType.IconPlate  , eColorType.ShadowA  , eSourceType.Constant0);
                setMaterialColor("W_IPltShdw_00"  , "W_IPltShdw_00LT"   , Theme.eUIType.IconPlate  , eColorType.ShadowA  , eSourceType.white   );
                setMaterialColor("W_IPltShdw_00"  , "W_IPltShdw_00LT"   , Theme.eUIType.IconPlate  , eColorType.ShadowA  , eSourceType.Constant0);
                
                // On each background edge, Main goes to Constant0 and Light to Constant1. Only the
                // bottom edge also gets Dark, in Constant3.
                setMaterialColor("P_BgD_T_00"  , Theme.eUIType.DownBG   , eColorType.Main      , eSourceType.Constant0);
                setMaterialColor("P_BgD_T_00"  , Theme.eUIType.DownBG   , eColorType.Light     , eSourceType.Constant1);
                                          
                setMaterialColor("P_BgD_R_00"  , Theme.eUIType.DownBG   , eColorType.Main      , eSourceType.Constant0);
                setMaterialColor("P_BgD_R_00"  , Theme.eUIType.DownBG   , eColorType.Light     , eSourceType.Constant1);
                                          
                setMaterialColor("P_BgD_L_00"  , Theme.eUIType.DownBG   , eColorType.Main      , eSourceType.Constant0);
                setMaterialColor("P_BgD_L_00"  , Theme.eUIType.DownBG   , eColorType.Light     , eSourceType.Constant1);
                                          
                setMaterialColor("P_BgD_B_00"  , Theme.eUIType.DownBG   , eColorType.Main      , eSourceType.Constant0);
                setMaterialColor("P_BgD_B_00"  , Theme.eUIType.DownBG   , eColorType.Light     , eSourceType.Constant1);
                setMaterialColor("P_BgD_B_00"  , Theme.eUIType.DownBG   , eColorType.Dark      , eSourceType.Constant3);
                
                ChangeVisible("N_BlankP_00", "false");
                // Colours 78 blank plates, named P_Blank_00 through P_Blank_77. ToString("00")
                // pads the index to two digits, so 5 becomes "05".
                for(int i = 0; i<78; ++i)
                {
                    string blankName = (i).ToString("00");
                    setMaterialColorDarkMainLight("P_Blank_" + blankName, Theme.eUIType.IconPlate);
                }
            }
            else if(theme.DownBgType == eDownBgImageType.Wallpaper)
            {
                // All three placeholder textures are replaced whatever the size type. Each
                // replacement still happens only if its theme file exists.
                ChangeTexture(theme.DownBgFixSizeImageName  , "BgDummy_320");
                ChangeTexture(theme.DownBgPanoramaSizeImageName, "BgSlideDmy");
                ChangeTexture(theme.DownBgParaparaSizeImageName, "BgPraDmy");

                // Every wallpaper, scroll and plate group is hidden first. The switch below then
                // shows only the groups for the chosen size type, and any size type without a case
                // leaves them all hidden.
                ChangeVisible("N_BgD_D_00", "false");
                ChangeVisible("N_Bg_D_00" , "false");
                ChangeVisible("N_BgS_D_00", "false");
                ChangeVisible("N_BgS_D_03", "false");
                ChangeVisible("N_scroll_00", "false");
                ChangeVisible("N_scroll_01", "false");
                ChangeVisible("N_scroll_02", "false");
                ChangeVisible("N_scroll_03", "false");
                ChangeVisible("N_scroll_04", "false");
                ChangeVisible("N_IPlt_00", "false");
                ChangeVisible("N_Blank_00", "false");
                
                switch(theme.DownBgImageSizeType)
                {
                    case eBgImageSizeType.Fix:
                        ChangeVisible("N_Bg_D_00"    , "true");
                        ChangeVisible("N_scroll_00"  , "true");
                        break;
                    case eBgImageSizeType.Panorama:
                        ChangeVisible("N_BgS_D_00"   , "true");
                        switch(theme.DownBgSlidePanoramaMoveType)
                        {
                            case eBgMoveType.Normal: ChangeVisible("N_scroll_01"    , "true"); break;
                            case eBgMoveType.Float : ChangeVisible("N_scroll_02"    , "true"); break;
                        }
                        break;
                    case eBgImageSizeType.Parapara   :
                        ChangeVisible("N_BgS_D_03"   , "true");
                        ChangeVisible("N_scroll_03"  , "true");
                        break;
                    // RandomParapara shares the N_BgS_D_03 image group with Parapara but uses its
                    // own scroll group, N_scroll_04.
                    case eBgImageSizeType.RandomParapara    :
                        ChangeVisible("N_BgS_D_03"   , "true");
                        ChangeVisible("N_scroll_04"  , "true");
                        break;
                }
            }
        }

        /// <summary>
        /// Applies the LR button colours only when the theme enables them.
        /// </summary>
        private void ChangeLayoutParameterDLRButton()
        {
            if(theme.LRButtonType == eCommonType.Use)
            {
                setMaterialColorDarkMainLight("P_arwL_00"       , Theme.eUIType.LRBase);
                setMaterialColorDarkMainLight("P_arwR_00"       , Theme.eUIType.LRBase);

                // LRBase writes Constant3 of the arrow icon materials. The LRArrow calls below
                // write the buffer, Constant0 and Constant5 of the same materials, so the two
                // colour sets do not overwrite each other.
                setMaterialColor("P_arwIconL_00"      , Theme.eUIType.LRBase, eColorType.Main  , eSourceType.Constant3);
                setMaterialColor("P_arwIconR_00"      , Theme.eUIType.LRBase, eColorType.Main  , eSourceType.Constant3);

                // The shadow RGB and the shadow alpha go to different registers: RGB to the buffer
                // and alpha to Constant0.
                setMaterialColor("P_arwShdwR_00"      , Theme.eUIType.LRBase, eColorType.Shadow, eSourceType.buffer );
                setMaterialColor("P_arwShdwR_00"      , Theme.eUIType.LRBase, eColorType.ShadowA, eSourceType.Constant0);

                setMaterialColor("P_arwShdwL_00"      , Theme.eUIType.LRBase, eColorType.Shadow, eSourceType.buffer );
                setMaterialColor("P_arwShdwL_00"      , Theme.eUIType.LRBase, eColorType.ShadowA, eSourceType.Constant0);
                
                setMaterialColor("P_arwIconL_00"      , Theme.eUIType.LRArrow,eColorType.Dark  , eSourceType.buffer   );
                setMaterialColor("P_arwIconL_00"      , Theme.eUIType.LRArrow,eColorType.Main  , eSourceType.Constant0);
                setMaterialColor("P_arwIconL_00"      , Theme.eUIType.LRArrow,eColorType.Grow  , eSourceType.Constant5);
                
                setMaterialColor("P_arwIconR_00"      , Theme.eUIType.LRArrow,eColorType.Dark  , eSourceType.buffer   );
                setMaterialColor("P_arwIconR_00"      , Theme.eUIType.LRArrow,eColorType.Main  , eSourceType.Constant0);
                setMaterialColor("P_arwIconR_00"      , Theme.eUIType.LRArrow,eColorType.Grow  , eSourceType.Constant5);
            }
        }

        /// <summary>
        /// Applies the bottom button colours. The quit button uses the BottomQuit colour set, and
        /// every other button uses Bottom.
        /// </summary>
        private void ChangeLayoutParameterDBottomButton()
        {
            if(theme.BottomButtonType == eCommonType.Use)
            {
                setMaterialColorDarkMainLight("P_BtnW_R_00", Theme.eUIType.Bottom);
                setMaterialColorDarkMainLight("P_BtnW_L_01", Theme.eUIType.Bottom);
                setMaterialColorDarkMainLight("P_BtnB_L_00", Theme.eUIType.BottomQuit);
                setMaterialColorDarkMainLight("P_BtnW_L_00", Theme.eUIType.Bottom);
                                                                      
                // Each shadow material receives its RGB in the buffer, its alpha in Constant0 and
                // its glow colour in Constant3.
                setMaterialColor("P_BtnW_R_00_S", Theme.eUIType.Bottom    , eColorType.Shadow  , eSourceType.buffer);
                setMaterialColor("P_BtnW_R_00_S", Theme.eUIType.Bottom    , eColorType.ShadowA  , eSourceType.Constant0);  // 原因不明
                setMaterialColor("P_BtnW_R_00_S", Theme.eUIType.Bottom    , eColorType.Grow    , eSourceType.Constant3);

                setMaterialColor("P_BtnW_L_01_S", Theme.eUIType.Bottom    , eColorType.Shadow  , eSourceType.buffer);
                setMaterialColor("P_BtnW_L_01_S", Theme.eUIType.Bottom    , eColorType.ShadowA  , eSourceType.Constant0);
                setMaterialColor("P_BtnW_L_01_S", Theme.eUIType.Bottom    , eColorType.Grow    , eSourceType.Constant3);

                setMaterialColor("P_BtnB_L_00_S", Theme.eUIType.BottomQuit, eColorType.Shadow  , eSourceType.buffer);
                setMaterialColor("P_BtnB_L_00_S", Theme.eUIType.BottomQuit, eColorType.ShadowA  , eSourceType.Constant0);
                setMaterialColor("P_BtnB_L_00_S", Theme.eUIType.BottomQuit, eColorType.Grow    , eSourceType.Constant3);

                // Edge materials use the same Dark, Main and Light register layout as the button
                // bodies.
                setMaterialColorDarkMainLight("P_EdgeW_R_00", Theme.eUIType.Bottom);
                setMaterialColorDarkMainLight("P_EdgeW_L_01", Theme.eUIType.Bottom);
                setMaterialColorDarkMainLight("P_EdgeW_R_02", Theme.eUIType.Bottom);
                setMaterialColorDarkMainLight("P_EdgeW_L_02", Theme.eUIType.Bottom);
                setMaterialColorDarkMainLight("P_EdgeB_L_00", Theme.eUIType.BottomQuit);

                // Offsets the text shadow panes vertically by the theme's TextShadowPosition.
                setMaterialColorOnlyTextShadowPosition("T_BtnBW_R_00", Theme.eUIType.Bottom);
                setMaterialColorOnlyTextShadowPosition("T_BtnBW_R_01", Theme.eUIType.Bottom);
                setMaterialColorOnlyTextShadowPosition("T_BtnBW_L_01", Theme.eUIType.Bottom);
                setMaterialColorOnlyTextShadowPosition("T_BtnBW_L_00", Theme.eUIType.Bottom);

                setMaterialColorOnlyTextShadowPosition("T_BtnBW_R_02", Theme.eUIType.Bottom);
                setMaterialColorOnlyTextShadowPosition("T_BtnBW_C_02", Theme.eUIType.Bottom);
                setMaterialColorOnlyTextShadowPosition("T_BtnBB_L_02", Theme.eUIType.BottomQuit);

                // The TextShadow, TextMain and TextSelect colours are written to the whiteColor of
                // each text material.
                setMaterialColor("T_BtnBW_R_00", Theme.eUIType.Bottom, eColorType.TextShadow, eSourceType.white);
                setMaterialColor("T_BtnBW_R_01", Theme.eUIType.Bottom, eColorType.TextShadow, eSourceType.white);

                setMaterialColor("T_BtnFW_R_00", Theme.eUIType.Bottom, eColorType.TextMain, eSourceType.white);
                setMaterialColor("T_BtnFW_R_01", Theme.eUIType.Bottom, eColorType.TextMain, eSourceType.white);

                setMaterialColor("T_BtnPW_R_00", Theme.eUIType.Bottom, eColorType.TextSelect, eSourceType.white);

                setMaterialColor("T_BtnBW_L_01", Theme.eUIType.Bottom, eColorType.TextShadow, eSourceType.white);
                setMaterialColor("T_BtnBW_L_00", Theme.eUIType.Bottom, eColorType.TextShadow, eSourceType.white);

                setMaterialColor("T_BtnFW_L_01", Theme.eUIType.Bottom, eColorType.TextMain, eSourceType.white);
                setMaterialColor("T_BtnFW_L_00", Theme.eUIType.Bottom, eColorType.TextMain, eSourceType.white);
                
                setMaterialColor("T_BtnBW_R_02", Theme.eUIType.Bottom, eColorType.TextShadow, eSourceType.white);
                setMaterialColor("T_BtnBW_C_02", Theme.eUIType.Bottom, eColorType.TextShadow, eSourceType.white);
                setMaterialColor("T_BtnBB_L_00", Theme.eUIType.BottomQuit, eColorType.TextShadow, eSourceType.white);

                setMaterialColor("T_BtnFW_R_02", Theme.eUIType.Bottom, eColorType.TextMain, eSourceType.white);
                setMaterialColor("T_BtnFW_C_02", Theme.eUIType.Bottom, eColorType.TextMain, eSourceType.white);
                setMaterialColor("T_BtnFB_L_00", Theme.eUIType.BottomQuit, eColorType.TextMain, eSourceType.white);

                setMaterialColor("T_BtnBW_C_00", Theme.eUIType.Bottom, eColorType.TextShadow, eSourceType.white);
                setMaterialColor("T_BtnFW_C_00", Theme.eUIType.Bottom, eColorType.TextMain, eSourceType.white);
            }
        }


        /// <summary>
        /// Applies the setting button colours only when the theme enables them.
        /// </summary>
        private void ChangeLayoutParameterDSettingButton()
        {
            if(theme.SettingButtonType == eCommonType.Use)
            {
                // The pictogram's Main colour goes to the buffer and its Light colour to
                // Constant0.
                setMaterialColor("P_Petit_20"       , Theme.eUIType.SettingButtonPict, eColorType.Main, eSourceType.buffer);
                setMaterialColor("P_PetitP_20"      , Theme.eUIType.SettingButtonPict, eColorType.Main, eSourceType.buffer);
                setMaterialColor("P_PetitP_21"      , Theme.eUIType.SettingButtonPict, eColorType.Main, eSourceType.buffer);

                setMaterialColor("P_Up_20"          , Theme.eUIType.SettingButtonPict, eColorType.Main, eSourceType.buffer);
                setMaterialColor("P_Dw_20"          , Theme.eUIType.SettingButtonPict, eColorType.Main, eSourceType.buffer);
                setMaterialColor("P_UpP_20"         , Theme.eUIType.SettingButtonPict, eColorType.Main, eSourceType.buffer);
                setMaterialColor("P_DwP_20"         , Theme.eUIType.SettingButtonPict, eColorType.Main, eSourceType.buffer);

                // 文字部分
                setMaterialColor("P_Petit_20"       , Theme.eUIType.SettingButtonPict, eColorType.Light, eSourceType.Constant0);
                setMaterialColor("P_PetitP_20"      , Theme.eUIType.SettingButtonPict, eColorType.Light, eSourceType.Constant0);
                setMaterialColor("P_PetitP_21"      , Theme.eUIType.SettingButtonPict, eColorType.Light, eSourceType.Constant0);

                setMaterialColor("P_Up_20"          , Theme.eUIType.SettingButtonPict, eColorType.Light, eSourceType.Constant0);
                setMaterialColor("P_Dw_20"          , Theme.eUIType.SettingButtonPict, eColorType.Light, eSourceType.Constant0);
                setMaterialColor("P_UpP_20"         , Theme.eUIType.SettingButtonPict, eColorType.Light, eSourceType.Constant0);
                setMaterialColor("P_DwP_20"         , Theme.eUIType.SettingButtonPict, eColorType.Light, eSourceType.Constant0);

                setMaterialColorDarkMainLight("P_PetitBase_00"      , Theme.eUIType.SettingButtonBase);
                setMaterialColorDarkMainLight("P_UpDwBase_00"       , Theme.eUIType.SettingButtonBase);
                setMaterialColorDarkMainLight("P_UpDwLine_00"       , Theme.eUIType.SettingButtonBase);
                // The same pictogram materials also carry the base colours, Main in Constant4 and
                // Light in Constant5. These registers are separate from those written by the
                // pictogram calls above.
                setMaterialColor("P_Petit_20"       , Theme.eUIType.SettingButtonBase, eColorType.Main     , eSourceType.Constant4);
                setMaterialColor("P_Up_20"          , Theme.eUIType.SettingButtonBase, eColorType.Main     , eSourceType.Constant4);
                setMaterialColor("P_Dw_20"          , Theme.eUIType.SettingButtonBase, eColorType.Main     , eSourceType.Constant4);

                setMaterialColor("P_Petit_20"       , Theme.eUIType.SettingButtonBase, eColorType.Light    , eSourceType.Constant5);
                setMaterialColor("P_Up_20"          , Theme.eUIType.SettingButtonBase, eColorType.Light    , eSourceType.Constant5);
                setMaterialColor("P_Dw_20"          , Theme.eUIType.SettingButtonBase, eColorType.Light    , eSourceType.Constant5);
                setMaterialColor("P_PetitShdw_00"   , Theme.eUIType.SettingButtonBase, eColorType.Shadow   , eSourceType.buffer);
                setMaterialColor("P_UpDwShdw_00"    , Theme.eUIType.SettingButtonBase, eColorType.Shadow   , eSourceType.buffer);
            }
        }

        /// <summary>
        /// None and Invisible are tested with separate if statements, and the else-if chain belongs
        /// to the Invisible test. For None, only the first block runs and the balloon is shown with
        /// its template colours.
        /// </summary>
        private void ChangeLayoutParameterDTitleBalloon()
        {
            if(theme.TitleBalloonType == eTitleBalloonType.None)
            {
                ChangeVisible("N_Blln_00"               , "true");
            }
            if(theme.TitleBalloonType == eTitleBalloonType.Invisible)
            {
                ChangeVisible("N_Blln_00"               , "false");
                // Every key on the balloon's visibility track is set to "0", so the track also
                // keeps the balloon hidden, in addition to the pane's own visible attribute.
                setAnimParamAll("N_Blln_00", "Visibility", "0");
            }
            else if(theme.TitleBalloonType == eTitleBalloonType.Color)
            {
                // The balloon's fill colours go to the buffer and Constant0. Its shadows are
                // written to the buffer and black (RGB) and to Constant0 and white (alpha), and
                // the text goes to whiteColor.
                ChangeVisible("N_Blln_00"               , "true");
                setMaterialColor("P_BllnL_00"        , Theme.eUIType.TitleBalloon, eColorType.Main      , eSourceType.buffer   );
                setMaterialColor("P_BllnR_00"        , Theme.eUIType.TitleBalloon, eColorType.Main      , eSourceType.buffer   );
                setMaterialColor("P_Pnt_00"          , Theme.eUIType.TitleBalloon, eColorType.Main      , eSourceType.buffer   );
                setMaterialColor("P_BllnL_00"        , Theme.eUIType.TitleBalloon, eColorType.Light     , eSourceType.Constant0);
                setMaterialColor("P_BllnR_00"        , Theme.eUIType.TitleBalloon, eColorType.Light     , eSourceType.Constant0);
                setMaterialColor("P_Pnt_00"          , Theme.eUIType.TitleBalloon, eColorType.Light     , eSourceType.Constant0);
                
                setMaterialColor("P_BllnShdwL_00"    , Theme.eUIType.TitleBalloon, eColorType.Shadow    , eSourceType.buffer   );
                setMaterialColor("P_BllnShdwL_00"    , Theme.eUIType.TitleBalloon, eColorType.Shadow    , eSourceType.black   );

                setMaterialColor("P_BllnShdwR_00"    , Theme.eUIType.TitleBalloon, eColorType.Shadow    , eSourceType.buffer   );
                setMaterialColor("P_BllnShdwR_00"    , Theme.eUIType.TitleBalloon, eColorType.Shadow    , eSourceType.black   );

                setMaterialColor("P_PntShdw_00"      , Theme.eUIType.TitleBalloon, eColorType.Shadow    , eSourceType.buffer   );
                setMaterialColor("P_PntShdw_00"      , Theme.eUIType.TitleBalloon, eColorType.Shadow    , eSourceType.black   );

                setMaterialColor("P_BllnShdwL_00"    , Theme.eUIType.TitleBalloon, eColorType.ShadowA   , eSourceType.Constant0);
                setMaterialColor("P_BllnShdwL_00"    , Theme.eUIType.TitleBalloon, eColorType.ShadowA   , eSourceType.white);

                setMaterialColor("P_BllnShdwR_00"    , Theme.eUIType.TitleBalloon, eColorType.ShadowA   , eSourceType.Constant0);
                setMaterialColor("P_BllnShdwR_00"    , Theme.eUIType.TitleBalloon, eColorType.ShadowA   , eSourceType.white);

                setMaterialColor("P_PntShdw_00"      , Theme.eUIType.TitleBalloon, eColorType.ShadowA   , eSourceType.Constant0);
                setMaterialColor("P_PntShdw_00"      , Theme.eUIType.TitleBalloon, eColorType.ShadowA   , eSourceType.white);

                setMaterialColor("T_Blln_00"         , Theme.eUIType.TitleBalloon, eColorType.TextMain  , eSourceType.white   );
            }
        }

        /// <summary>
        /// Applies the folder plate colours only when the theme enables them. Each colour is
        /// written to both the C and the LT material of the plate window.
        /// </summary>
        private void ChangeLayoutParameterDFolderPlate()
        {
            if(theme.FolderPlateType == eCommonType.Use)
            {
                // The plate's Dark colour is written to both the black colour and the buffer of
                // each material.
                setMaterialColor("W_Plt_00"          , "W_Plt_00C "        , Theme.eUIType.FolderPlate , eColorType.Dark     , eSourceType.black   );
                setMaterialColor("W_Plt_00"          , "W_Plt_00C "        , Theme.eUIType.FolderPlate , eColorType.Dark     , eSourceType.buffer   );
                setMaterialColor("W_Plt_00"          , "W_Plt_00LT"        , Theme.eUIType.FolderPlate , eColorType.Dark     , eSourceType.black   );
                setMaterialColor("W_Plt_00"          , "W_Plt_00LT"        , Theme.eUIType.FolderPlate , eColorType.Dark     , eSourceType.buffer   );

                setMaterialColor("W_Plt_00"          , "W_Plt_00C "        , Theme.eUIType.FolderPlate , eColorType.Main     , eSourceType.Constant1);
                setMaterialColor("W_Plt_00"          , "W_Plt_00LT"        , Theme.eUIType.FolderPlate , eColorType.Main     , eSourceType.Constant1);

                setMaterialColor("W_Plt_00"          , "W_Plt_00C "        , Theme.eUIType.FolderPlate , eColorType.Light    , eSourceType.Constant0);
                setMaterialColor("W_Plt_00"          , "W_Plt_00LT"        , Theme.eUIType.FolderPlate , eColorType.Light    , eSourceType.Constant0);

                setMaterialColor("W_PltShdw_00"      , "W_PltShdw_00C "    , Theme.eUIType.FolderPlate , eColorType.Shadow   , eSourceType.black   );
                setMaterialColor("W_PltShdw_00"      , "W_PltShdw_00C "    , Theme.eUIType.FolderPlate , eColorType.Shadow   , eSourceType.buffer   );
                                                                                                                      
                setMaterialColor("W_PltShdw_00"      , "W_PltShdw_00LT"    , Theme.eUIType.FolderPlate , eColorType.Shadow   , eSourceType.black   );
                setMaterialColor("W_PltShdw_00"      , "W_PltShdw_00LT"    , Theme.eUIType.FolderPlate , eColorType.Shadow   , eSourceType.buffer   );
                                                                                                                      
                setMaterialColor("W_PltShdw_00"      , "W_PltShdw_00C "    , Theme.eUIType.FolderPlate , eColorType.ShadowA  , eSourceType.white   );
                setMaterialColor("W_PltShdw_00"      , "W_PltShdw_00C "    , Theme.eUIType.FolderPlate , eColorType.ShadowA  , eSourceType.Constant0);
                                                                                                                      
                setMaterialColor("W_PltShdw_00"      , "W_PltShdw_00LT"    , Theme.eUIType.FolderPlate , eColorType.ShadowA  , eSourceType.white   );
                setMaterialColor("W_PltShdw_00"      , "W_PltShdw_00LT"    , Theme.eUIType.FolderPlate , eColorType.ShadowA  , eSourceType.Constant0);

                setMaterialColorDarkMainLight("P_PltBtnL_00"          , Theme.eUIType.FolderBackBtn);
                setMaterialColorDarkMainLight("P_PltBtnR_00"          , Theme.eUIType.FolderBackBtn);

                // The back button shadows get RGB in the buffer and black, alpha in Constant0 and
                // white, and glow in Constant1.
                setMaterialColor("P_PltBtnShdwL_00"  , Theme.eUIType.FolderBackBtn , eColorType.Shadow  , eSourceType.buffer);
                setMaterialColor("P_PltBtnShdwL_00"  , Theme.eUIType.FolderBackBtn , eColorType.Shadow  , eSourceType.black);

                setMaterialColor("P_PltBtnShdwR_00"  , Theme.eUIType.FolderBackBtn , eColorType.Shadow  , eSourceType.buffer);
                setMaterialColor("P_PltBtnShdwR_00"  , Theme.eUIType.FolderBackBtn , eColorType.Shadow  , eSourceType.black);

                setMaterialColor("P_PltBtnShdwL_00"  , Theme.eUIType.FolderBackBtn , eColorType.ShadowA , eSourceType.Constant0);
                setMaterialColor("P_PltBtnShdwL_00"  , Theme.eUIType.FolderBackBtn , eColorType.ShadowA , eSourceType.white);

                setMaterialColor("P_PltBtnShdwR_00"  , Theme.eUIType.FolderBackBtn , eColorType.ShadowA , eSourceType.Constant0);
                setMaterialColor("P_PltBtnShdwR_00"  , Theme.eUIType.FolderBackBtn , eColorType.ShadowA , eSourceType.white);

                setMaterialColor("P_PltBtnShdwL_00"  , Theme.eUIType.FolderBackBtn , eColorType.Grow  , eSourceType.Constant1);
                setMaterialColor("P_PltBtnShdwR_00"  , Theme.eUIType.FolderBackBtn , eColorType.Grow  , eSourceType.Constant1);

                // The back pictogram's shadow colour and its vertical offset are both taken from
                // FolderPlateCloseColor.
                setMaterialColor("P_PltPictB_00"     , Theme.eUIType.FolderBackBtn, eColorType.TextShadow, eSourceType.buffer);
                setMaterialColorOnlyTextShadowPosition("P_PltPictB_00", Theme.eUIType.FolderBackBtn);
                setMaterialColor("P_PltPictF_00"     , Theme.eUIType.FolderBackBtn, eColorType.TextMain, eSourceType.buffer);
                setMaterialColor("P_PltPictF_00"     , Theme.eUIType.FolderBackBtn, eColorType.TextSelect, eSourceType.Constant1);

                // Colours the eight plate blanks, P_PltBln_00 through P_PltBln_07.
                for(int i = 0; i<8; ++i)
                {
                    string blankName = (i).ToString("00");
                    setMaterialColorDarkMainLight("P_PltBln_" + blankName, Theme.eUIType.FolderPlate);
                }
            }
        }

        /// <summary>
        /// Handles the six folder slots, numbered 00 to 05. Each slot has a picture group and a
        /// colour group.
        /// </summary>
        private void ChangeLayoutParameterDFolder()
        {
            // The open and closed folder images are replaced only for the Image type, and only if
            // the theme files exist.
            if(theme.FolderType == eFolderType.Image)
            {
                ChangeTexture(theme.FolderCloseImageName, "LncFolder_close_p");
                ChangeTexture(theme.FolderOpenImageName , "LncFolder_open_p");
            }

            // With no folder type, the picture groups are hidden and the colour groups keep their
            // template colours.
            if(theme.FolderType == eFolderType.None)
            {
                for(int i = 0; i<6; ++i)
                {
                    string paneName = (i).ToString("00");
                    ChangeVisible("N_PicF_" + paneName, "false");
                }
            }
            else if(theme.FolderType == eFolderType.Color)
            {
                for(int i = 0; i<6; ++i)
                {
                    string paneName = (i).ToString("00");
                    ChangeVisible("N_PicF_"   + paneName, "false");
                    setMaterialColorDarkMainLight("P_Folder_"   + paneName, Theme.eUIType.Folder       );
                    setMaterialColorDarkMainLight("P_FolderIn_" + paneName, Theme.eUIType.Folder       );
                    setMaterialColor("P_BaseShdw_"  + paneName, Theme.eUIType.Folder, eColorType.Shadow  , eSourceType.black   );
                    setMaterialColor("P_BaseShdw_"  + paneName, Theme.eUIType.Folder, eColorType.ShadowA  , eSourceType.white   );
                } 
                // The effect materials for the folder are coloured once, outside the loop, because
                // there is only one of each.
                setMaterialColorDarkMainLight("P_Folder_Ef_00"  , Theme.eUIType.Folder       );
                setMaterialColorDarkMainLight("P_FolderP_Ef_00" , Theme.eUIType.Folder       );
            }
            else if(theme.FolderType == eFolderType.Image)
            {
                // For the Image type, pictures are shown and colour groups are hidden in every
                // slot.
                for(int i = 0; i<6; ++i)
                {
                    string paneName = (i).ToString("00");
                    ChangeVisible("N_PicF_" + paneName, "true");
                    ChangeVisible("N_ColorF_"   + paneName, "false");
                }
            }
        }
        
        /// <summary>
        /// Applies the cursor colours only when the theme enables them.
        /// </summary>
        private void ChangeLayoutParameterDFocus()
        {
            if (theme.CursorType == eCommonType.Use)
            {
                setMaterialColorDarkMainLight("W_CsrF_00" ,"W_CsrF_00LT" , Theme.eUIType.Cursor);
                setMaterialColorDarkMainLight("W_CsrF_01" ,"W_CsrF_01LT" , Theme.eUIType.Cursor);

                setMaterialColor("W_CsrLgt_00"  ,"W_CsrLgt_00LT"   , Theme.eUIType.Cursor  , eColorType.Grow    , eSourceType.Constant0);
                setMaterialColor("W_CsrLgt_01"  ,"W_CsrLgt_01LT"   , Theme.eUIType.Cursor  , eColorType.Grow    , eSourceType.Constant0);

                // Each *_Ef_00 material gets only the Dark colour, in Constant4, and its *_Ef_01
                // partner gets the full Dark, Main and Light set. The later IconBase and Folder
                // steps write other registers of some of the same *_Ef_00 materials.
                setMaterialColor("P_Btn_Ef_00"    , Theme.eUIType.Cursor  , eColorType.Dark    , eSourceType.Constant4);
                setMaterialColorDarkMainLight("P_Btn_Ef_01"     , Theme.eUIType.Cursor);
                setMaterialColor("P_BtnP_Ef_00"   , Theme.eUIType.Cursor  , eColorType.Dark    , eSourceType.Constant4);
                setMaterialColorDarkMainLight("P_BtnP_Ef_01"    , Theme.eUIType.Cursor);
                setMaterialColor("P_Folder_Ef_00" , Theme.eUIType.Cursor  , eColorType.Dark    , eSourceType.Constant4);
                setMaterialColorDarkMainLight("P_Folder_Ef_01"    , Theme.eUIType.Cursor);
                setMaterialColor("P_FolderP_Ef_00" , Theme.eUIType.Cursor , eColorType.Dark    , eSourceType.Constant4);
                setMaterialColorDarkMainLight("P_FolderP_Ef_01"    , Theme.eUIType.Cursor);
                setMaterialColor("P_FHad_Ef_00"   , Theme.eUIType.Cursor  , eColorType.Dark    , eSourceType.Constant4);
                setMaterialColorDarkMainLight("P_FHad_Ef_01"    , Theme.eUIType.Cursor);
                setMaterialColor("P_FHadP_Ef_00"  , Theme.eUIType.Cursor  , eColorType.Dark    , eSourceType.Constant4);
                setMaterialColorDarkMainLight("P_FHadP_Ef_01"    , Theme.eUIType.Cursor);

                setMaterialColor("P_PickEf_00"    , Theme.eUIType.Cursor  , eColorType.Main    , eSourceType.black);
            }
        }

        /// <summary>
        /// Applies the icon base setting to the six folder heads and then to the 26 icon buttons.
        /// </summary>
        private void ChangeLayoutParameterDIconBase()
        {
            // The two button images are replaced only for the Image type, and only if their theme
            // files exist.
            if(theme.IconBaseType == eIconBaseType.Image)
            {
                ChangeTexture(theme.IconBaseNormalImageName, "LncIconBtnL_01_p");
                ChangeTexture(theme.IconBaseSmallImageName , "LncIconBtnL_03_p");
            }

            // Folder heads 00 to 05 get either the IconBase or the IconBaseInFolder colours. Any
            // other type leaves them unchanged.
            for(int i = 0; i<6; ++i)
            {
                string paneName = (i).ToString("00");
                if(theme.IconBaseType == eIconBaseType.Color)
                {
                    setMaterialColorDarkMainLight("P_FolderHad_" + paneName, Theme.eUIType.IconBase);
                    setMaterialColor("P_HadShdw_" + paneName, Theme.eUIType.IconBase, eColorType.Shadow, eSourceType.black);
                    setMaterialColor("P_HadShdw_" + paneName, Theme.eUIType.IconBase, eColorType.ShadowA, eSourceType.white);
                }
                else if(theme.IconBaseType == eIconBaseType.Image)
                {
                    setMaterialColorDarkMainLight("P_FolderHad_" + paneName, Theme.eUIType.IconBaseInFolder);
                    setMaterialColor("P_HadShdw_" + paneName, Theme.eUIType.IconBaseInFolder, eColorType.Shadow, eSourceType.black);
                    setMaterialColor("P_HadShdw_" + paneName, Theme.eUIType.IconBaseInFolder, eColorType.ShadowA, eSourceType.white);
                }
            }

            // The effect materials get Dark in the buffer and Main and Light in Constant1 and
            // Constant0. This does not touch the Constant4 that the cursor step wrote earlier.
            if(theme.IconBaseType == eIconBaseType.Color)
            {
                setMaterialColorDarkMainLight("P_Btn_Ef_00", Theme.eUIType.IconBase);
                setMaterialColorDarkMainLight("P_BtnP_Ef_00", Theme.eUIType.IconBase);
                setMaterialColorDarkMainLight("P_FHad_Ef_00", Theme.eUIType.IconBase);
            }
            else if(theme.IconBaseType == eIconBaseType.Image)
            {
                setMaterialColorDarkMainLight("P_FHad_Ef_00", Theme.eUIType.IconBaseInFolder);
            }
            // Processes icon buttons 00 to 25.
            for(int i = 0; i<26; ++i)
            {
                string paneName = (i).ToString("00");
                if(theme.IconBaseType == eIconBaseType.Color)
                {
                    // For Color, the picture group and the picture-button pane are deleted from
                    // the document, and the colour button and its shadow are themed.
                    deletePaneElement("N_PicI_" + paneName);
                    deletePaneTreeElement("N_PicI_" + paneName);
                    deletePaneElement("P_BtnP_" + paneName);
                    setMaterialColorDarkMainLight("P_Btn_" + paneName, Theme.eUIType.IconBase);
                    setMaterialColor("P_BtnShdw_" + paneName, Theme.eUIType.IconBase, eColorType.Shadow, eSourceType.black);
                    setMaterialColor("P_BtnShdw_" + paneName, Theme.eUIType.IconBase, eColorType.ShadowA, eSourceType.white);
                }
                else if(theme.IconBaseType == eIconBaseType.Image)
                {
                    // For Image, the picture group is shown and the colour panes are kept.
                    ChangeVisible("N_PicI_" + paneName, "true");
                }
                else
                {
                    // Any other type deletes the picture panes, as Color does, but leaves the
                    // colour button colours from the template.
                    deletePaneElement("N_PicI_" + paneName);
                    deletePaneTreeElement("N_PicI_" + paneName);
                    deletePaneElement("P_BtnP_" + paneName);
                }
            }
        }

        /// <summary>
        /// Calls the lower-screen groups in a fixed order. Some groups write to the same materials,
        /// and the order is kept so that the Folder, Focus and IconBase steps each write their own
        /// registers after the earlier ones.
        /// </summary>
        private void ChangeLayoutParameterD()
        {
            ChangeLayoutParameterDDownBG();
            ChangeLayoutParameterDLRButton();
            ChangeLayoutParameterDBottomButton();
            
            ChangeLayoutParameterDSettingButton();
            ChangeLayoutParameterDTitleBalloon();

            ChangeLayoutParameterDFolderPlate();
            ChangeLayoutParameterDFolder();
            
            ChangeLayoutParameterDFocus();
            ChangeLayoutParameterDIconBase();
        }

        /// <summary>
        /// Runs the static step before the dynamic step and stops at the first one that fails.
        /// </summary>
        private bool ChangeLayoutD()
        {
            // XMLファイルの読み込みの設定を行います
            // XMLファイルに含まれてる不要な改行やタブを無視します
            XmlReaderSettings readerSettings = new XmlReaderSettings();
            readerSettings.IgnoreComments = true;
            readerSettings.IgnoreWhitespace = true;
            
            if(ChangeStaticLayoutD() == false)
            {
                return false;
            }
            
            if(ChangeDynamicLayoutD() == false)
            {
                return false;
            }

            return true;
        }
        
        /// <summary>
        /// The lower screen is converted before the upper screen. If the lower conversion fails,
        /// the method returns false without touching the upper files. If neither flag requires
        /// work, it returns true without reading or writing any file.
        /// </summary>
        public bool changeLayout()
        {
            // 変換前設定か、下画面の設定の変更があるなら、下画面レイアウトの変更を行う
            if(theme.IsFirstConvert || theme.IsDownChanged)
            {
                if (ChangeLayoutD() == false)
                {
                    return false;
                }
            }

            // 変換前設定か、上画面の設定の変更があるなら、上画面レイアウトの変更を行う
            if(theme.IsFirstConvert || theme.IsUpChanged)
            {
                if (ChangeLayoutU() == false)
                {
                    return false;
                }
            }

            return true;
        }

        // 引数で指定されたレイアウトファイルから、テクスチャ名リストを取得する
        public void GetDefaultTextureList(ref HashSet<string> tgaFileNameList, string clytFileName)
        {
            // Uses the same shared document fields as the conversion steps, so calling this
            // replaces whatever document was loaded last. The namespace URI is the same value that
            // the constructor stores.
            try {
                xmlDocument = new XmlDocument();
                xmlDocument.XmlResolver = null;
                xmlDocument.Load(clytFileName);
                xmlNSManager = new XmlNamespaceManager(xmlDocument.NameTable);
                xmlNSManager.AddNamespace("root", "http://www.nintendo.co.jp/VALLELIO/LayoutEditor");
                rootElement = xmlDocument.DocumentElement;

                XmlNodeList textureList = rootElement.SelectNodes("//root:textureFile", xmlNSManager);
                for (int i = 0; i < textureList.Count; ++i)
                {
                    XmlElement xmlTextureNode = (XmlElement)textureList[i];

                    string texturePath = xmlTextureNode.GetAttribute("imagePath");
                    // Only the file name with its extension is kept, and the folder is dropped.
                    // The HashSet ignores names that are already present, so a texture used in
                    // several files appears once.
                    tgaFileNameList.Add(Path.GetFileName(texturePath));
                }
            }
            catch (Exception e)
            {
                // Errors are shown to the user, but the method still returns normally. The set
                // keeps any names added before the failure.
                MessageBox.Show(rootWindow, e.ToString(), Properties.Resources.Dialog_Err_Header);
            }
        }

        // 初期テクスチャ面が、どのファイルを参照しているか、を取得して、リストに設定する
        public void GetDefaultTextureList(ref HashSet<string> tgaFileNameList)
        {
            System.Diagnostics.Stopwatch sw1 = new System.Diagnostics.Stopwatch();
            sw1.Start();
            // Starts from an empty set, then collects names from the static upper template and
            // then the static lower template. Only these two input layouts are read.
            tgaFileNameList.Clear();

            GetDefaultTextureList(ref tgaFileNameList, inputStaticUClytFilePath);
            GetDefaultTextureList(ref tgaFileNameList, inputStaticDClytFilePath);

            sw1.Stop();

            Console.WriteLine("テクスチャリスト取得時間(ms) = {0}", sw1.ElapsedMilliseconds);
        }
    }
}
