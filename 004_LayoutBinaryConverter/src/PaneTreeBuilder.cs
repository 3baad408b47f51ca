/*
 * Walks the layout's pane tree depth first and adds an extra 16 by 16 picture pane as the first
 * child of selected panes. The root and any picture or window pane whose material uses an alpha
 * test are collected in groups. A group moves up into its parent's group once its subtree is done.
 * When a text box is reached, every pane in the current group moves to a pending list. After the
 * walk, InsertInitPanes gives each pending pane a newly named init pane, and all of these share
 * one material.
 */
using System;
using System.Collections.Generic;
using VALLELIO.LayoutBinaryConverter.Schema.Clyt;

internal class PaneTreeBuilder
{
        private LayoutModel layout;
        private Material initMaterial;
        /// <summary>
        /// Holds the panes that will receive an init pane, in the order the text boxes released
        /// their groups.
        /// </summary>
        private List<Pane> pendingPanes = new List<Pane>();
        public PaneTreeBuilder(LayoutModel layout)
        {
                this.layout = layout;
        }
        public void Build()
        {
                // The root starts in the outermost group whatever its kind, so it can get an init
                // pane if a text box is reached while it is still in that group.
                PaneGroup rootGroup = CreateGroup(layout.RootPane, false);
                Visit(layout.RootPane, rootGroup);
                this.InsertInitPanes();
        }
        private void Visit(Pane pane, PaneGroup group)
        {
                // Classify returns either the current group, for panes that do not start one, or a
                // new group for this pane (empty if the pane is skipped) that its descendants add
                // to.
                PaneGroup childGroup = Classify(pane, group);
                if(pane.ChildList != null)
                {
                        foreach(Pane child in pane.ChildList)
                        {
                                Visit(child, childGroup);
                        }
                }
                // A finished subtree's leftover panes join the parent group, so a text box later
                // among the parent's children, or higher up, releases them too. Example: a picture
                // with an alpha test followed by a text box sibling; the picture's group merges
                // into the parent's group, and the text box then moves the picture to
                // pendingPanes.
                if(childGroup != group && !childGroup.IsEmpty)
                {
                        group.Merge(childGroup);
                }
        }
        private PaneGroup Classify(Pane pane, PaneGroup group)
        {
                switch(pane.kind)
                {
                        case PaneKind.Picture:
                                {
                                        Picture picture = (Picture)pane.Item;
                                        DetailState pictureState = new DetailState(picture.detailSetting, picture.materialCtr);
                                        // A pane whose material needs no alpha test is left out
                                        // of the group, so it never receives an init pane.
                                        return CreateGroup(pane, pictureState.NeedsNoAlphaTest);
                                }
                        case PaneKind.TextBox:
                                // TransferTo needs a non-empty group. Emptying the group releases
                                // the panes collected before this text box exactly once, and panes
                                // added afterwards start a new list.
                                if(!group.IsEmpty)
                                {
                                        group.TransferTo(pendingPanes);
                                }
                                return group;
                        case PaneKind.Window:
                                {
                                        Window window = (Window)pane.Item;
                                        DetailState windowState = GetWindowState(window);
                                        return CreateGroup(pane, windowState.NeedsNoAlphaTest);
                                }
                        default:
                                return group;
                }
        }
        private void InsertInitPanes()
        {
                foreach(Pane pane in pendingPanes)
                {
                        // GetInitPaneName only avoids names already in the dictionary, so each new
                        // pane is passed to AddPane with that dictionary before the next name is
                        // chosen.
                        Pane initPane = CreateInitPane(layout.PaneDictionary);
                        LayoutModel.AddPane(layout.PaneDictionary, initPane);
                        if(pane.ChildList == null)
                        {
                                pane.ChildList = new List<Pane>();
                        }
                        // Inserting at index 0 places the init pane before the pane's existing
                        // children.
                        pane.ChildList.Insert(0, initPane);
                }
        }
        private static PaneGroup CreateGroup(Pane pane, bool skipPane)
        {
                PaneGroup group = new PaneGroup();
                if(!skipPane)
                {
                        group.Add(pane);
                }
                return group;
        }
        private static DetailState GetWindowState(Window window)
        {
                // The frames are sorted on a copy, so window.frame keeps its order.
                WindowFrame[] copiedWindowFrame = new WindowFrame[window.frame.Length];
                Array.Copy(window.frame, copiedWindowFrame, copiedWindowFrame.Length);
                Array.Sort(copiedWindowFrame,
                           delegate(WindowFrame lhs, WindowFrame rhs)
                           {
                                // Sorts by descending priority, so FrameL (7) is tried first and
                                // CornerLT (0) last. An unknown frame type gets int.MaxValue and
                                // comes before all others. The subtraction cannot overflow because
                                // every priority is at least zero.
                                return GetFramePriority(rhs.frameType) - GetFramePriority(lhs.frameType);
                           });
                // The first textured frame in that order sets the state. For example, with
                // textured FrameT (1) and CornerRT (6), CornerRT wins. With no textured frame, the
                // window's content is used.
                WindowFrame windowFrame = Array.Find(copiedWindowFrame,
                                                     delegate(WindowFrame windowFrame_)
                                                     {
                                                        return HasTexture(windowFrame_);
                                                     });
                if(windowFrame == null)
                {
                        return new DetailState(window.content.detailSetting, window.content.materialCtr);
                }
                return new DetailState(windowFrame.detailSetting, windowFrame.materialCtr);
        }
        private static int GetFramePriority(WindowFrameType frameType)
        {
                switch(frameType)
                {
                        case WindowFrameType.CornerLT: return 0;
                        case WindowFrameType.CornerRT: return 6;
                        case WindowFrameType.CornerLB: return 2;
                        case WindowFrameType.CornerRB: return 4;
                        case WindowFrameType.FrameL: return 7;
                        case WindowFrameType.FrameR: return 3;
                        case WindowFrameType.FrameT: return 1;
                        case WindowFrameType.FrameB: return 5;
                        default: return int.MaxValue;
                }
        }
        private Pane CreateInitPane(Dictionary<string, Pane> paneDictionary)
        {
                Pane pane = new Pane(GetInitPaneName(paneDictionary), new Vec2(16.0f, 16.0f));
                pane.kind = PaneKind.Picture;
                // Every init pane made by this builder shares one Material, named after the first
                // init pane. The colour assignment below runs on that shared instance each time.
                if(initMaterial == null)
                {
                        initMaterial = new Material(pane.name);
                }
                initMaterial.whiteColor = new WhiteColor(0x00, 0x00, 0x00, 0x00);
                pane.Item = new Picture(initMaterial);
                return pane;
        }
        private static string GetInitPaneName(Dictionary<string, Pane> paneDictionary)
        {
                for(int i = 0; i <= 0xFFFF; ++i)
                {
                        // Tries ___INITPANE00000, ___INITPANE00001 and so on, and returns the
                        // first name not in the dictionary. Five digits cover every index up to
                        // 65535, and once all 65536 names are taken it throws.
                        string name = string.Format("___INITPANE{0:d5}", i);
                        if(!paneDictionary.ContainsKey(name))
                        {
                                return name;
                        }
                }
                throw new ConversionException("Init pane name over.");
        }
        private static bool HasTexture(WindowFrame frame)
        {
                TexMap[] texMaps;
                // The texture list is read from materialCtr when the detail setting is on and from
                // material otherwise. Any non-null array counts as a texture, even an empty one.
                if(frame.detailSetting)
                {
                        texMaps = frame.materialCtr.texMap;
                }
                else
                {
                        texMaps = frame.material.texMap;
                }
                return texMaps != null;
        }
        private class PaneGroup
        {
                /// <summary>
                /// Null means empty. Add and Merge create the list on first use, and TransferTo
                /// resets it to null.
                /// </summary>
                private List<Pane> panes;
                public bool IsEmpty
                {
                        get { return panes == null; }
                }
                public void Add(Pane pane)
                {
                        if(panes == null)
                        {
                                panes = new List<Pane>();
                        }
                        panes.Add(pane);
                }
                public void Merge(PaneGroup other)
                {
                        if(panes == null)
                        {
                                panes = new List<Pane>();
                        }
                        panes.AddRange(other.panes);
                }
                public void TransferTo(List<Pane> target)
                {
                        target.AddRange(panes);
                        panes = null;
                }
        }
        private struct DetailState
        {
                private bool detailSetting;
                private Material_CTR material;
                public DetailState(bool detailSetting, Material_CTR material)
                {
                        this.detailSetting = detailSetting;
                        this.material = material;
                }
                public bool NeedsNoAlphaTest
                {
                        get
                        {
                                // Without the detail setting, the material is always treated as
                                // needing no alpha test.
                                if(!detailSetting)
                                {
                                        return true;
                                }
                                // With the detail setting on, only an alpha compare of Always
                                // counts as needing no alpha test.
                                return IsAlwaysPassing(material.alphaCompare);
                        }
                }
                private static bool IsAlwaysPassing(Material_CTRAlphaCompare alphaCompare)
                {
                        return alphaCompare.comp == Compare.Always;
                }
        }
}
