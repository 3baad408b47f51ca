/*
 * Keeps track of the one sound project document among the document references held by the base
 * component manager. It also offers typed views over the project's sound sets and the children of
 * their packs. When references are added or removed, it records or clears the project document and
 * raises ProjectDocumentChanged or SoundSetDocumentsChanged through delegates it stores itself.
 * Routing events for dirty reset, binding updates and binding queries go through the router of the
 * root component, and are dropped without notice when there is no root. The collection views walk
 * Project.Children each time they are enumerated, so they show the tree as it is during that
 * iteration.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using FileDoc = BraraTia.SoundFoundation.Documents.DocumentReference;
using FileDocumentEventArgs = BraraTia.SoundFoundation.Documents.DocumentReferenceEventArgs;
using RoutingEventArgs = BraraTia.SoundFoundation.Core.RoutingEventArgs;
using IEventRoutable = BraraTia.SoundFoundation.Core.IEventRoutable;

namespace BraraTia.SoundFoundation.Projects
{
    public class SoundProjectComponentManager : ComponentManager
    {
        #region Private Fields

        /// <summary>
        /// Reference to the project document. OnAddDocumentReference sets it, and it is cleared
        /// only when this same reference is removed; adding a second project document while it is
        /// set throws.
        /// </summary>
        private FileDoc              _fileDoc;
        /// <summary>
        /// Backing delegates for the explicit event accessors below, invoked by the matching
        /// protected On methods.
        /// </summary>
        private EventHandler _projectDocumentChangedDelegate;
        private EventHandler _soundSetDocumentsChangedDelegate;
        
        #endregion

        #region Public Methods

        public void SendResetComponentDirtyEvent()
        {
            // Wrapped in plain RoutingEventArgs; when no root component exists, SendRoutingEvent
            // skips the dispatch.
            this.SendRoutingEvent( new RoutingEventArgs( new ResetComponentDirtyEvent() ) );
        }

        public void SendUpdateSoundProjectItemBindingEvent()
        {
            // ComponentManagerEventArgs carries this manager along with the event, so receivers
            // along the route can reach it.
            this.SendRoutingEvent(
                new ComponentManagerEventArgs( new UpdateSoundProjectItemBindingEvent(), this ) );
        }
        
        /// <summary>
        /// Handlers on the route add to BindingComponents, and the result is an array copy made
        /// after dispatch. With no root component the event is not dispatched, so the array holds
        /// only what the new args start with.
        /// </summary>
        public Component[] QueryComponentBindings( Component component )
        {
            if ( component == null ) { throw new ArgumentNullException( "component" ); }

            var eventArgs = new QuerySoundProjectItemBindingEventArgs( component );
            this.SendRoutingEvent( eventArgs );
            return eventArgs.BindingComponents.ToArray();
        }
        
        #endregion

        #region Public Properties

        public SoundProjectDocument ProjectDocument
        {
            get
            {
                // Null when no project reference is held, and also when the referenced document is
                // not a SoundProjectDocument, because of the "as" cast.
                if ( this._fileDoc == null ) { return null; }
                return this._fileDoc.Document as SoundProjectDocument;
            }
        }

        public SoundProject Project
        {
            get
            {
                if ( this.ProjectDocument == null ) { return null; }
                return this.ProjectDocument.Project;
            }
        }

        /// <summary>
        /// Filters the base Documents dictionary by type. The query is deferred, so documents added
        /// later appear on the next enumeration.
        /// </summary>
        public IEnumerable<SoundSetDocument> SoundSetDocuments
        {
            get
            {
                return
                    from doc in this.Documents.Values
                    where doc is SoundSetDocument
                    select ( doc as SoundSetDocument );
            }
        }

        /// <summary>
        /// Needs a loaded project, because Project is dereferenced as soon as the getter runs.
        /// Cast&lt;SoundSet&gt; throws during enumeration if any project child is not a SoundSet.
        /// </summary>
        public IEnumerable<SoundSet> SoundSets
        {
            get
            {
                return
                    from item in this.Project.Children.Cast<SoundSet>()
                    select item;
            }
        }

        /// <summary>
        /// For wave and sequence sound set packs, each set is yielded and then its own children;
        /// for any other pack only its direct children are yielded. Packs are never yielded
        /// themselves. Example: a WaveSoundSetPack holding set A with sounds a1 and a2 gives A, a1,
        /// a2.
        /// </summary>
        public IEnumerable<SoundSetItem> SoundSetItems
        {
            get
            {
                foreach ( var soundSet in this.SoundSets )
                {
                    foreach ( SoundSetItem item in soundSet.Children )
                    {
                        if ( item is WaveSoundSetPack )
                        {
                            foreach ( SoundSetItem group in item.Children )
                            {
                                yield return group;

                                foreach ( var child in group.Children )
                                {
                                    yield return ( SoundSetItem ) child;
                                }
                            }
                            continue;
                        }

                        if ( item is SequenceSoundSetPack )
                        {
                            foreach ( SoundSetItem group in item.Children )
                            {
                                yield return group;

                                foreach ( var child in group.Children )
                                {
                                    yield return ( SoundSetItem ) child;
                                }
                            }
                            continue;
                        }

                        foreach ( var child in item.Children )
                        {
                            yield return ( SoundSetItem ) child;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Stream and sequence sound packs give their direct children, and wave and sequence sound
        /// set packs give their grandchildren. Other packs give nothing here. Each yielded child is
        /// cast to Sound, which throws if a child is of another type.
        /// </summary>
        public IEnumerable<Sound> Sounds
        {
            get
            {
                foreach ( var soundSet in this.SoundSets )
                {
                    foreach ( Component item in soundSet.Children )
                    {
                        if ( item is StreamSoundPack || item is SequenceSoundPack )
                        {
                            foreach ( var component in item.Children )
                            {
                                yield return ( Sound ) component;
                            }
                        }

                        if ( item is WaveSoundSetPack || item is SequenceSoundSetPack )
                        {
                            foreach ( Component soundSetItem in item.Children )
                            {
                                foreach ( var component in soundSetItem.Children )
                                {
                                    yield return ( Sound ) component;
                                }
                            }
                        }
                    }
                }
            }
        }

        public IEnumerable<StreamSound> StreamSounds
        {
            get
            {
                // A typed range variable casts each child of a StreamSoundPack, so a child that is
                // not a StreamSound throws during enumeration.
                return
                    from soundSet in this.SoundSets
                    from Component item in soundSet.Children
                    where item is StreamSoundPack
                    from StreamSound sound in item.Children
                    select sound;
            }
        }

        public IEnumerable<WaveSoundSet> WaveSoundSets
        {
            get
            {
                return
                    from soundSet in this.SoundSets
                    from Component item in soundSet.Children
                    where item is WaveSoundSetPack
                    from WaveSoundSet waveSoundSet in item.Children
                    select waveSoundSet;
            }
        }

        public IEnumerable<WaveSound> WaveSounds
        {
            get
            {
                // Follows the same path as WaveSoundSets, then goes down one more level to the
                // sounds inside each wave sound set.
                return
                    ( from soundSet in this.SoundSets
                      from Component item in soundSet.Children
                      where item is WaveSoundSetPack
                      from WaveSoundSet waveSoundSet in item.Children
                      from WaveSound sound in waveSoundSet.Children
                      select sound );
            }
        }

        public IEnumerable<SequenceSoundSet> SequenceSoundSets
        {
            get
            {
                return
                    from soundSet in this.SoundSets
                    from Component item in soundSet.Children
                    where item is SequenceSoundSetPack
                    from SequenceSoundSet sound in item.Children
                    select sound;
            }
        }

        /// <summary>
        /// Merges sequence sounds nested in sequence sound sets with those held directly by
        /// sequence sound packs, in the order the packs appear under each sound set.
        /// </summary>
        public IEnumerable<SequenceSound> SequenceSounds
        {
            get
            {
                foreach ( var soundSet in this.SoundSets )
                {
                    foreach ( var item in soundSet.Children )
                    {
                        if ( item is SequenceSoundSetPack )
                        {
                            foreach ( SequenceSoundSet sound in item.Children )
                            {
                                foreach ( var sequence in sound.Children )
                                {
                                    yield return ( SequenceSound ) sequence;
                                }
                            }

                            continue;
                        }

                        if ( item is SequenceSoundPack )
                        {
                            foreach ( var sound in item.Children )
                            {
                                yield return ( SequenceSound ) sound;
                            }

                            continue;
                        }
                    }
                }
            }
        }

        public IEnumerable<SoundSetBank> SoundSetBanks
        {
            get
            {
                return
                    from soundSet in this.SoundSets
                    from Component item in soundSet.Children
                    where item is SoundSetBankPack
                    from SoundSetBank bank in item.Children
                    select bank;
            }
        }

        public IEnumerable<WaveArchive> WaveArchives
        {
            get
            {
                // Unlike the other views, the wave archive pack is chosen by its name and not by
                // its type.
                return
                    from soundSet in this.SoundSets
                    from Component item in soundSet.Children
                    where item.Name == "@WaveArchives"
                    from WaveArchive wa in item.Children
                    select wa;
            }
        }

        public IEnumerable<Player> Players
        {
            get
            {
                return
                    from soundSet in this.SoundSets
                    from Component item in soundSet.Children
                    where item is PlayerPack
                    from Player player in item.Children
                    select player;
            }
        }

        public IEnumerable<Group> Groups
        {
            get
            {
                return
                    from soundSet in this.SoundSets
                    from Component item in soundSet.Children
                    where item is GroupPack
                    from Group @group in item.Children
                    select @group;
            }
        }

        #endregion

        #region Public Events

        /// <summary>
        /// The explicit accessors keep handlers in the private field, so OnProjectDocumentChanged
        /// can invoke the combined delegate directly.
        /// </summary>
        public event EventHandler ProjectDocumentChanged
        {
            add { this._projectDocumentChangedDelegate += value; }
            remove { this._projectDocumentChangedDelegate -= value; }
        }
        
        public event EventHandler SoundSetDocumentsChanged
        {
            add { this._soundSetDocumentsChangedDelegate += value; }
            remove { this._soundSetDocumentsChangedDelegate -= value; }
        }
        
        #endregion
        
        #region Protected Event Methods

        /// <summary>
        /// Marks SoundProject nodes as the root of the component tree for the base manager.
        /// </summary>
        protected override bool IsComponentTreeRoot( Component component )
        {
            return component is SoundProject;
        }
        
        protected override void OnAddDocumentReference( FileDocumentEventArgs e )
        {
            // The base handling runs before any of the notifications below.
            base.OnAddDocumentReference( e );

            if ( e.DocumentReference == null ) { return; }
            
            // Sound set documents cause only a notification; the manager keeps no reference to
            // them, because SoundSetDocuments reads them from Documents.
            if ( e.DocumentReference.Document is SoundSetDocument )
            {
                this.OnSoundSetDocumentsChanged( new EventArgs() );
            }
            else if ( e.DocumentReference.Document is SoundProjectDocument )
            {
                // Only one project document is allowed. The throw comes before the assignment, so
                // the reference already stored stays in place.
                if ( this._fileDoc != null ) { throw new Exception( "project document is already existing." ); }
                
                this._fileDoc = e.DocumentReference;

                // On add, the change event is raised only when the document yields a project. On
                // removal it is raised every time.
                if ( this.Project != null )
                {
                    this.OnProjectDocumentChanged( new EventArgs() );
                }
            }
        }

        protected override void OnRemoveDocumentReference( FileDocumentEventArgs e )
        {
            base.OnRemoveDocumentReference( e );

            if ( e.DocumentReference == null ) { return; }

            if ( e.DocumentReference.Document is SoundSetDocument )
            {
                this.OnSoundSetDocumentsChanged( new EventArgs() );
            }
            else if ( e.DocumentReference == this._fileDoc )
            {
                this._fileDoc = null;

                this.OnProjectDocumentChanged( new EventArgs() );
            }
        }
        
        protected virtual void OnProjectDocumentChanged( EventArgs e )
        {
            // The field is null when nobody has subscribed, so it is checked before the call.
            if ( this._projectDocumentChangedDelegate != null )
            {
                this._projectDocumentChangedDelegate( this, e );
            }
        }
        
        /// <summary>
        /// Raised whenever a sound set document reference is added or removed.
        /// </summary>
        protected virtual void OnSoundSetDocumentsChanged( EventArgs e )
        {
            if ( this._soundSetDocumentsChangedDelegate != null )
            {
                this._soundSetDocumentsChangedDelegate( this, e );
            }
        }
        
        #endregion

        #region Private Methods

        private void SendRoutingEvent( RoutingEventArgs args )
        {
            // RootComponent is used as an IEventRoutable so its Router can dispatch the args. With
            // no root, the event is dropped without error.
            IEventRoutable routable = this.RootComponent;

            if ( routable != null )
            {
                routable.Router.DispatchEvent( args );
            }
        }

        #endregion
    }
}
