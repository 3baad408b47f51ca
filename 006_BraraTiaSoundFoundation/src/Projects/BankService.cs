/*
 * Manages a single bank document on top of ComponentService. Create and Open turn a path into a
 * FileResource. The Internal overrides check it, build or open the document through
 * DocumentService, and register it with a BankComponentManager that backs the Bank, Instruments
 * and VelocityRegions views. Reload re-reads the file only when its write time has changed, and
 * Save writes only a dirty document.
 */
using System;
using System.Linq;
using System.IO;
using BraraTia.ToolDevelopmentKit;
using BraraTia.SoundFoundation.Core;
using BraraTia.SoundFoundation.Core.Resources;
using BraraTia.SoundFoundation.Documents;

namespace BraraTia.SoundFoundation.Projects
{
    public class BankService : ComponentService
    {
        #region - Properties

        public BankDocument BankDocument { get { return this.ComponentManager.BankDocument; } }

        public Bank Bank { get { return this.ComponentManager.Bank; } }

        /// <summary>
        /// Instruments and VelocityRegions each return a new array on every read, so a caller can
        /// keep the result while the manager's collections change.
        /// </summary>
        public Instrument[] Instruments { get { return this.ComponentManager.Instruments.ToArray(); } }

        public VelocityRegion[] VelocityRegions { get { return this.ComponentManager.VelocityRegions.ToArray(); } }

        /// <summary>
        /// The manager passed to the base constructor is a BankComponentManager, so this cast gives
        /// it back.
        /// </summary>
        protected BankComponentManager ComponentManager { get { return base.ComponentManager as BankComponentManager; } }

        private SoundIntermediateOutputTraits IntermediateOutputTraits { get; set; }

        #endregion

        #region - Methods

        public BankService(DocumentService documentService, SoundIntermediateOutputTraits intermediateOutputTraits)
            : base(documentService, new BankComponentManager())
        {
            // The traits are required because CreateInternal takes the bank document type name
            // from them.
            Ensure.Argument.NotNull(intermediateOutputTraits);
            this.IntermediateOutputTraits = intermediateOutputTraits;
        }

        public void Create(string filePath)
        {
            if (filePath == null)
            {
                throw new ArgumentNullException("filePath");
            }

            // Create and Open only null-check the path and wrap it in a FileResource before
            // handing it to the base class.
            base.Create(new FileResource(filePath));
        }

        public void Open(string filePath)
        {
            if (filePath == null)
            {
                throw new ArgumentNullException("filePath");
            }

            base.Open(new FileResource(filePath));
        }

        public void Reload()
        {
            // Reload does nothing when no bank is open, when its file is gone, or when the file's
            // last write time still equals the one recorded on the resource.
            if (this.BankDocument == null)
            {
                return;
            }

            if (File.Exists(this.BankDocument.Resource.Key) == false)
            {
                return;
            }

            if ((this.BankDocument.Resource as FileResource).LastWriteTime == File.GetLastWriteTime(this.BankDocument.Resource.Key))
            {
                return;
            }

            // A fresh copy is opened from the same path and its document is handed to
            // ReloadDocument, and the opened instance is disposed when the block ends.
            using (var i = this.DocumentService.OpenDocument(new FileResource(this.BankDocument.Resource.Key)))
            {
                this.DocumentService.ReloadDocument(i.Document);
            }
        }

        #region - ComponentService

        protected override void CreateInternal(IStreamResource resource)
        {
            if ((resource is FileResource) == false)
            {
                throw new ArgumentException("resource must be FileResource.");
            }

            if (resource.Key == null)
            {
                throw new ArgumentException("resource.Key must not be null.");
            }

            // Only one bank can be open at a time in this service.
            if (this.BankDocument != null)
            {
                throw new Exception("bank is already opened.");
            }

            // A null result, or one that is not a BankDocument, is rejected inside the try so that
            // the finally still disposes whatever came back.
            var i = this.DocumentService.CreateDocument(this.IntermediateOutputTraits.BankDocumentTypeName);
            try
            {
                if (i == null || (i.Document is BankDocument) == false)
                {
                    throw new ArgumentException("documentTypeName is invalid.");
                }

                // The new document gets the target resource and an empty Bank, and it is saved at
                // once so the file exists before the manager registers it.
                i.Document.Resource = resource;
                (i.Document as BankDocument).Bank = new Bank();
                this.DocumentService.SaveDocument(i.Document);
                this.ComponentManager.AddDocument(i);
            }
            finally
            {
                if (i != null)
                {
                    i.Dispose();
                }
            }
        }

        protected override bool OpenInternal(IStreamResource resource)
        {
            if ((resource is FileResource) == false)
            {
                throw new ArgumentException("resource must be FileResource.");
            }

            if (resource.Key == null)
            {
                throw new ArgumentException("resource.Key must not be null.");
            }

            if (this.BankDocument != null)
            {
                throw new Exception("bank is already opened.");
            }

            // Anything that does not open as a BankDocument is reported as a
            // FileNotSupportedException carrying the path.
            var instance = this.DocumentService.OpenDocument(new FileResource(resource.Key));
            try
            {
                if (instance == null)
                {
                    throw new FileNotSupportedException(resource.Key);
                }
                if ((instance.Document is BankDocument) == false)
                {
                    throw new FileNotSupportedException(resource.Key);
                }
                this.ComponentManager.AddDocument(instance);
                return true;
            }
            finally
            {
                if (instance != null)
                {
                    instance.Dispose();
                }
            }
        }

        protected override void SaveInternal()
        {
            if (this.BankDocument == null)
            {
                throw new Exception("souind project is not opened.");
            }

            // A document with no changes is not written again.
            if (this.BankDocument.IsDirty == false)
            {
                return;
            }

            this.DocumentService.SaveDocument(this.BankDocument);
        }

        protected override void CloseInternal()
        {
            this.ComponentManager.ClearDocuments();
        }

        #endregion

        #endregion
    }
}
