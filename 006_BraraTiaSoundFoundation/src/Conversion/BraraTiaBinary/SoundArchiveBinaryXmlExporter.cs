/*
 * Builds an XML description of a sound archive binary and writes it to a stream with
 * XmlSerializer. The binary must be the root element of a DomWriter's context. Export fills one
 * SoundArchiveBinaryXml root in a fixed order: sounds, sound sets, banks, players, wave archives,
 * groups, the file table, and last an element map giving the address and size of each block and of
 * each file in the file block. Item data come from the SoundArchiveContext. Addresses and sizes
 * come from the DomWriter's reference resolver, which output items reach through the entity
 * dictionary given to the constructor. File IDs everywhere are indexes into the context's Files
 * list, so they match the IDs the file table assigns.
 */
namespace BraraTia.SoundFoundation.Conversion.BraraTiaBinary
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Xml.Serialization;
    using BraraTia.SoundFoundation.Binarization;
    using BraraTia.SoundFoundation.Core.IO;
    using BraraTia.SoundFoundation.FileFormats.BraraTiaBinary;
    using BraraTia.SoundFoundation.FileFormats.BraraTiaBinary.SoundArchiveElements;
    using BraraTia.SoundFoundation.FileFormats.BraraTiaBinary.SoundArchiveXmlElements;
    using BraraTia.SoundFoundation.Projects;
    using BraraTia.ToolDevelopmentKit;

    /// <summary>
    /// サウンドアーカイブ Binary用 XMLのエクスポータ
    /// </summary>
    internal class SoundArchiveBinaryXmlExporter
    {
        /// <summary>
        /// Source of every exported item and of the Files list whose indexes serve as file IDs.
        /// </summary>
        private SoundArchiveContext              m_Context            ;       ///< コンテキスト
        /// <summary>
        /// Only its Context is used: RootElement for the element map and ReferenceResolver for
        /// addresses and sizes.
        /// </summary>
        private DomWriter                        m_DomWriter          ;       ///< ドムライタ
        private string                           m_BaseDirectoryPath  ;       ///< ベースディレクトリパス
        /// <summary>
        /// Maps output items to the entity objects the reference resolver knows; an output item
        /// without an entry gets ObjectReference.Null for its size, and its file is left out of the
        /// file block map.
        /// </summary>
        private IDictionary<IOutputItem, object> m_FileEntities       ;       ///< ファイルエンティティ

        /// <summary>
        /// サウンドアーカイブ Binary用 XMLのエクスポータを初期化するコンストラクタ
        /// </summary>
        /// 
        /// <param name="context">コンテキスト</param>
        /// <param name="domWriter">ドムライタ</param>
        /// <param name="fileEntities">ファイルエンティティ</param>
        /// <param name="baseDirectoryPath">ベースディレクトリパス</param>
        /// 
        public SoundArchiveBinaryXmlExporter( SoundArchiveContext context, DomWriter domWriter, IDictionary<IOutputItem, object> fileEntities, string baseDirectoryPath )
        {
            // All four arguments must be non-null; an empty base directory path still passes these
            // checks.
            Ensure.Argument.NotNull( context      );
            Ensure.Argument.NotNull( domWriter    );
            Ensure.Argument.NotNull( fileEntities );
            Ensure.Argument.NotNull( baseDirectoryPath );

            m_Context           = context;
            m_DomWriter         = domWriter;
            m_FileEntities      = fileEntities;
            m_BaseDirectoryPath = baseDirectoryPath;
        }

        /// <summary>
        /// ストリームへのエクスポート
        /// </summary>
        /// 
        /// <param name="stream">ストリーム</param>
        /// 
        public void Export( Stream stream )
        {
            Ensure.Argument.NotNull( stream );

            // ルートエレメントを作成
            var data = new SoundArchiveBinaryXml()
            {
                Name         = m_Context.Project.Name         ,
                Sounds       = new List<SoundXml>()           ,
                SoundGroups  = new List<SoundGroupXml>()      ,
                SoundSetBanks= new List<SoundSetBankXml>()    ,
                Players      = new List<PlayerXml>()          ,
                WaveArchives = new List<WaveArchiveXml>()     ,
                Groups       = new List<GroupXml>()           ,
                Files        = new List<FileXml>()            ,
                ElementMap   = new ElementMapXml()             
            };

            // The call order sets the entry order: Sounds gets stream, then wave, then sequence
            // sounds, and SoundGroups gets wave sound sets before sequence sound sets. ExportFiles
            // must start on the empty Files list, because it numbers entries by the list's current
            // count.
            ExportStreamSounds      ( data );
            ExportWaveSounds        ( data );
            ExportSequenceSounds    ( data );
            ExportWaveSoundSetes    ( data );
            ExportSequenceSoundSetes( data );
            ExportSoundSetBanks     ( data );
            ExportPlayers           ( data );
            ExportWaveArchives      ( data );
            ExportGroups            ( data );
            ExportFiles             ( data );
            ExportElementMap        ( data );

            // データをストリームに書き出す
            var xmlSerializer = new XmlSerializer( typeof( SoundArchiveBinaryXml ) );
            xmlSerializer.Serialize( stream, data );
        }

        private void ExportStreamSounds( SoundArchiveBinaryXml xml )
        {
            foreach ( var sound in m_Context.StreamSounds )
            {
                // The file ID is the index of the sound's output file in m_Context.Files; if the
                // file is absent, IndexOf gives -1, which the uint cast turns into 4294967295 in
                // an unchecked context.
                var outputTarget = sound.GetOutputTarget();
                var item         = m_Context.GetFile(outputTarget);
                var soundxml     = new StreamSoundXml()
                {
                    ID     = SoundSetItemEx.GetID(sound),
                    Name   = sound.Name,
                    FileID = (uint)m_Context.Files.IndexOf( item ),
                };
                xml.Sounds.Add( soundxml );
            }
        }

        private void ExportWaveSounds( SoundArchiveBinaryXml xml )
        {
            foreach ( var sound in m_Context.WaveSounds )
            {
                // Wave sounds carry only ID and name; no FileID is set.
                var soundxml = new WaveSoundXml()
                {
                    ID   = SoundSetItemEx.GetID(sound),
                    Name = sound.Name,
                };

                xml.Sounds.Add( soundxml );
            }
        }

        private void ExportSequenceSounds( SoundArchiveBinaryXml xml )
        {
            foreach ( var sound in m_Context.SequenceSounds )
            {
                var outputTarget = sound.GetOutputTarget();
                var item         = m_Context.GetFile(outputTarget);
                var soundxml     = new SequenceSoundXml()
                {
                    ID     = SoundSetItemEx.GetID(sound),
                    Name   = sound.Name         ,
                    FileID = (uint)m_Context.Files.IndexOf( item )         ,
                };

                xml.Sounds.Add( soundxml );
            }
        }

        private void ExportWaveSoundSetes( SoundArchiveBinaryXml xml )
        {
            foreach ( var waveSet in m_Context.WaveSoundSets )
            {
                var outputTarget = waveSet.GetOutputTarget();
                var item         = m_Context.GetFile(outputTarget);
                var groupxml     = new SoundGroupXml()
                {
                    ID     = SoundSetItemEx.GetID(waveSet),
                    Name   = waveSet.Name         ,
                };

                // A wave sound set whose output target has no file keeps FileID unset instead of
                // getting an index.
                if ( null != item )
                {
                    groupxml.FileID = (uint)m_Context.Files.IndexOf( item );
                }

                xml.SoundGroups.Add( groupxml );
            }
        }

        private void ExportSequenceSoundSetes( SoundArchiveBinaryXml xml )
        {
            foreach ( var seqSet in m_Context.SequenceSoundSets )
            {
                // Sequence sound sets go into the same SoundGroups list as wave sound sets,
                // without a file ID.
                var groupxml  = new SoundGroupXml()
                {
                    ID     = SoundSetItemEx.GetID(seqSet) ,
                    Name   = seqSet.Name          ,
                };

                xml.SoundGroups.Add( groupxml );
            }
        }

        private void ExportSoundSetBanks( SoundArchiveBinaryXml xml )
        {
            foreach ( var bank in m_Context.SoundSetBanks )
            {
                var outputTarget = bank.GetOutputTarget();
                var item         = m_Context.GetFile(outputTarget);
                // Banks, like stream and sequence sounds, point at their output file by its index
                // in m_Context.Files.
                var bankxml      = new SoundSetBankXml()
                {
                    ID     = SoundSetItemEx.GetID(bank),
                    Name   = bank.Name ,
                    FileID = (uint)m_Context.Files.IndexOf( item ) ,
                };
                xml.SoundSetBanks.Add( bankxml );
            }
        }

        private void ExportPlayers( SoundArchiveBinaryXml xml )
        {
            foreach ( var player in m_Context.Players )
            {
                // Players and wave archives carry only ID and name.
                var playerxml = new PlayerXml()
                {
                    ID     = SoundSetItemEx.GetID(player),
                    Name   = player.Name ,
                };
                xml.Players.Add( playerxml );
            }
        }

        private void ExportWaveArchives( SoundArchiveBinaryXml xml )
        {
            foreach ( var wave in m_Context.WaveArchives )
            {
                var wavexml      = new WaveArchiveXml()
                {
                    ID     = SoundSetItemEx.GetID(wave) ,
                    Name   = wave.Name ,
                };
                xml.WaveArchives.Add( wavexml );
            }
        }

        private void ExportGroups( SoundArchiveBinaryXml xml )
        {
            foreach ( var group in m_Context.Groups )
            {
                var item   = m_Context.GetFile( group.GetOutputTarget() );
                // The group's own size comes from the output item stored under the empty key of
                // its file's item dictionary, so that entry must be present.
                var output = item.OutputTarget.ItemDictionary[ string.Empty ];
                // Because output is typed IOutputItem, the overload that goes through
                // m_FileEntities is chosen.
                var size   = GetItemReference(output);

                var groupxml = new GroupXml()
                {
                    ID           = SoundSetItemEx.GetID(group)                          ,
                    Name         = group.Name                            ,
                    FileID       = (uint)m_Context.Files.IndexOf( item ) ,
                    OutputType   = group.OutputType.ToText()             ,
                    Size         = size.Size                             ,
                    TotalSize    = size.Size                             ,
                    Items        = new List<GroupItemXml>()              ,
                };

                // アイテムを追加
                AppendGroupItems( group , groupxml );
                // グループ情報加える
                xml.Groups.Add( groupxml );
            }
        }

        private void AppendGroupItems( Group group, GroupXml groupxml )
        {
            ulong totalSize = 0;
            // Each item file of the group gets an entry holding its file-table index; its size is
            // taken from the output keyed by the group's name, falling back to the empty key.
            foreach ( var item in group.GetItemFiles() )
            {
                var output = GetOutputItem( item, group );
                var size   = GetItemReference( output );

                groupxml.Items.Add( new GroupItemXml(){ FileID = (uint)m_Context.Files.IndexOf( item ) } );

                totalSize += size.Size;
            }

            // Only Link groups add item sizes to TotalSize: a group of 0x100 with items of 0x40
            // and 0x60 gives TotalSize 0x200; other output types keep TotalSize equal to Size.
            if ( GroupOutputType.Link == group.OutputType )
            {
                groupxml.TotalSize += totalSize;
            }
        }

        private void ExportFiles( SoundArchiveBinaryXml xml )
        {
            foreach ( var item in m_Context.Files )
            {
                // Every file needs at least one component, since names fall back to Components[0].
                Ensure.Operation.True( item.Components.Count > 0 );
                var obj    = GetFileComponent( item );
                // A file without output items has no reference, so its size becomes
                // ObjectReference.InvalidValue.
                var objRef = ( null != obj ) ? GetItemReference( obj ) : null;
                xml.Files.Add(
                            new InternalFileXml()  
                            {
                                ID   = (uint)xml.Files.Count    ,
                                Name = GetFileComponentName( item, obj ),
                                Size = ( null != objRef ) ? objRef.Size : ObjectReference.InvalidValue ,
                            }
                );
            }
        }

        private void ExportElementMap( SoundArchiveBinaryXml xml )
        {
            // The root element must be a SoundArchiveBinary; otherwise the as cast yields null and
            // reading rc.Header throws.
            var rc     = m_DomWriter.Context.RootElement.Value as SoundArchiveBinary;
            xml.ElementMap.Root = ToXml( "SoundArchiveBinaryFile", rc );
            xml.ElementMap.Root.Items = new List<ElementMapItemXml>();
            // Blocks are listed as header, optional string block, info block, file block; they are
            // plain objects, so the object overload asks the resolver for them directly.
            xml.ElementMap.Root.Items.Add( ToXml( "BinaryHeader", rc.Header ) );
            var stringElementMap = ToXml( "StringBlock", rc.StringBlock );
            // The string block is included only when its map item reports AddressTextSpecified.
            if ( stringElementMap.AddressTextSpecified )
            {
                xml.ElementMap.Root.Items.Add( stringElementMap );
            }
            xml.ElementMap.Root.Items.Add( ToXml( "InfoBlock",  rc.InfoBlock ) );
            xml.ElementMap.Root.Items.Add( ToXml( rc.FileBlock ) );
        }

        private ElementMapItemXml ToXml( FileBlock file )
        {
            var fileElementMap = ToXml( "FileBlock", file );
            fileElementMap.Items = new List<ElementMapItemXml>();

            // Reverses the lookup from an entity in the file block body back to its ComponentFile,
            // built only for files whose main output item has an entity; Add throws if two files
            // share the same entity.
            var itemMap = new Dictionary<object, ComponentFile>();

            foreach ( var item in m_Context.Files )
            {
                Ensure.Operation.True( item.Components.Count > 0 );
                var obj = GetFileComponent( item );

                if ( null == obj )
                {
                    continue;
                }
                var entity = default( object );
                if ( !m_FileEntities.TryGetValue( obj, out entity ) )
                {
                    continue;
                }
                itemMap.Add( entity, item );
            }

            // Entries follow the order of file.Body.Items; every body item must be in itemMap, or
            // the indexer throws KeyNotFoundException.
            foreach ( var key in file.Body.Items )
            {
                var item   = itemMap[ key ];
                var name   = GetFileComponent( item );
                var address = GetItemReference( name );
                var fileElementItemMap = new FileElementMapItemXml()
                {
                    Address = (uint)address.Address ,
                    Size    = (uint)address.Size ,
                    FileID  = (uint)m_Context.Files.IndexOf( item ),
                    Name    = GetFileComponentName( item, name )
                };

                var group = item.Components[ 0 ] as Group;
                // Only files whose first component is an Embedded group get child entries for
                // their items; all others are added as single entries.
                if ( null == group || GroupOutputType.Embedded != group.OutputType )
                {
                    fileElementMap.Items.Add( fileElementItemMap );
                    continue;
                }
                fileElementItemMap.Items = new List<ElementMapItemXml>();
                AppendElementItem( fileElementItemMap, group );
                fileElementMap.Items.Add( fileElementItemMap );
            }

            return fileElementMap ;
        }

        private void AppendElementItem( ElementMapItemXml fileMap, Group group )
        {
            // Each item file of the embedded group is listed under the group's entry, using the
            // same group-name-then-empty-key output lookup that AppendGroupItems uses for sizes.
            foreach ( var item in group.GetItemFiles() )
            {
                var itemEntity = GetOutputItem( item, group );
                var itemRef    = GetItemReference( itemEntity );
                fileMap.Items.Add(
                        new FileElementMapItemXml()
                        {
                            Address = (uint)itemRef.Address ,
                            Size    = (uint)itemRef.Size ,
                            FileID  = (uint)m_Context.Files.IndexOf( item ),
                            Name    = GetFileComponentName( item, itemEntity )
                        }
                );
            }
        }

        private ElementMapItemXml ToXml( string name, object fromObj )
        {
            // A null reference makes both address and size ObjectReference.InvalidValue, cast to
            // uint.
            var reference = GetItemReference( fromObj );
            return new ElementMapItemXml() 
                    { 
                        Name = name ,
                        Address = (uint)( reference != null ? reference.Address : ObjectReference.InvalidValue ) ,
                        Size    = (uint)( reference != null ? reference.Size    : ObjectReference.InvalidValue )
                    };
        }

        /// <summary>
        /// Looks the object up as it is; an argument whose static type is IOutputItem binds at
        /// compile time to the other overload instead.
        /// </summary>
        private ObjectReference GetItemReference( object fromObj )
        {
            var objRef = m_DomWriter.Context.ReferenceResolver.GetObjectReference( fromObj );
            return objRef;
        }

        /// <summary>
        /// Translates the output item into its entity first; an item absent from m_FileEntities
        /// yields ObjectReference.Null rather than null, so callers can still read its Size.
        /// </summary>
        private ObjectReference GetItemReference( IOutputItem fromObj )
        {
            var entity = default( object );
            if ( !m_FileEntities.TryGetValue( fromObj, out entity ) )
            {
                return ObjectReference.Null ;
            }
            return m_DomWriter.Context.ReferenceResolver.GetObjectReference( entity );
        }

        /// <summary>
        /// Picks a file's main output item: null when there are none, the entry under the empty key
        /// when present, otherwise the first entry the dictionary enumerates.
        /// </summary>
        private IOutputItem GetFileComponent( ComponentFile item )
        {
            var obj = default( IOutputItem );
            if ( item.OutputTarget.ItemDictionary.Count <= 0  )
            {
                return null;
            }

            item.OutputTarget.ItemDictionary.TryGetValue( string.Empty, out obj );
            if ( obj != null )
            {
                return obj; 
            }
            else
            {
                var firstItem = item.OutputTarget.ItemDictionary.First();
                return firstItem.Value;
            }
        }

        /// <summary>
        /// Finds a file's output as seen from a group: the key equal to the group name first, then
        /// the empty key; null if neither exists.
        /// </summary>
        private IOutputItem GetOutputItem( ComponentFile item, Group group )
        {
            var obj = default( IOutputItem );
            item.OutputTarget.ItemDictionary.TryGetValue( group.Name, out obj );
            if ( null != obj )
            {
                return obj;
            }
            item.OutputTarget.ItemDictionary.TryGetValue( string.Empty, out obj );
            return obj;
        }

        /// <summary>
        /// True only when the file has exactly one component and that component is a Group.
        /// </summary>
        private bool HasOnlyGroup( ComponentFile item )
        {
            if ( item.Components.Count != 1 )
            {
                return false;
            }
            return item.Components[ 0 ] is Group ;
        }

        /// <summary>
        /// Counts dictionary keys not starting with "."; keys "", ".bin" and "X" count two and give
        /// true, while "" and ".bin" count one and give false.
        /// </summary>
        private bool IsMultipleSounds( ComponentFile item )
        {
            return item.OutputTarget.ItemDictionary.Keys.Cast<string>()
                                                        .Where( IsSoundName )
                                                        .Count() > 1 ;
        }

        /// <summary>
        /// The first component's name is used when there is no output item, when the file holds
        /// only a group, or when it carries several sound keys; otherwise the output item's path is
        /// made relative to the base directory.
        /// </summary>
        private string GetFileComponentName( ComponentFile item, IOutputItem obj )
        {
            if ( obj == null )
            {
                return item.Components[ 0 ].Name ;
            }
            if ( HasOnlyGroup( item ) )
            {
                return item.Components[ 0 ].Name ;
            }
            if ( IsMultipleSounds( item ) )
            {
                return item.Components[ 0 ].Name ;
            }
            return ToRelativePath( obj.Path );
        }

        private string ToRelativePath( string path )
        {
            // An empty path stays empty without calling PathEx.MakeRelative.
            return path.Length > 0 ? PathEx.MakeRelative( path, m_BaseDirectoryPath ) : string.Empty;
        }

        private static bool IsSoundName( string name )
        {
            // The empty key counts as a sound name, since it does not start with ".".
            return !name.StartsWith(".");
        }
    }

}
