/*
 * Holds the settings for one sound list output: a name, a title, a file path, an output type and a
 * keyed collection of ListOutput entries keyed by their Name. The three strings start empty and
 * their setters reject null. The constructor sets the output type to EachSoundSet and creates the
 * list. Clone copies the values into a fresh instance and adds a clone of each list entry.
 */
using System;
using BraraTia.ToolDevelopmentKit;
using BraraTia.ToolDevelopmentKit.Collections;

namespace BraraTia.SoundFoundation.Projects
{
    /// <summary>
    /// サウンドリストの出力情報を表すクラス。
    /// </summary>
    public class SoundListOutput : ICloneable
    {
        #region フィールド

        /// <summary>
        /// Each string starts empty and its setter rejects null, so Name, Title and FilePath are
        /// never null.
        /// </summary>
        private string name = string.Empty;
        private string title = string.Empty;
        private string filePath = string.Empty;

        private SoundListOutputType outputType;
        /// <summary>
        /// Assigned only in the constructor, through the private setter.
        /// </summary>
        private IKeyedList<string, ListOutput> listOutputs;

        #endregion

        #region プロパティ

        /// <summary>
        /// この出力情報の名前を取得または設定します。
        /// </summary>
        /// <value>
        /// この出力情報の名前。
        /// </value>
        public string Name
        {
            get { return this.name; }
            set
            {
                Ensure.Argument.NotNull(value);

                this.name = value;
            }
        }

        /// <summary>
        /// 出力するサウンドリストのタイトルを取得または設定します。
        /// </summary>
        /// <value>
        /// 出力するサウンドリストのタイトル。
        /// </value>
        public string Title
        {
            get { return this.title; }
            set
            {
                Ensure.Argument.NotNull(value);
                this.title = value;
            }
        }

        /// <summary>
        /// ファイルパスを取得を設定します。
        /// </summary>
        /// <value>
        /// ファイルパス。
        /// </value>
        public string FilePath
        {
            get { return this.filePath; }
            set
            {
                Ensure.Argument.NotNull(value);
                this.filePath = value;
            }
        }

        /// <summary>
        /// <see cref="SoundListOutputType"/>を取得または設定します。
        /// </summary>
        /// <value>
        /// <see cref="SoundListOutputType">出力タイプ</see>
        /// </value>
        public SoundListOutputType OutputType
        {
            get { return this.outputType; }
            set { this.outputType = value; }
        }

        /// <summary>
        /// 出力するサウンドリストを取得します。
        /// </summary>
        /// <value>
        /// サウンドリストのコレクション。
        /// </value>
        public IKeyedList<string, ListOutput> ListOutputs
        {
            get { return this.listOutputs; }
            private set { this.listOutputs = value; }
        }
        #endregion

        #region メソッド

        #region Public
        /// <summary>
        /// 現在の値をコピーして、新しいオブジェクトを作成します。
        /// </summary>
        /// <returns>このインスタンスと同じ値を持つ、新しいオブジェクト。</returns>
        public SoundListOutput Clone()
        {
            // string.Copy gives the copy distinct string instances; OutputType is a plain value
            // assignment.
            SoundListOutput newInstance = new SoundListOutput()
            {
                Name = string.Copy(Name),
                Title = string.Copy(Title),
                FilePath = string.Copy(FilePath),
                OutputType = OutputType
            };

            // Each entry goes through ListOutput.Clone and is added to the list that the new
            // instance's constructor created, so the original and the copy never share one list
            // object.
            foreach (ListOutput list in ListOutputs) {
                newInstance.ListOutputs.Add(list.Clone());
            }
            return newInstance;
        }
        #endregion
        #region ICloneable メンバ
        object ICloneable.Clone()
        {
            return Clone();
        }
        #endregion
        #region Protected
        #endregion
        #region Private
        #endregion

        #endregion
        #region 静的メンバ
        #endregion
        #region コンストラクタ/デストラクタ

        public SoundListOutput()
        {
            // A new output always starts with EachSoundSet and an empty keyed list.
            OutputType = SoundListOutputType.EachSoundSet;
            ListOutputs = new SoundListList();
        }

        #endregion

        #region サブクラス

        /// <summary>
        /// Keyed list over an ObservableList in which each entry's key is its Name. The key
        /// selector throws for a null entry, so null items cannot be keyed.
        /// </summary>
        private class SoundListList : KeyedListDecorator<string, ListOutput>
        {
            public SoundListList()
                : base(new ObservableList<ListOutput>(), (ListOutput item) =>
                {
                    Ensure.Argument.NotNull(item);
                    return item.Name;
                })
            {

            }
        }

        #endregion
    }
}
