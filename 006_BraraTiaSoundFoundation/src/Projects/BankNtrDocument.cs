namespace BraraTia.SoundFoundation.Projects
{
    using BraraTia.SoundFoundation.Documents;
    using BraraTia.SoundFoundation.Legacies.FileFormat.NitroFileFormat;

    /// <summary>
    /// ルートゾーンのバンクドキュメント。[Nitro]
    /// </summary>
    public class BankNtrDocument : Document
    {
        #region Properties

        /// <summary>
        /// バンクの情報を取得または設定する。
        /// </summary>
        /// <value>Nitro バンクとそのデータ。</value>
        /// <remarks>プロパティ Data は Nitro 用のバンクファイルです。</remarks>
        public NitroTextBank Bank
        {
            // Null until BankNtrDocumentReader.Read assigns it.
            get;
            set;
        }

        /// <summary>
        /// ドキュメントの型の名前を取得する。
        /// </summary>
        public override string TypeName
        {
            get
            {
                // Must equal BankNtrDocumentFactory.TypeName and
                // BankNtrDocumentReader.DocumentTypeName. These matching strings tie document,
                // factory and reader together.
                return "Nitro Bank LegacyDocument";
            }
        }

        #endregion

        /// <summary>
        /// 正確なコピーを実行する。
        /// </summary>
        /// <returns>この ドキュメント のコピー。</returns>
        public override object Clone()
        {
            return null;
        }
    }
}
