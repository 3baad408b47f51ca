/*
 * Converts between the in-memory component tree and the XML serialization objects, in both
 * directions, recursively. ToModel picks a model type from the XML element, creates it through a
 * factory, copies the name, reads the parameters and then recurses into the children. ToXml
 * mirrors this, choosing the XML type from the component's type. Parameters pass through one
 * CommonItemParamTranslator per translator instance, whose PathResolver is shared with path
 * handling elsewhere. The sound set and bank translators wrap these two methods. The project
 * translator reads and writes project settings, sound set file entries and sound list output
 * settings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Xml.Serialization;
using BraraTia.SoundFoundation.Core.Parameters;
using BraraTia.SoundFoundation.Projects;
using BraraTia.ToolDevelopmentKit;

namespace BraraTia.SoundFoundation.FileFormats.BraraTiaIntermediate
{
    /// <summary>
    /// Translates between components and their XML objects. Each component type has one XML type;
    /// packs are written as SoundSetItemFolder elements named after the pack. A parameter is written
    /// when the XML type lists an element of the parameter's name; CommonItemParamTranslator handles
    /// the names it registers (paths, references, enums, envelopes) and every other value goes
    /// through its text, nested providers (Sound3D, CTRParameter) element by element.
    /// </summary>
    abstract class ModelXmlTranslator
    {
        /// <summary>
        /// ToXml looks this table up by model type, and ToModel searches it backwards by XML type
        /// with First. An XML type that is missing here makes ToModel throw
        /// InvalidOperationException.
        /// </summary>
        private static readonly Dictionary<Type, Type> XmlTypes = new Dictionary<Type, Type>()
        {
            { typeof( SoundSet ), typeof( XmlSoundSet ) },
            { typeof( StreamSound ), typeof( XmlStreamSound ) },
            { typeof( StreamSoundTrack ), typeof( XmlStreamSoundTrack ) },
            { typeof( WaveSoundSet ), typeof( XmlWaveSoundSet ) },
            { typeof( WaveSound ), typeof( XmlWaveSound ) },
            { typeof( SequenceSoundSet ), typeof( XmlSequenceSoundSet ) },
            { typeof( SequenceSound ), typeof( XmlSequenceSound ) },
            { typeof( SoundSetBank ), typeof( XmlSoundSetBank ) },
            { typeof( WaveArchive ), typeof( XmlWaveArchive ) },
            { typeof( Player ), typeof( XmlPlayer ) },
            { typeof( Group ), typeof( XmlGroup ) },
            { typeof( GroupItem ), typeof( XmlGroupItem ) },
            { typeof( Bank ), typeof( XmlBank ) },
            { typeof( Instrument ), typeof( XmlInstrument ) },
            { typeof( KeyRegion ), typeof( XmlKeyRegion ) },
            { typeof( VelocityRegion ), typeof( XmlVelocityRegion ) },
        };

        /// <summary>
        /// Keyed by folder name. ToModel uses it to turn a SoundSetItemFolder back into the right
        /// pack type, and an unknown name throws NotSupportedException.
        /// </summary>
        private static readonly Dictionary<string, Type> PackTypes = new Dictionary<string, Type>()
        {
            { StreamSoundPack.ComponentName, typeof( StreamSoundPack ) },
            { WaveSoundSetPack.ComponentName, typeof( WaveSoundSetPack ) },
            { SequenceSoundPack.ComponentName, typeof( SequenceSoundPack ) },
            { SequenceSoundSetPack.ComponentName, typeof( SequenceSoundSetPack ) },
            { SoundSetBankPack.ComponentName, typeof( SoundSetBankPack ) },
            { WaveArchivePack.ComponentName, typeof( WaveArchivePack ) },
            { GroupPack.ComponentName, typeof( GroupPack ) },
            { PlayerPack.ComponentName, typeof( PlayerPack ) },
        };

        /// <summary>
        /// Handlers registered in the constructor are held here, so each translator instance
        /// carries its own set.
        /// </summary>
        private readonly CommonItemParamTranslator paramTranslator = new CommonItemParamTranslator() { PathResolver = new PathResolver() };

        /// <summary>
        /// The group output type is written with GroupOutputTypeEx, not with the display label its
        /// parameter value prints.
        /// </summary>
        protected ModelXmlTranslator()
        {
            this.paramTranslator.AddHandler( "GroupOutputType", typeof( XmlGroupOutputTypeParam ),
                ( xml, dest ) => dest.Parameters[ xml.Name ].Value = GroupOutputTypeEx.Parse( ( ( XmlGroupOutputTypeParam )xml ).Value ),
                ( name, value, type, dest ) => dest.Parameters.Add( new XmlGroupOutputTypeParam() { Value = GroupOutputTypeEx.ToText( ( GroupOutputType )value.Value ) } ) );
            // Reading fills the model's existing list rather than replacing the parameter value.
            // The value must therefore already be an ObservableList of ComponentReference.
            this.paramTranslator.AddHandler( "SoundSetBankReferences", typeof( XmlSoundSetBankReferencesParam ),
                ( xml, dest ) =>
                {
                    // Filled in place: the sequence sound listens to this collection.
                    var references = ( ToolDevelopmentKit.Collections.ObservableList<ComponentReference> )dest.Parameters[ xml.Name ].Value;
                    // Clearing first means a file with no references, or a null Value, leaves the
                    // list empty instead of keeping references from before.
                    references.Clear();
                    foreach ( XmlSoundSetBankReferenceParam reference in ( ( XmlSoundSetBankReferencesParam )xml ).Value ?? new List<XmlSoundSetBankReferenceParam>() )
                    {
                        references.Add( new ComponentReference() { TargetName = reference.Target } );
                    }
                },
                ( name, value, type, dest ) => dest.Parameters.Add( new XmlSoundSetBankReferencesParam()
                {
                    Value = ( ( IEnumerable<ComponentReference> )value.Value ).Select( reference => new XmlSoundSetBankReferenceParam() { Target = reference.TargetName } ).ToList()
                } ) );
            // A percussion region ignores note-off.
            this.paramTranslator.AddHandler( "InstrumentNoteOffMode", typeof( XmlInstrumentNoteOffModeParam ),
                ( xml, dest ) => dest.Parameters[ "PercussionMode" ].Value = ( ( XmlInstrumentNoteOffModeParam )xml ).Value == XmlInstrumentNoteOffMode.Ignore,
                ( name, value, type, dest ) => dest.Parameters.Add( new XmlInstrumentNoteOffModeParam()
                {
                    Value = ( bool )value.Value ? XmlInstrumentNoteOffMode.Ignore : XmlInstrumentNoteOffMode.Release
                } ) );
            // Each send is written by its name, e.g. <Send Name="AuxASend">20</Send>.
            this.paramTranslator.AddHandler( "Sends", typeof( XmlSendsParam ),
                ( xml, dest ) =>
                {
                    // Sends are read into the nested provider's own parameters, one value per
                    // named send.
                    var sends = ( ( IParameterProvider )dest.Parameters[ xml.Name ].Value ).Parameters;
                    foreach ( XmlSend send in ( ( XmlSendsParam )xml ).Value ?? new List<XmlSend>() )
                    {
                        // Sends without a name, or with a name the model does not define, are
                        // skipped, so a file cannot add new sends.
                        if ( send.Name != null && sends.ContainsKey( send.Name ) ) { sends[ send.Name ].Value = send.Value; }
                    }
                },
                ( name, value, type, dest ) => dest.Parameters.Add( new XmlSendsParam()
                {
                    Value = ( ( IParameterProvider )value.Value ).Parameters.Keys
                        .Select( key => new XmlSend() { Name = key, Value = ( int )( ( IParameterProvider )value.Value ).Parameters[ key ].Value } ).ToList()
                } ) );
        }

        /// <summary>
        /// Model parameters written under another element name.
        /// </summary>
        private static readonly Dictionary<string, string> ElementNames = new Dictionary<string, string>()
        {
            { "PercussionMode", "InstrumentNoteOffMode" },
        };

        public PathResolver PathResolver
        {
            get { return this.paramTranslator.PathResolver; }
        }

        /// <summary>
        /// Returns a new component tree built from the XML element and all of its descendants, with
        /// children added in document order.
        /// </summary>
        protected Component ToModel( XmlComponent xml, IObjectFactory<Type, Component> factory )
        {
            Type modelType;
            // Folders are told apart by their name alone, because every pack is written as the
            // same folder element type.
            if ( xml is XmlSoundSetItemFolder )
            {
                if ( !PackTypes.TryGetValue( xml.Name, out modelType ) ) { throw new NotSupportedException( "unknown folder : " + xml.Name ); }
            }
            else
            {
                // For example, an XmlWaveSound element finds WaveSound here.
                modelType = XmlTypes.First( pair => pair.Value == xml.GetType() ).Key;
            }

            Component component = factory.Create( modelType );
            // The factory returns null when the type is not a Component, so this check stops a bad
            // factory result before it is used.
            Ensure.Operation.ObjectNotNull( component );
            // A pack's XML name only selects its type and is not copied. Other components keep
            // their default name when the attribute is missing.
            if ( !( component is SoundSetItemPack ) && xml.Name != null ) { component.Name = xml.Name; }

            var provider = xml as IXmlParameterProvider;
            if ( provider != null && provider.Parameters != null )
            {
                this.ReadParameters( provider.Parameters, component );
            }

            // Children are added after the parent's parameters are read, and each child is
            // translated with the same factory.
            var parent = xml as IXmlComponentParent;
            if ( parent != null && parent.Items != null )
            {
                foreach ( XmlComponent item in parent.Items )
                {
                    component.Children.Add( this.ToModel( item, factory ) );
                }
            }
            return component;
        }

        /// <summary>
        /// Returns a new XML tree for the component and all its children. The parameter and item
        /// lists are always created, never left null.
        /// </summary>
        protected XmlComponent ToXml( Component component )
        {
            // A model type that is in neither the pack branch nor XmlTypes throws
            // KeyNotFoundException here.
            Type xmlType = component is SoundSetItemPack ? typeof( XmlSoundSetItemFolder ) : XmlTypes[ component.GetType() ];
            // Every XML type needs a public parameterless constructor.
            XmlComponent xml = ( XmlComponent )Activator.CreateInstance( xmlType );
            // A nameless item (such as a stream sound track) stays without a Name attribute.
            xml.Name = string.IsNullOrEmpty( component.Name ) ? null : component.Name;

            var provider = xml as IXmlParameterProvider;
            if ( provider != null )
            {
                provider.Parameters = new List<XmlParameter>();
                // Passes the concrete XML type so that only the elements that type declares are
                // written.
                this.WriteParameters( component.Parameters, provider, xmlType );
            }

            var parent = xml as IXmlComponentParent;
            if ( parent != null )
            {
                parent.Items = new List<XmlComponent>();
                foreach ( Component child in component.Children )
                {
                    parent.Items.Add( this.ToXml( child ) );
                }
            }
            return xml;
        }

        /// <summary>
        /// Safe on a missing section: a null provider or a null list reads nothing.
        /// </summary>
        protected void ReadParameters( IXmlParameterProvider xml, IParameterProvider dest )
        {
            if ( xml != null && xml.Parameters != null ) { this.ReadParameters( xml.Parameters, dest ); }
        }

        /// <summary>
        /// Replaces any list already present and takes the element names from dest's runtime type.
        /// That type's Parameters property must therefore carry the XmlArrayItem attributes.
        /// </summary>
        protected void WriteParameters( IParameterDictionary parameters, IXmlParameterProvider dest )
        {
            dest.Parameters = new List<XmlParameter>();
            this.WriteParameters( parameters, dest, dest.GetType() );
        }

        /// <summary>
        /// Checks run in a fixed order: registered handlers first, then unknown names are skipped,
        /// then nested providers recurse, and only then is the value itself set. Parameters the
        /// file lacks keep their model defaults.
        /// </summary>
        private void ReadParameters( IEnumerable<XmlParameter> parameters, IParameterProvider dest )
        {
            foreach ( XmlParameter parameter in parameters )
            {
                // Handlers are matched by XML name before the model is checked. This lets
                // InstrumentNoteOffMode set PercussionMode even though the model has no parameter
                // of that name.
                if ( this.paramTranslator.Contains( parameter.Name ) )
                {
                    this.paramTranslator.Xml2Model( parameter, dest );
                    continue;
                }
                if ( parameter.Name == null || !dest.Parameters.ContainsKey( parameter.Name ) ) { continue; }

                IParameterValue target = dest.Parameters[ parameter.Name ];
                var xmlProvider = parameter as IXmlParameterProvider;
                var modelProvider = target.Value as IParameterProvider;
                // A nested element such as Sound3D fills the model's existing provider in place,
                // and its own null list is skipped.
                if ( xmlProvider != null && modelProvider != null )
                {
                    if ( xmlProvider.Parameters != null ) { this.ReadParameters( xmlProvider.Parameters, modelProvider ); }
                    continue;
                }

                // The XML value is tried as it is first. If the parameter's setter rejects it with
                // ArgumentException, its text form is parsed instead.
                try
                {
                    target.Value = parameter.XmlValue;
                }
                catch ( ArgumentException )
                {
                    target.Parse( Convert.ToString( parameter.XmlValue ) );
                }
            }
        }

        /// <summary>
        /// Writes only the parameters the XML type can hold, following the order of
        /// parameters.Keys.
        /// </summary>
        private void WriteParameters( IParameterDictionary parameters, IXmlParameterProvider dest, Type xmlType )
        {
            // Maps each element name to its XML parameter type, read from the XmlArrayItem
            // attributes on the XML type's Parameters property.
            Dictionary<string, Type> elements = xmlType.GetProperty( "Parameters" )
                .GetCustomAttributes( typeof( XmlArrayItemAttribute ), true )
                .Cast<XmlArrayItemAttribute>()
                .ToDictionary( attribute => attribute.ElementName, attribute => attribute.Type );

            foreach ( string name in parameters.Keys )
            {
                string key;
                // Names with no entry in ElementNames are written under their own name;
                // PercussionMode becomes InstrumentNoteOffMode.
                if ( !ElementNames.TryGetValue( name, out key ) ) { key = name; }
                // Model parameters with no matching element in this XML type are left out, not
                // reported.
                if ( !elements.ContainsKey( key ) ) { continue; }

                IParameterValue value = parameters[ name ];
                if ( this.paramTranslator.Contains( key ) )
                {
                    // The handler is looked up by the element name, so a renamed parameter reaches
                    // the handler registered for its new name.
                    this.paramTranslator.Model2Xml( key, value, dest );
                    continue;
                }

                XmlParameter parameter = ( XmlParameter )Activator.CreateInstance( elements[ key ] );
                var xmlProvider = parameter as IXmlParameterProvider;
                var modelProvider = value.Value as IParameterProvider;
                if ( xmlProvider != null && modelProvider != null )
                {
                    xmlProvider.Parameters = new List<XmlParameter>();
                    // Recurses with the element's type, so the nested element writes only the
                    // sub-parameters it declares.
                    this.WriteParameters( modelProvider.Parameters, xmlProvider, elements[ key ] );
                }
                else if ( modelProvider != null )
                {
                    // A nested model value whose XML element is not itself a parameter list has no
                    // way to be written, so it is dropped.
                    continue;
                }
                else
                {
                    // Any failure to set the raw value falls back to the text of the parameter
                    // value object.
                    try
                    {
                        parameter.XmlValue = value.Value;
                    }
                    catch ( Exception )
                    {
                        parameter.XmlValue = value.ToString();
                    }
                }
                dest.Parameters.Add( parameter );
            }
        }
    }

    class SoundSetXml2ModelTranslator : ModelXmlTranslator
    {
        private readonly IObjectFactory<Type, Component> componentFactory;

        public SoundSetXml2ModelTranslator( IObjectFactory<Type, Component> componentFactory )
        {
            // The factory is required because every component built by ToModel comes from it.
            Ensure.Argument.NotNull( componentFactory );
            this.componentFactory = componentFactory;
        }

        public SoundSet Run( XmlSoundSet xml )
        {
            // The result is null when the root does not translate into a SoundSet.
            return this.ToModel( xml, this.componentFactory ) as SoundSet;
        }
    }

    class SoundSetModel2XmlTranslator : ModelXmlTranslator
    {
        public XmlSoundSet Run( SoundSet soundSet )
        {
            return this.ToXml( soundSet ) as XmlSoundSet;
        }
    }

    class BankXml2ModelTranslator : ModelXmlTranslator
    {
        private readonly IObjectFactory<Type, Component> componentFactory;

        public BankXml2ModelTranslator( IObjectFactory<Type, Component> componentFactory )
        {
            Ensure.Argument.NotNull( componentFactory );
            this.componentFactory = componentFactory;
        }

        public Bank Run( XmlBank xml )
        {
            // The result is null when the root does not translate into a Bank.
            return this.ToModel( xml, this.componentFactory ) as Bank;
        }
    }

    class BankModel2XmlTranslator : ModelXmlTranslator
    {
        public XmlBank Run( Bank bank )
        {
            return this.ToXml( bank ) as XmlBank;
        }
    }
}

namespace BraraTia.SoundFoundation.Projects
{
    /// <summary>
    /// Creates sound set components by type with their parameterless constructors.
    /// </summary>
    public class SoundSetComponentFactory : IObjectFactory<Type, Component>
    {
        /// <summary>
        /// Builds an instance through the type's public parameterless constructor. The result is
        /// null when the type is not a Component.
        /// </summary>
        public virtual Component Create( Type type )
        {
            Ensure.Argument.NotNull( type );
            return Activator.CreateInstance( type ) as Component;
        }
    }

    /// <summary>
    /// Creates bank components by type with their parameterless constructors.
    /// </summary>
    public class BankComponentFactory : SoundSetComponentFactory
    {
    }

    /// <summary>
    /// Creates project components (SoundProject) by type with their parameterless constructors.
    /// </summary>
    public class SoundProjectComponentFactory : SoundSetComponentFactory
    {
    }
}

namespace BraraTia.SoundFoundation.FileFormats.BraraTiaIntermediate
{
    /// <summary>
    /// Translates a project: its settings go to the Convert, SoundArchivePlayer and ItemNaming
    /// parameter lists by name, each sound set entry to a ProjectSoundSet with its name and its file
    /// path relative to the project file.
    /// </summary>
    class SoundProjectXmlTranslator : ModelXmlTranslator
    {
        /// <summary>
        /// The project name comes from the caller, not from the XML. All three settings sections
        /// are read into the project's single flat parameter dictionary.
        /// </summary>
        public SoundProject Run( XmlSoundProject xml, string name )
        {
            var project = new SoundProject() { Name = name };
            if ( xml.Convert != null )
            {
                this.ReadParameters( xml.Convert, project );
                // Commands from the file are appended to any the new project already holds.
                if ( xml.Convert.PreConvertCommands != null ) { project.PreConvertCommands.AddRange( xml.Convert.PreConvertCommands ); }
                if ( xml.Convert.PostConvertCommands != null ) { project.PostConvertCommands.AddRange( xml.Convert.PostConvertCommands ); }
            }
            // The null-safe overload lets a file leave out the SoundArchivePlayer or ItemNaming
            // section.
            this.ReadParameters( xml.SoundArchivePlayer, project );
            this.ReadParameters( xml.ItemNaming, project );

            foreach ( XmlProjectSoundSet soundSet in xml.ProjectSoundSets ?? new List<XmlProjectSoundSet>() )
            {
                // Only the first FilePath parameter counts; an entry without one stops the whole
                // read with NotSupportedException.
                XmlParameter filePath = soundSet.Parameters == null ? null : soundSet.Parameters.OfType<XmlFilePathParam>().FirstOrDefault();
                if ( filePath == null ) { throw new NotSupportedException( "sound set '" + soundSet.Name + "' has no FilePath." ); }

                // The stored path is made absolute through the shared PathResolver, and
                // Run(SoundProject) turns it back into a relative one.
                var entry = new ComponentEntry( this.PathResolver.GetFullPath( ( string )filePath.XmlValue ), project );
                entry.Name = soundSet.Name;
                project.Bindings.Add( entry );
            }

            // List report settings; FilePath stays relative to the project file, as the convert service reads it.
            foreach ( XmlSoundListOutput xmlOutput in xml.SoundListOutputs ?? new List<XmlSoundListOutput>() )
            {
                var output = new SoundListOutput()
                {
                    // A missing attribute reads as empty text.
                    Name = xmlOutput.Name ?? string.Empty, Title = xmlOutput.Title ?? string.Empty, FilePath = xmlOutput.FilePath ?? string.Empty,
                    OutputType = SoundListOutputTypeEx.Parse( xmlOutput.OutputType ),
                };
                foreach ( XmlListOutput xmlList in xmlOutput.ListOutputs ?? new List<XmlListOutput>() )
                {
                    var list = new ListOutput() { Name = xmlList.Name, IsOutput = xmlList.IsOutput };
                    foreach ( XmlListColumnOutput column in xmlList.ColumnOutputs ?? new List<XmlListColumnOutput>() )
                    {
                        list.ColumnOutputs.Add( new ListColumnOutput() { Name = column.Name, IsOutput = column.IsOutput } );
                    }
                    output.ListOutputs.Add( list );
                }
                project.SoundListOutputSettings.ListOutputs.Add( output );
            }
            return project;
        }

        /// <summary>
        /// Builds every section even when it is empty, so the written project always has Convert,
        /// SoundArchivePlayer, ItemNaming and sound set lists.
        /// </summary>
        public XmlSoundProject Run( SoundProject project )
        {
            var xml = new XmlSoundProject()
            {
                Convert = new XmlConvert()
                {
                    PreConvertCommands = new List<string>( project.PreConvertCommands ),
                    PostConvertCommands = new List<string>( project.PostConvertCommands ),
                },
                SoundArchivePlayer = new XmlSoundArchivePlayer(),
                ItemNaming = new XmlItemNaming(),
                ProjectSoundSets = new List<XmlProjectSoundSet>(),
            };
            // The same flat dictionary is offered to three section types, and each keeps only the
            // names its Parameters attributes declare. This is how each setting lands in exactly
            // the section that lists it.
            this.WriteParameters( project.Parameters, xml.Convert );
            this.WriteParameters( project.Parameters, xml.SoundArchivePlayer );
            this.WriteParameters( project.Parameters, xml.ItemNaming );

            // Bindings are written in project order, each with a single FilePath parameter
            // relative to the resolver's base.
            foreach ( IComponentBinding entry in project.Bindings )
            {
                xml.ProjectSoundSets.Add( new XmlProjectSoundSet()
                {
                    Name = entry.Name,
                    Parameters = new List<XmlParameter>() { new XmlFilePathParam() { Value = this.PathResolver.GetRelativePath( entry.TargetFilePath ) } },
                } );
            }

            // Mirrors the reading code, except that null names or titles are written as they are,
            // whereas reading turns them into empty text.
            xml.SoundListOutputs = project.SoundListOutputSettings.ListOutputs.Select( output => new XmlSoundListOutput()
            {
                Name = output.Name, Title = output.Title, FilePath = output.FilePath,
                OutputType = SoundListOutputTypeEx.ToText( output.OutputType ),
                ListOutputs = output.ListOutputs.Select( list => new XmlListOutput()
                {
                    Name = list.Name, IsOutput = list.IsOutput,
                    ColumnOutputs = list.ColumnOutputs.Select( column => new XmlListColumnOutput() { Name = column.Name, IsOutput = column.IsOutput } ).ToList(),
                } ).ToList(),
            } ).ToList();
            return xml;
        }
    }
}
