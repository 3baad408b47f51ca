/*
 * Writes a layout model as a binary file in a subdirectory of the output root, then converts its
 * textures and copies its pane font archives under the same root. The constructor's flags stay
 * fixed for the instance and shape each WriteLayout call.
 */
using System.IO;
using VALLELIO.LayoutBinaryConverter.Schema.Clyt;

class LayoutArchiveWriter
{
	private readonly bool reservedOption;

	private readonly bool unescapeText;

	private readonly bool strict;

	private readonly bool materialTexturesOnly;

	public LayoutArchiveWriter(bool reservedOption, bool unescapeText, bool strict, bool materialTexturesOnly)
	{
		this.reservedOption = reservedOption;
		this.unescapeText = unescapeText;
		this.strict = strict;
		this.materialTexturesOnly = materialTexturesOnly;
	}

	public void WriteLayout(string outputRoot, string inputPath, LayoutModel layout)
	{
		string path = LayoutFileUtil.CreateNamedDirectory(outputRoot, 1651276148u);
		string outputPath = LayoutFileUtil.BuildOutputPath(path, null, inputPath, null);
		// FileMode.Create overwrites an existing file of the same name, and the using block closes
		// the stream before textures are converted.
		using (FileStream output = new FileStream(outputPath, FileMode.Create, FileAccess.Write, FileShare.None))
		{
			LayoutWriter writer = new LayoutWriter(new BinaryOutputStream(output), layout, unescapeText, strict);
			writer.WriteLayout();
		}
		// With materialTexturesOnly set, only textures referenced by materials are converted;
		// otherwise every entry in the texture index is.
		BclimConverter.ConvertAll(inputPath, materialTexturesOnly ? layout.MaterialTextureFiles.Values : ((System.Collections.Generic.ICollection<TextureFile>)layout.TextureFileIndex.Values), outputRoot);
		FontArchiveCopier.CopyFontArchives(inputPath, (System.Collections.Generic.ICollection<FontFile>)layout.PaneFontFiles.Values, outputRoot);
	}
}
