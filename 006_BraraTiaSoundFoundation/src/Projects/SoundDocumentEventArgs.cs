/*
 * Event data that carries the sound document an event concerns; the document is fixed at
 * construction and can only be read afterwards.
 */
using System;
using System.ComponentModel.Design;
using System.Xml.Serialization;
using System.Windows.Forms;
using BraraTia.SoundFoundation.Core;
using BraraTia.SoundFoundation.Projects.Plugins;
using BraraTia;


namespace BraraTia.SoundFoundation.Projects
{
    #region class SoundDocumentEventArgs

    public class SoundDocumentEventArgs
        : EventArgs
    {
        private SoundDocument document;

        /// <summary>
        /// The document is stored exactly as given, with no check for null.
        /// </summary>
        public SoundDocumentEventArgs(SoundDocument document)
            : base()
        {
            this.document = document;
        }


        public SoundDocument Document
        {
            get { return this.document; }
        }
    }

    #endregion
}
