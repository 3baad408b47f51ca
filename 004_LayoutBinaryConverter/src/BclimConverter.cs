using System.Collections.Generic;
using System.IO;
using VALLELIO.LayoutBinaryConverter.Schema.Clyt;

/// <summary>
/// テクスチャ操作に関する機能を提供します。
/// </summary>
public class BclimConverter
{
    /// <summary>
    /// テクスチャ情報を保持する構造体。
    /// </summary>
    private struct FileHeader
    {
        /// <summary>
        /// 指定したストリームから読み取ったデータでテクスチャ情報を初期化する。
        /// </summary>
        /// <param name="reader">データを読み取り元のストリーム。</param>
        public FileHeader(BinaryReader reader)
        {
            // Fields are read in declaration order with mixed widths, so reordering them or
            // changing a read width shifts every later field.
            IdLength = reader.ReadByte();
            ColorMapType = reader.ReadByte();
            ImageType = reader.ReadByte();
            ColorMapOrigin = reader.ReadInt16();
            ColorMapLength = reader.ReadInt16();
            ColorMapEntrySize = reader.ReadByte();
            XOrigin = reader.ReadInt16();
            YOrigin = reader.ReadInt16();
            Width = reader.ReadInt16();
            Height = reader.ReadInt16();
            // Only this byte is used by CheckHeader, which treats a value of 32 as the accepted
            // case.
            PixelDepth = reader.ReadByte();
            ImageDescriptor = reader.ReadByte();
        }

        /// <summary>
        /// ID フィールドの長さを取得する。
        /// </summary>
        public readonly byte IdLength;

        /// <summary>
        /// 画像の種類を取得する。
        /// </summary>
        /// <remarks>
        /// 0 …… カラーマップがないことを表します。<br />
        /// 1 …… カラーマップがあることを表します。
        /// </remarks>
        public readonly byte ColorMapType;

        /// <summary>
        /// 実際の画像データの画像タイプを取得する。
        /// </summary>
        /// <remarks>
        /// 0 …… No Image Data<br />
        /// 1 …… Color Mapped<br />
        /// 2 …… True Color<br />
        /// 3 …… Black and White<br />
        /// 9 …… Run Length Encoded, Color Mapped<br />
        /// 10 …… Run Length Encoded, True Color<br />
        /// 11 …… Run Length Encoded, Black and White
        /// </remarks>
        public readonly byte ImageType;

        /// <summary>
        /// カラーマップの開始位置を取得する。
        /// </summary>
        public readonly short ColorMapOrigin;

        /// <summary>
        /// カラーマップの長さを取得する。
        /// </summary>
        public readonly short ColorMapLength;

        /// <summary>
        /// カラーマップの個々の色を記述するカラーマップ要素のビット数を取得する。
        /// </summary>
        public readonly byte ColorMapEntrySize;

        /// <summary>
        /// 画像の X 原点を取得する。
        /// </summary>
        public readonly short XOrigin;

        /// <summary>
        /// 画像の Y 原点を取得する。
        /// </summary>
        public readonly short YOrigin;

        /// <summary>
        /// 画像の幅を取得する。
        /// </summary>
        public readonly short Width;

        /// <summary>
        /// 画像の高さを取得する。
        /// </summary>
        public readonly short Height;

        /// <summary>
        /// ピクセルあたりのビット数を取得する。
        /// </summary>
        /// <remarks>
        /// たとえば、24 ビットの画像は 1 ピクセルにつき 24 ビットのデータが格納されています。<br />
        /// この設定は、各ピクセルに必要なビットの数を指定します。
        /// </remarks>
        public readonly byte PixelDepth;

        /// <summary>
        /// イメージ記述を保持するバイトの列。
        /// </summary>
        /// <remarks>
        /// イメージのピクセル順序を指定します。<br />
        /// 0-3 ビットは属性ビットを格納 （整列したオーバレイまたは属性に使われます）。<br />
        /// 4-5 ビットはイメージの左上角と左下角 (0,0) から右上角と右下角までのベクトルを表現します。<br />
        /// 例えば 00 左下角、 01 右下角 10 左上角 11 右上角。<br />
        /// 6-7 ビットはゼロにセットします。
        /// </remarks>
        public readonly byte ImageDescriptor;
    }

    /// <summary>
    /// 指定した画像テクスチャが 1 ピクセル 32 ビットの形式かを判定する。
    /// </summary>
    /// <param name="path">TGA ファイルのパス。</param>
    /// <returns>1 ピクセル 32 ビットであるなら true 、それ以外なら false 。</returns>
    public static bool CheckHeader(string path)
    {
        // The stream is opened without sharing flags, so a writer holding the file open makes this
        // call fail.
        using (BinaryReader reader = new BinaryReader(new FileStream(path, FileMode.Open, FileAccess.Read)))
        {
            /* ヘッダの取得 */
            FileHeader header = new FileHeader(reader);

            /* ヘッダから判定 */
            return header.PixelDepth == 32;
        }
    }

