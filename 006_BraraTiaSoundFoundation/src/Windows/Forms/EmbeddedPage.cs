/*
 * Provides a base page control with a fixed identifier and two activity flags, built on
 * NUserControl so it gets that class's buffered painting and optional frame. The WindowActive and
 * Active setters store the flag and call a virtual hook only when the value changes. The hooks do
 * nothing here; derived pages override them to react. The default size is 240 by 300.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace BraraTia.SoundFoundation.Windows.Forms
{
    using DP = System.Drawing.Point;
    using DS = System.Drawing.Size;
    using DR = System.Drawing.Rectangle;

    public class EmbeddedPage : NUserControl, IEmbeddedPage
    {
        #region 固有メンバ

        private string _pageID = "";
        private bool _WindowActive;
        private bool _Active;

        #endregion
        #region コンストラクタ

        protected EmbeddedPage( string pageID )
        {
            // A null id throws before any initialization runs. An empty string is accepted.
            if( pageID == null )
            {
                throw new ArgumentNullException( "pageID" );
            }

            InitializeComponent();

            _pageID = pageID;
        }

        private EmbeddedPage() : this( "" )
        {
        }

        #endregion
        #region プロパティ

        [DefaultValue("")]
        public string PageID
        {
            get
            {
                return _pageID;
            }
        }

        [DefaultValue("")]
        public virtual new string Text
        {
            get
            {
                return base.Text;
            }

            set
            {
                // Null is stored as an empty string, so Text never returns null.
                if( value == null )
                {
                    base.Text   = "";
                }
                else
                {
                    base.Text   = value;
                }
            }
        }

        [ReadOnly(true)]
        public bool WindowActive
        {
            get
            {
                return _WindowActive;
            }

            set
            {
                // Only a real change calls OnWindowActiveChanged; setting true twice calls it
                // once.
                if( value != _WindowActive )
                {
                    _WindowActive   = value;

                    OnWindowActiveChanged( new EventArgs() );
                }
            }
        }

        [ReadOnly(true)]
        public bool Active
        {
            get
            {
                return _Active;
            }

            set
            {
                if( value != _Active )
                {
                    _Active = value;

                    OnActiveChanged( new EventArgs() );
                }
            }
        }

        protected override DS DefaultSize
        {
            get
            {
                // Used when the control is created without an explicit size.
                return new DS( 240, 300 );
            }
        }

        /// <summary>
        /// Hides the base property with protected access. DefaultValue marks 240 by 300 for
        /// designer serialization, while the getter and setter pass straight through to the base.
        /// </summary>
        [DefaultValue( typeof( DS ), "240, 300" )]
        protected new DS MinimumSize
        {
            get
            {
                return base.MinimumSize;
            }

            set
            {
                base.MinimumSize = value;
            }
        }

        #endregion
        #region メソッド

        protected virtual void OnWindowActiveChanged( EventArgs e )
        {
        }

        protected virtual void OnActiveChanged( EventArgs e )
        {
        }

        #endregion

        #region コンポーネント デザイナで生成されたコード

        private System.ComponentModel.IContainer components;

        protected override void Dispose( bool disposing )
        {
            // The designer container is disposed only on explicit disposal; base.Dispose runs in
            // both cases.
            if( disposing )
            {
                if( components != null )
                {
                    components.Dispose();
                }
            }

            base.Dispose( disposing );
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EmbeddedPage));
            this.SuspendLayout();
            // 
            // EmbeddedPage
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "EmbeddedPage";
            this.ResumeLayout(false);

        }

        #endregion
    }

}
