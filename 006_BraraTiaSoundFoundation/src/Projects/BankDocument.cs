/*
 * Holds a sound bank model as a document: a non-empty type name given at construction, the root
 * Bank, and a name-keyed dictionary that receives the Bank when it is assigned. TopComponents
 * presents that Bank as the only top-level component, so SoundDocument's dirty tracking visits
 * just the bank tree.
 */
using System;
using BraraTia.SoundFoundation.Core;
namespace BraraTia.SoundFoundation.Projects
{
    /// <summary>
    /// the class of the model of the bank document
    /// </summary>
    public class BankDocument : SoundDocument
    {
        private String _typeName = String.Empty;

        private ComponentDictionaryImpl _itemDictionary;

        /// <summary>
        /// ファイル構造インスタンス
        /// </summary>
        private Bank _bank;

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="documentTypeName">application name</param>
        /// <exception cref="ArgumentNullException">documentTypeName == null</exception>
        /// <exception cref="ArgumentException">documentTypeName.Length == 0</exception>
        public BankDocument(String documentTypeName)
        {
            // Null and empty names are rejected separately: null gives ArgumentNullException and
            // "" gives ArgumentException.
            if (documentTypeName == null)
            {
                throw new ArgumentNullException("documentTypeName");
            }

            if (documentTypeName.Length == 0)
            {
                throw new ArgumentException("documentTypeName.Length must not be 0.");
            }
            _typeName = documentTypeName;
            _itemDictionary = new ComponentDictionaryImpl();
        }

        /// <summary>
        /// ファイル構造ルートオブジェクトを取得・設定する
        /// </summary>
        public Bank Bank
        {
            get { return _bank; }
            set
            {
                // Each assignment also adds the new Bank to _itemDictionary under the Name it has
                // at that moment; nothing here removes the previously assigned Bank from the
                // dictionary.
                _bank = value;
                _itemDictionary.Add(_bank.Name, _bank);
            }
        }

        /// <summary>
        /// displayed type name
        /// </summary>
        public override String TypeName
        {
            get { return this._typeName; }
        }

        public override Object Clone()
        {
            return null;
        }

        public override Component[] TopComponents
        {
            get
            {
                // Builds a new one-element array on every read, holding whatever Bank is currently
                // set.
                return new Component[]
                {
                    this.Bank,
                };
            }
        }

    }
}