    /// <summary>
    /// 指定した画像からテクスチャ情報ファイルを作成する。
    /// </summary>
    /// <param name="imagePath">画像ファイルのパス。</param>
    /// <param name="outputPath">作成する BCLIM ファイルのパス。</param>
    /// <param name="bigEndian">ビッグ エンディアンであるかどうかを示す値。</param>
    private static void CreateBclim(string imagePath, string outputPath, bool bigEndian)
    {
        TextureInfo image = null;
        using (Stream input = new FileStream(imagePath, FileMode.Open, FileAccess.Read, FileShare.Read))
        {
            try
            {
                // A null result is turned into IncompleteDataException below, so an unreadable
                // image reports "No additional information" rather than a null reference.
                image = TextureReader.Read(input);

                /* 基本判定 */
                if (image == null) throw new IncompleteDataException();
                // Width and height are each limited to 0..1024, so a zero-sized image passes these
                // checks.
                if (image.ImageSize.Width < 0 || image.ImageSize.Width > 1024) throw new MalformedDataException();
                if (image.ImageSize.Height < 0 || image.ImageSize.Height > 1024) throw new MalformedDataException();
                // Empty pixel data is rejected because nothing would be written before the header.
                if (image.Texels == null || image.Texels.Length <= 0) throw new MalformedDataException();
                // Only values 1 to 11 pass here, and anything but 1 is then rejected as a
                // mipmapped image.
                if (image.MipLevels < 1 || image.MipLevels > 11) throw new MalformedDataException();
            }
            catch (IncompleteDataException e)
            {
                throw new LayoutException(string.Format("No additional information ({0})", imagePath), e);
            }
            catch (MalformedDataException e)
            {
                throw new LayoutException(string.Format("Invalid additional information ({0})", imagePath), e);
            }
        }

        /* 形式判定 */
        if (image.MipLevels != 1) throw new LayoutException("Not support mipmap");

        /* 情報ファイルの作成 */
        using (Stream output = new FileStream(outputPath, FileMode.Create, FileAccess.Write, FileShare.Write))
        {
            /* 画像データの出力 */
            string format = image.Format;
            int width = image.ImageSize.Width;
            int height = image.ImageSize.Height;
            int dataSize = image.Texels.Length;
            // Pixel data is written first, so the header follows the padded data at the end of the
            // file.
            output.Write(image.Texels, 0, dataSize);

            /* 4byte 境界の巻き上げ処理 */
            if (dataSize % 4 > 0) output.Write(new byte[3], 0, 4 - dataSize % 4);

            /* ヘッダの作成 */
            long headerPosition = output.Position;
            BclimFooterWriter writer = new BclimFooterWriter(output);
            // Writes a placeholder header with size 0, which is rewritten once the total length is
            // known.
            writer.WriteFileHeader(0u, (ushort)0, bigEndian);
            writer.WriteImageBlockHead(format, width, height);
            writer.WriteDataSize((uint)dataSize);

            /* ファイルサイズを上書きする */
            long endPosition = output.Position;
            // Seeks back to the header start so the second call overwrites the placeholder in
            // place instead of appending.
            output.Position = headerPosition;
            // The end position is the whole file length, since the header sits last, and it must
            // fit in 32 bits.
            writer.WriteFileHeader((uint)endPosition, (ushort)1, bigEndian);
        }
    }

    /// <summary>
    /// 指定した画像からテクスチャ情報ファイルを作成する。
    /// </summary>
    /// <remarks>
    /// テクスチャ情報ファイルは同名かつ拡張子を bclim とします。
    /// </remarks>
    /// <param name="imagePath">画像ファイルのパス。</param>
    /// <param name="outputDirectory">作成先のフォルダのパス。</param>
    /// <param name="format">テクスチャ フォーマット。</param>
    private static void CreateBclimFile(string imagePath, string outputDirectory, TexelFormat format)
    {
        // The output keeps the image's base name with a bclim extension, so two images with the
        // same name in different folders overwrite each other.
        string outputPath = Path.Combine(outputDirectory, Path.GetFileNameWithoutExtension(imagePath) + ".bclim");

        /* 情報ファイルの作成 */
        try
        {
            // The format argument is not passed on, and output is always written little endian.
            CreateBclim(imagePath, outputPath, false);
        }
        catch (LayoutException)
        {
            /* 生成したファイルは削除する */
            if (File.Exists(outputPath)) File.Delete(outputPath);
            // Only LayoutException removes the partial file; other exceptions such as IOException
            // leave it on disk.
            throw;
        }
    }

    /// <summary>
    /// 配下のテクスチャ情報ファイルを作成する。
    /// </summary>
    /// <remarks>
    /// テクスチャ情報ファイルは同名かつ拡張子を bclim とします。
    /// </remarks>
    /// <param name="baseDirectory">画像ファイルの相対パスの基準となるディレクトリのパス。</param>
    /// <param name="textures">作成する対象のテクスチャ情報。</param>
    /// <param name="outputBase">出力先ディレクトリを作成する基準のパス。</param>
    public static void ConvertAll(string baseDirectory, ICollection<TextureFile> textures, string outputBase)
    {
        // Returning early means no output directory is created for an empty collection.
        if (textures.Count == 0) return;

        // The numeric argument is passed through unchanged to select the directory name.
        string outputDirectory = LayoutFileUtil.CreateNamedDirectory(outputBase, 1953066343u);
        foreach (TextureFile texture in textures)
        {
            /* 情報ファイルの作成 */
            string imagePath = LayoutFileUtil.ResolveRelativePath(baseDirectory, texture.imagePath);
            // A failing texture stops the loop, and textures converted before it keep their files.
            CreateBclimFile(imagePath, outputDirectory, texture.format);
        }
    }
}
