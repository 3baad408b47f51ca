/*
 * Turns a parsed layout document into a model the converter can work from. The constructor checks
 * the document and the names it contains, builds a name-keyed table of panes headed by a synthetic
 * root pane, and links the panes into the tree given by the pane hierarchy. The material, texture
 * and font tables are built lazily, the first time their properties are read, from the pane table
 * and the file arrays kept by Setup. Building materials also stores a MaterialInfo on each
 * picture, text box and window item. Later tables such as MaterialTextureFiles depend on that step
 * and pull it in themselves.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;

using VALLELIO.LayoutBinaryConverter;
using VALLELIO.LayoutBinaryConverter.Schema.Clyt;

using Properties = VALLELIO.LayoutBinaryConverter.Properties;

#pragma warning disable 436    //  suppress "Type conflicts with imported type"

/// <summary>
/// The checks in this class report bad input as ConversionException carrying a resource message.
/// </summary>
internal class LayoutModel
{
    /// <summary>
    /// ValidateData must run before Setup, because Setup reads body.lyt, paneHierarchy and paneSet
    /// without null checks. PaneTreeBuilder receives this instance only after the pane table and
    /// tree are complete.
    /// </summary>
    public LayoutModel(Document document, string layoutName, bool isForceCreatePackingTexture, bool isLoadPackingTexture, bool skipVersionCheck)
    {
        ValidateData(document, skipVersionCheck);
        ValidateLayoutName(layoutName);
        Setup(document, isForceCreatePackingTexture);

        if (isLoadPackingTexture)
        {
            PaneTreeBuilder builder = new PaneTreeBuilder(this);
            builder.Build();
        }
    }

    /// <summary>
    /// Pane names must be unique under the table's comparer, and Dictionary.Add throws
    /// ArgumentException on a duplicate key. That exception is turned into the same-name conversion
    /// error, so a second pane called "Top" stops the conversion.
    /// </summary>
    public static void AddPane(Dictionary<string, Pane> paneTable, Pane pane)
    {
        try
        {
            paneTable.Add(pane.name, pane);
        }
        catch (ArgumentException)
        {
            throw new ConversionException(Properties.Resources.ErrorSamePaneNameExist);
        }
    }
    /// <summary>
    /// Only the name without its extension is checked, but the full string is stored. For
    /// "menu.bclyt", "menu" is checked and "menu.bclyt" is kept.
    /// </summary>
    private void ValidateLayoutName(string fileName)
    {
        if (!LayoutFileUtil.IsValidFileName(Path.GetFileNameWithoutExtension(fileName)))
        {
            throw new ConversionException(String.Format(Properties.Resources.ErrorInvalidLayoutFileName, fileName));
        }

        this.m_LayoutName = fileName;
    }

    #region Properties

    public string LayoutFileName
    {
        get { return m_LayoutName; }
    }
    public Pane RootPane
    {
        get { return m_RootPane; }
    }
    public Dictionary<string, Pane> PaneDictionary
    {
        get { return m_PaneTable; }
    }

    public List<MaterialInfo> MaterialList
    {
        get
        {
            if (m_MaterialInfoList == null)
            {
                // The out argument fills m_NameMaterialInfoTable in the same call, so the list and
                // the name table are always created together.
                m_MaterialInfoList = CreateMaterialInfoList(m_PaneTable, out m_NameMaterialInfoTable);
            }

            return m_MaterialInfoList;
        }
    }
    public Dictionary<string, MaterialInfo> MaterialDictionary
    {
        get
        {
            // The name table is only ever filled as a side effect of MaterialList, so reading the
            // field directly before that would return null.
            if (m_NameMaterialInfoTable == null)
            {
                List<MaterialInfo> materialList = MaterialList;   // caution: call MaterialList, not m_MaterialInfoList
            }
            return m_NameMaterialInfoTable;
        }
    }
    public SortedList<string, TextureFile> TextureFileIndex
    {
        get
        {
            if (m_TextureFileList == null)
            {
                // A layout with no texture array gives an empty list here rather than null.
                m_TextureFileList = CreateTextureFileList(m_UsedTextureFileList);
            }

            return m_TextureFileList;
        }
    }
    public SortedList<string, TextureFile> MaterialTextureFiles
    {
        get
        {
            if (m_MaterialIndexTextureFileList == null)
            {
                // Reading MaterialList here builds the materials first if needed, which also
                // assigns MaterialInfo to pane items before their texture maps are collected.
                m_MaterialIndexTextureFileList = GetMaterialIndexTextureFileList(MaterialList, TextureFileIndex);
            }
            return m_MaterialIndexTextureFileList;
        }
    }
    public SortedList<string, FontFile> FontFileIndex
    {
        get
        {
            if (this.m_FontFileList == null)
            {
                this.m_FontFileList = CreateFontFileList(m_UsedFontFileList);
            }

            return this.m_FontFileList;
        }
    }

    public SortedList<string, FontFile> PaneFontFiles
    {
        get
        {
            if (m_TextBoxFontFileList == null)
            {
                // Only panes whose kind is still TextBox are read. Hidden panes turned into kind
                // None under forced packing are left out.
                m_TextBoxFontFileList = GetTextBoxFontFileList(m_PaneTable.Values, FontFileIndex);
            }

            return m_TextBoxFontFileList;
        }
    }

    public GroupSet GroupSet
    {
        get { return m_GroupSet; }
    }

    public ScreenSetting ScreenSetting
    {
        get { return m_ScreenSetting; }
    }

    #endregion Properties




    #region Validators

    private static void ValidateData(Document document, bool skipVersionCheck)
    {
        if (document == null)
        {
            throw new ConversionException(Properties.Resources.ErrorEmptyData);
        }

        //  validate version
        if (skipVersionCheck == false)
        {
            // The version check is skipped on request (-skip-version); the null checks below
            // still apply.
            LayoutUtil.ValidateVersion(document.version);
        }

        if (document.body == null)
        {
            throw new ConversionException(Properties.Resources.ErrorEmptyData);
        }
        var lyt = document.body.lyt;

        if (lyt == null)
        {
            throw new ConversionException(Properties.Resources.ErrorEmptyData);
        }
        if (lyt.paneHierarchy == null)
        {
            throw new ConversionException(Properties.Resources.ErrorEmptyData);
        }
        if (lyt.paneHierarchy.paneTree == null)
        {
            throw new ConversionException(Properties.Resources.ErrorEmptyData);
        }
        if (lyt.paneHierarchy.paneTree.paneTree == null)
        {
            throw new ConversionException(Properties.Resources.ErrorEmptyData);
        }

        if (lyt.paneSet == null)
        {
            throw new ConversionException(Properties.Resources.ErrorEmptyData);
        }

        // Groups are checked recursively from the root group. Pane references are checked for name
        // format only, not for whether the pane exists in the pane set.
        ValidateGroup(lyt.groupSet.group);
    }
    private static void ValidateGroup(Group group)
    {
        ValidateGroupName(group.name);

        if (group.paneRef != null)
        {
            foreach (GroupPaneRef paneRef in group.paneRef)
            {
                ValidatePaneName(paneRef.name);
            }
        }

        if (group.group != null)
        {
            foreach (Group childGroup in group.group)
            {
                ValidateGroup(childGroup);
            }
        }
    }
    private void Setup(Document document, bool isForceCreatePackingTexture)
    {
        var lyt = document.body.lyt;

        // The screen setting must be stored before CreateRootPane, which reads its layout size and
        // origin.
        m_GroupSet = lyt.groupSet;
        m_ScreenSetting = lyt.screenSetting;
        m_UsedTextureFileList = lyt.textureFile;
        m_UsedFontFileList = lyt.fontFile;

        // The comparison is culture-invariant and case-sensitive, so "Pic" and "pic" are separate
        // panes, while texture and font names below are compared ignoring case.
        m_PaneTable = new Dictionary<string, Pane>(DefaultStringComparer);

        //  add root pane
        m_RootPane = CreateRootPane();
        // The root pane goes in first, so a pane in paneSet also named "RootPane" is rejected as a
        // duplicate name.
        AddPane(m_PaneTable, m_RootPane);

        //  setup pane-entity
        foreach (Pane pane in lyt.paneSet)
        {
            // Validation comes before insertion, so a null or empty name raises the pane-name
            // error instead of reaching Dictionary.Add.
            ValidatePane(pane, isForceCreatePackingTexture);
            AddPane(m_PaneTable, pane);
        }

        //  resolve tree structure
        SetupPaneTree(lyt.paneHierarchy, m_RootPane, m_PaneTable);
    }
    private Pane CreateRootPane()
    {
        // The root pane always has a fixed name and the layout's size.
        Pane pane = new Pane(
            "RootPane",
            m_ScreenSetting.layoutSize);

        // For other origins the base position is whatever the Pane constructor sets.
        if (m_ScreenSetting.origin == ScreenOriginType.Center)
        {
            pane.basePositionType.x = HorizontalPosition.Center;
            pane.basePositionType.y = VerticalPosition.Center;
        }

        return pane;
    }
    private static void ValidatePane(Pane pane, bool isForceCreatePackingTexture)
    {
        ValidatePaneName(pane.name);
        ValidatePaneUserData(pane);
        if (isForceCreatePackingTexture && pane.hidden)
        {
            // Changing the kind makes a hidden pane fall into the default branch of
            // CreateMaterialInfoList, so no material is registered for it, and into the skip
            // branch of GetTextBoxFontFileList.
            pane.kind = PaneKind.None;
        }
    }

    private static void SetupPaneTree(PaneHierarchy paneHierarchy, Pane rootPane, Dictionary<string, Pane> paneTable)
    {
        PaneTree rootPaneTree = paneHierarchy.paneTree;
        // The top level of the hierarchy becomes the root pane's children, with the list sized to
        // match.
        rootPane.ChildList = new List<Pane>(rootPaneTree.paneTree.Length);

        foreach (var childPaneTree in rootPaneTree.paneTree)
        {
            SetupChildPaneTree(childPaneTree, rootPane, paneTable);
        }
    }
    private static void SetupChildPaneTree(PaneTree paneTree, Pane parentPane, Dictionary<string, Pane> paneTable)
    {
        // Each node is resolved by name in the table filled in Setup. A name that is not present
        // makes the indexer throw KeyNotFoundException.
        Pane currentPane = paneTable[paneTree.name];
        parentPane.ChildList.Add(currentPane);

        // Leaf nodes have no child array, and their ChildList is left as the Pane had it.
        if (paneTree.paneTree != null)
        {
            currentPane.ChildList = new List<Pane>(paneTree.paneTree.Length);
            foreach (var childPaneTree in paneTree.paneTree)
            {
                SetupChildPaneTree(childPaneTree, currentPane, paneTable);
            }
        }
    }
    private static void ValidatePaneName(string name)
    {
        //  not null or empty
        if (String.IsNullOrEmpty(name))
        {
            throw new ConversionException(
                String.Format(Properties.Resources.ErrorInvalidPaneName, name));
        }

        //  length
        const int DefaultNameLength = 16;   //  exclude null-terminator
        // The limit counts characters, so a 16-character name passes and a 17-character one is
        // rejected.
        if (name.Length > DefaultNameLength)
        {
            throw new ConversionException(
                String.Format(Properties.Resources.ErrorInvalidPaneName, name));
        }
    }

    private static void ValidatePaneUserData(Pane pane)
    {
        const int DefaultUserDataLength = 8;               // exclude null-terminator

        if (pane.userData == null)
        {
            return;
        }

        // Only the first user-data entry is examined, and it must be a string entry.
        UserDataString uds = pane.userData[0] as UserDataString;
        if (uds == null)
        {
            throw new ConversionException(
                String.Format(Properties.Resources.ErrorInvalidUserData, pane.userData[0]));
        }

        // An empty string is accepted without a length check.
        if (String.IsNullOrEmpty(uds.Value))
        {
            return;
        }

        //  length
        if (uds.Value.Length > DefaultUserDataLength)
        {
            // For example, a 9-character value exceeds the 8-character limit and fails.
            throw new ConversionException(
                String.Format(Properties.Resources.ErrorInvalidUserData, uds.Value));
        }
    }
    /// <summary>
    /// Groups use the same rules as panes: a non-empty name of at most 16 characters.
    /// </summary>
    public static void ValidateGroupName(string name)
    {
        const int DefaultNameLength = 16;   //  exclude null-terminator

        //  not null or empty
        if (String.IsNullOrEmpty(name))
        {
            throw new ConversionException(
                String.Format(Properties.Resources.ErrorInvalidGroupName, name));
        }

        //  length
        if (name.Length > DefaultNameLength)
        {
            throw new ConversionException(
                String.Format(Properties.Resources.ErrorInvalidGroupName, name));
        }
    }

    #endregion Validators



    #region Factories

    private static List<MaterialInfo> CreateMaterialInfoList(Dictionary<string, Pane> paneTable, out Dictionary<string, MaterialInfo> nameMaterialInfoTable)
    {
        List<MaterialInfo> materialInfoList = new List<MaterialInfo>();
        // Material names are compared case-sensitively, so two materials that differ only in case
        // count as separate names.
        nameMaterialInfoTable = new Dictionary<string, MaterialInfo>(MaterialNameComparer);

        // The registry writes into the list and table created just above, and those are what the
        // caller receives.
        MaterialRegistry materialRegistry = new MaterialRegistry(materialInfoList, nameMaterialInfoTable);

        foreach (Pane pane in paneTable.Values)
        {
            switch (pane.kind)
            {
                case PaneKind.Picture:
                    {
                        Picture picture = (Picture)pane.Item;
                        // RegisterMaterial may return an existing instance that has the same name
                        // and content, so several items can share one MaterialInfo.
                        picture.MaterialInfo = materialRegistry.RegisterMaterial(
                            MaterialInfoBuilder.Build(
                                pane,
                                picture.material,
                                picture.materialCtr,
                                true,
                                picture.detailSetting));
                    }
                    break;
                case PaneKind.TextBox:
                    {
                        TextBox textBox = (TextBox)pane.Item;
                        textBox.MaterialInfo = materialRegistry.RegisterMaterial(
                            MaterialInfoBuilder.Build(
                                pane, textBox.material,
                                textBox.materialCtr,
                                false,
                                false));
                    }
                    break;
                case PaneKind.Window:
                    {
                        Window window = (Window)pane.Item;
                        window.content.MaterialInfo = materialRegistry.RegisterMaterial(
                            MaterialInfoBuilder.Build(
                                pane,
                                window.content.material,
                                window.content.materialCtr,
                                true,
                                window.content.detailSetting));

                        // Each frame gets its own material, registered after the window's content
                        // material.
                        foreach (WindowFrame windowFrame in window.frame)
                        {
                            windowFrame.MaterialInfo = materialRegistry.RegisterMaterial(
                                MaterialInfoBuilder.Build(
                                    pane,
                                    windowFrame.material,
                                    windowFrame.materialCtr,
                                    true,
                                    windowFrame.detailSetting));
                        }

                        //  the other frames must have as many textures as the default frame
                        if (window.useLTMaterial != null && window.useLTMaterial.value)
                        {
                            // The frame whose type is Default sets the texture count the other
                            // frames must match.
                            WindowFrame defaultFrame = Array.Find(window.frame, MatchByDefaultType);
                            // A material with no texture maps counts as zero.
                            int defaultTexMapCount = (defaultFrame.MaterialInfo.texMap == null) ? 0 : defaultFrame.MaterialInfo.texMap.Length;

                            foreach (WindowFrame windowFrame in window.frame)
                            {
                                if (windowFrame.frameType == WindowFrameType.Default)
                                {
                                    continue;
                                }

                                int texMapCount = (windowFrame.MaterialInfo.texMap == null) ? 0 : windowFrame.MaterialInfo.texMap.Length;
                                // If the default frame has 2 texture maps and a corner frame has
                                // 1, the conversion stops with the pane name and frame type in the
                                // message.
                                if (texMapCount != defaultTexMapCount)
                                {
                                    throw new ConversionException(string.Format(Properties.Resources.ErrorMissingFrameTexture, pane.name, windowFrame.frameType.ToString()));
                                }

                                // The flag is set on the registered instance, so any item sharing
                                // that MaterialInfo sees it too.
                                windowFrame.MaterialInfo.UseTextureOnly = true;
                            }
                        }
                    }
                    break;

                default:
                    break;
            }
        }
        return materialInfoList;
    }

    private static SortedList<string, TextureFile> CreateTextureFileList(TextureFile[] array)
    {
        SortedDictionary<string, TextureFile> dictionary;

        // No texture array gives an empty list with the same ignore-case comparer, so later
        // lookups behave the same way.
        if (array == null)
        {
            return new SortedList<string, TextureFile>(0, StringComparerIgnoreCase);
        }

        dictionary = new SortedDictionary<string, TextureFile>(StringComparerIgnoreCase);

        foreach (TextureFile textureFile in array)
        {
            string textureFileName = textureFile.GetName();
            // GetName returning empty means no usable name could be taken from the image path,
            // which is reported with that path.
            if (textureFileName == string.Empty)
            {
                throw new ConversionException(string.Format(Properties.Resources.ErrorInvalidFileName, textureFile.imagePath));
            }
            if (LayoutFileUtil.IsValidFileName(textureFileName) == false)
            {
                throw new ConversionException(string.Format(Properties.Resources.ErrorInvalidTextureFileName, textureFile.imagePath));
            }

            try
            {
                // Duplicates are found ignoring case, so "Bg" and "bg" collide and raise the
                // same-name error.
                dictionary.Add(textureFileName, textureFile);
            }
            catch (ArgumentException)
            {
                throw new ConversionException(string.Format(Properties.Resources.ErrorSameTexFileNameExist, textureFileName));
            }
        }

        // The sorted dictionary already holds the entries in key order, and they are copied into a
        // SortedList for indexed access.
        return new SortedList<string, TextureFile>(dictionary, StringComparerIgnoreCase);
    }



    #endregion Factories
    private static SortedList<string, TextureFile> GetMaterialIndexTextureFileList(
        IEnumerable<MaterialInfo> materialInfoList,
        SortedList<string, TextureFile> baseTextureFileList)
    {
        string name;
        TexMap[] texMap;

        // Using the base list's comparer keeps lookups here case-insensitive, matching
        // TextureFileIndex.
        SortedDictionary<string, TextureFile> textureFileDictionary = new SortedDictionary<string, TextureFile>(baseTextureFileList.Comparer);

        foreach (var materialInfo in materialInfoList)
        {
            texMap = materialInfo.texMap;
            for (int i = 0; i < texMap.Length; ++i)
            {
                name = texMap[i].imageName;
                // A texture used by several maps or materials is added only once.
                if (textureFileDictionary.ContainsKey(name))
                {
                    continue;
                }

                try
                {
                    // The lookup ignores case, and the stored key keeps the spelling of the first
                    // texture map that used it. A name missing from the base list is reported as
                    // not found.
                    textureFileDictionary.Add(name, baseTextureFileList[name]);
                }
                catch (KeyNotFoundException)
                {
                    throw new ConversionException(string.Format(Properties.Resources.ErrorTexFileNameNotFound, name));
                }
            }
        }

        // The result is the subset of declared textures that some material actually references.
        return new SortedList<string, TextureFile>(textureFileDictionary, textureFileDictionary.Comparer);
    }

    private static SortedList<string, FontFile> CreateFontFileList(FontFile[] array)
    {
        SortedDictionary<string, FontFile> dictionary;

        if (array == null)
        {
            // Same rules as textures: a null array gives an empty ignore-case list.
            return new SortedList<string, FontFile>(0, StringComparerIgnoreCase);
        }

        dictionary = new SortedDictionary<string, FontFile>(StringComparerIgnoreCase);

        foreach (FontFile fontFile in array)
        {
            string fontFileName = fontFile.GetName();
            if (fontFileName == string.Empty)
            {
                throw new ConversionException(string.Format(Properties.Resources.ErrorInvalidFileName, fontFile.path));
            }
            if (LayoutFileUtil.IsValidFileName(fontFileName) == false)
            {
                throw new ConversionException(string.Format(Properties.Resources.ErrorInvalidFontFileName, fontFile.path));
            }

            try
            {
                dictionary.Add(fontFileName, fontFile);
            }
            catch (ArgumentException)
            {
                // For example, "Main" and "main" are the same font file here.
                throw new ConversionException(string.Format(Properties.Resources.ErrorSameFontFileNameExist, fontFileName));
            }
        }

        return new SortedList<string, FontFile>(dictionary, StringComparerIgnoreCase);
    }

    private static SortedList<string, FontFile> GetTextBoxFontFileList(
        IEnumerable<Pane> panes,
        SortedList<string, FontFile> baseFontFileList)
    {
        // Only fonts named by text boxes are collected, each once, and they are looked up ignoring
        // case.
        SortedDictionary<string, FontFile> fontFileDictionary = new SortedDictionary<string, FontFile>(baseFontFileList.Comparer);

        foreach (Pane pane in panes)
        {
            if (pane.kind != PaneKind.TextBox)
            {
                continue;
            }

            // The kind check above ensures Item is a TextBox here.
            TextBox textBox = (pane.Item as TextBox);
            string name = textBox.font;

            if (fontFileDictionary.ContainsKey(name))
            {
                continue;
            }

            try
            {
                // A font name that no declared font file matches is reported as not found.
                fontFileDictionary.Add(name, baseFontFileList[name]);
            }
            catch (KeyNotFoundException)
            {
                throw new ConversionException(string.Format(Properties.Resources.ErrorFontFileNameNotFound, name));
            }
        }

        return new SortedList<string, FontFile>(fontFileDictionary, baseFontFileList.Comparer);
    }
	/// <summary>
	/// Predicate for Array.Find, selecting the frame whose type is Default.
	/// </summary>
	private static bool MatchByDefaultType(WindowFrame obj)
	{
		return (obj.frameType == WindowFrameType.Default);
	}
	/// <summary>
	/// Culture-invariant and case-sensitive comparer for pane names.
	/// </summary>
	private static readonly System.StringComparer
		DefaultStringComparer = System.StringComparer.InvariantCulture;
	private static readonly System.StringComparer
		MaterialNameComparer = System.StringComparer.InvariantCulture;
	/// <summary>
	/// Ignore-case comparer shared by the texture and font file tables.
	/// </summary>
	private static readonly System.StringComparer
		StringComparerIgnoreCase = System.StringComparer.InvariantCultureIgnoreCase;
	private VALLELIO.LayoutBinaryConverter.Schema.Clyt.GroupSet
		m_GroupSet;
	private VALLELIO.LayoutBinaryConverter.Schema.Clyt.ScreenSetting
		m_ScreenSetting;
	/// <summary>
	/// Raw texture array from the document, kept until TextureFileIndex builds its table from it.
	/// </summary>
	private VALLELIO.LayoutBinaryConverter.Schema.Clyt.TextureFile[]
		m_UsedTextureFileList;
	private VALLELIO.LayoutBinaryConverter.Schema.Clyt.FontFile[]
		m_UsedFontFileList;
	private string
		m_LayoutName;
	/// <summary>
	/// Synthetic root pane. It is the parent of every top-level pane and is also stored in
	/// m_PaneTable.
	/// </summary>
	private VALLELIO.LayoutBinaryConverter.Schema.Clyt.Pane
		m_RootPane;
	/// <summary>
	/// Every pane keyed by name, root pane included, filled once in Setup.
	/// </summary>
	private System.Collections.Generic.Dictionary<string, VALLELIO.LayoutBinaryConverter.Schema.Clyt.Pane>
		m_PaneTable;
	/// <summary>
	/// Unique materials in registration order; each one's BinaryIndex equals its position here.
	/// </summary>
	private System.Collections.Generic.List<VALLELIO.LayoutBinaryConverter.Schema.Clyt.MaterialInfo>
		m_MaterialInfoList;
	private System.Collections.Generic.Dictionary<string, VALLELIO.LayoutBinaryConverter.Schema.Clyt.MaterialInfo>
		m_NameMaterialInfoTable;
	/// <summary>
	/// Caches from here down stay null until their property is first read, and are then kept.
	/// </summary>
	private System.Collections.Generic.SortedList<string, VALLELIO.LayoutBinaryConverter.Schema.Clyt.TextureFile>
		m_TextureFileList;
	private System.Collections.Generic.SortedList<string, VALLELIO.LayoutBinaryConverter.Schema.Clyt.TextureFile>
		m_MaterialIndexTextureFileList;
	private System.Collections.Generic.SortedList<string, VALLELIO.LayoutBinaryConverter.Schema.Clyt.FontFile>
		m_FontFileList;
	private System.Collections.Generic.SortedList<string, VALLELIO.LayoutBinaryConverter.Schema.Clyt.FontFile>
		m_TextBoxFontFileList;
	/// <summary>
	/// Removes duplicate materials by name while appending each new one to the list and table
	/// supplied by the caller.
	/// </summary>
	private class MaterialRegistry
	{
		private readonly System.Collections.Generic.List<VALLELIO.LayoutBinaryConverter.Schema.Clyt.MaterialInfo>
			materialInfoList;
		private readonly System.Collections.Generic.Dictionary<string, VALLELIO.LayoutBinaryConverter.Schema.Clyt.MaterialInfo>
			nameMaterialInfoTable;
		/// <summary>
		/// The collections are shared, not copied, so registrations show up directly in the
		/// caller's list and table.
		/// </summary>
		public MaterialRegistry(System.Collections.Generic.List<VALLELIO.LayoutBinaryConverter.Schema.Clyt.MaterialInfo> materialInfoList, System.Collections.Generic.Dictionary<string, VALLELIO.LayoutBinaryConverter.Schema.Clyt.MaterialInfo> nameMaterialInfoTable)
		{
			this.materialInfoList = materialInfoList;
			this.nameMaterialInfoTable = nameMaterialInfoTable;
		}
		public VALLELIO.LayoutBinaryConverter.Schema.Clyt.MaterialInfo RegisterMaterial(VALLELIO.LayoutBinaryConverter.Schema.Clyt.MaterialInfo source)
		{
			VALLELIO.LayoutBinaryConverter.Schema.Clyt.MaterialInfo maybeSameMaterialInfo;
			// The name is looked up first: a known name is either reused or rejected, and only an
			// unknown name is added.
			if (nameMaterialInfoTable.TryGetValue(source.name, out maybeSameMaterialInfo))
			{
				// A same-named material with equal content is returned instead of source, so
				// callers must use the return value.
				if (source.EqualsContent(maybeSameMaterialInfo))
				{
					return maybeSameMaterialInfo;
				}
				else
				{
					throw new ConversionException(string.Format(VALLELIO.LayoutBinaryConverter.Properties.Resources.ErrorSameMaterialNameExist, source.name));
				}
			}
			nameMaterialInfoTable.Add(source.name, source);
			// The index is the list count before the add. The first new material gets 0 and the
			// second gets 1, and a reused material does not advance the count.
			source.BinaryIndex = materialInfoList.Count;
			materialInfoList.Add(source);
			return source;
		}
	}
}
