namespace BraraTia.SoundFoundation.Projects
{
    using BraraTia.SoundFoundation.Core;
    using BraraTia.SoundFoundation.Core.Resources;
    using BraraTia.SoundFoundation.Documents;
    using BraraTia.SoundFoundation.Legacies.FileFormat.NitroFileFormat;
    using BraraTia.ToolDevelopmentKit;

    /// <summary>
    /// Represents the conversion features for the SoundProjectNtrDocument.
    /// </summary>
    public class SoundProjectNtrToSoundProjectDocumentConverter : IDocumentConverter
    {
        #region Public Constructors

        /// <summary>
        /// Initializes a new instance of the SoundProjectNtrToSoundProjectDocumentConverter class.
        /// </summary>
        /// <param name="intermediateOutputTraits">specific value of intermediate output.</param>
        public SoundProjectNtrToSoundProjectDocumentConverter(SoundIntermediateOutputTraits intermediateOutputTraits) : this(intermediateOutputTraits, new SoundProjectComponentFactory())
        {
        }

        /// <summary>
        /// Initializes a new instance of the SoundProjectNtrToSoundProjectDocumentConverter class.
        /// </summary>
        /// <param name="intermediateOutputTraits">specific value of intermediate output.</param>
        /// <param name="componentFactory"> factory used to create Components. </param>
        public SoundProjectNtrToSoundProjectDocumentConverter(SoundIntermediateOutputTraits intermediateOutputTraits, IObjectFactory<System.Type, Component> componentFactory)
        {
            // The traits supply the output type name and both the project and sound set file
            // extensions.
            Ensure.Argument.NotNull(intermediateOutputTraits);
            Ensure.Argument.NotNull(componentFactory);

            this.intermediateOutputTraits = intermediateOutputTraits;
            this.componentFactory = componentFactory;
        }

        #endregion

        #region Private Members

        private readonly SoundIntermediateOutputTraits intermediateOutputTraits;
        private IObjectFactory<System.Type, Component> componentFactory;

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the name of the input document type.
        /// </summary>
        /// <value> The name of the input document type. </value>
        public string InputDocumentTypeName
        {
            get
            {
                return "Nitro SoundProject LegacyDocument";
            }
        }

        /// <summary>
        /// Gets the name of the output document type.
        /// </summary>
        /// <value> The name of the output document type. </value>
        public string OutputDocumentTypeName
        {
            get
            {
                return this.intermediateOutputTraits.SoundProjectDocumentTypeName;
            }
        }

        #endregion

        #region IDocumentConverter インターフェイスの実装

        /// <summary>
        /// Converts the specified input document into the specified output document.
        /// </summary>
        /// <param name="inputDocument"> a document to be converted. </param>
        /// <param name="outputDocument"> a converted document. </param>
        public void Convert(Document inputDocument, Document outputDocument)
        {
            Ensure.Argument.NotNull(inputDocument);
            Ensure.Argument.NotNull(outputDocument);

            // Both casts use `as`, so a document of the wrong type is passed on as null and fails
            // the argument checks below.
            this.Convert(inputDocument as SoundProjectNtrDocument, outputDocument as SoundProjectDocument);
        }

        #endregion
        #region Private Methods

        /// <summary>
        /// Converts the specified input document into the specified output document.
        /// </summary>
        /// <param name="inputDocument"> a SoundProjectNtrDocument to be converted. </param>
        /// <param name="outputDocument"> a converted SoundProjectDocument. </param>
        private void Convert(SoundProjectNtrDocument inputDocument, SoundProjectDocument outputDocument)
        {
            Ensure.Argument.NotNull(inputDocument);
            Ensure.Argument.NotNull(outputDocument);

            if (inputDocument.Resource is FileResource)
            {
                // The output path keeps the input's directory and name and takes the sound project
                // extension.
                outputDocument.Resource = new FileResource(System.IO.Path.ChangeExtension(inputDocument.Resource.Key, this.intermediateOutputTraits.SoundProjectFileExtension));
            }

            // The project must already be loaded, because its FilePath gives the project name and
            // the base directory.
            outputDocument.Project = this.ConvertNitroSoundProjectModelToSoundProject(inputDocument.Project);
        }

        /// <summary>
        /// Convert the Nitro SoundProject model into the SoundProject .
        /// </summary>
        /// <param name="project">Nitro SoundProject model to convert.</param>
        /// <returns>Converted Soundproject.</returns>
        private SoundProject ConvertNitroSoundProjectModelToSoundProject(NitroSoundMakerProject project)
        {
            SoundProject soundProject = this.componentFactory.Create(typeof(SoundProject)) as SoundProject;

            Ensure.Operation.ObjectNotNull(soundProject);

            // For example, "C:\snd\game.old" gives the name "game".
            soundProject.Name = System.IO.Path.GetFileNameWithoutExtension(project.FilePath);

            string dirPath = System.IO.Path.GetDirectoryName(project.FilePath);

            // Each sound set becomes a binding, in project order, that points at the path of its
            // converted file. The entry is named after the sound set's Name, not its file name.
            foreach (NitroSoundMakerProject.SoundSet nitroSoundSet in project.SoundSets)
            {
                soundProject.Bindings.Add(new ComponentEntry(this.ReplaceTargetSoundSetPathName(dirPath, nitroSoundSet), soundProject) { Name = nitroSoundSet.Name });
            }

            // Bindings are added first, then the project-level data is carried over.
            this.ConvertNitroSoundMakerProjectToSoundProject(project, soundProject);
            this.ConvertNitroSoundMakerProjectSoundSetToSoundProjectSoundSet(project, soundProject);

            return soundProject;
        }

        /// <summary>
        /// Replace the SoundSet extension.
        /// </summary>
        /// <param name="dirPath">dir path of SoundProject.</param>
        /// <param name="soundSet">NitroSoundSet that replace.</param>
        /// <returns>Path of Soundset after replace.</returns>
        private string ReplaceTargetSoundSetPathName(string dirPath, NitroSoundMakerProject.SoundSet soundSet)
        {
            // For example, "C:\snd" with "sets\bgm.old" and ".new" gives "C:\snd\sets\bgm.new". A
            // rooted sound set path makes Path.Combine ignore dirPath.
            return System.IO.Path.GetFullPath(System.IO.Path.Combine(dirPath, System.IO.Path.ChangeExtension(soundSet.FilePath, this.intermediateOutputTraits.SoundSetFileExtension)));
        }

        /// <summary>
        /// Convert the SoundProject of Nitro.
        /// </summary>
        /// <param name="inputNitroSoundMakerProject">NitroSoundMakerProject to convert.</param>
        /// <param name="outputSoundProject">Converted SoundProject.</param>
        private void ConvertNitroSoundMakerProjectToSoundProject(NitroSoundMakerProject inputNitroSoundMakerProject, SoundProject outputSoundProject)
        {
            // カスタムコマンド情報をプロジェクトコンテナに引き継ぎます。
            outputSoundProject.PreConvertCommands = inputNitroSoundMakerProject.PreConvertCommands;
            // Only the pre- and post-convert commands are taken from the project here.
            outputSoundProject.PostConvertCommands = inputNitroSoundMakerProject.PostConvertCommands;
        }

        /// <summary>
        /// Convert the SoundProjectSoundSet of Nitro.
        /// </summary>
        /// <param name="inputNitroSoundMakerProject">NitroSoundMakerProject to convert.</param>
        /// <param name="outputSoundProject">Converted SoundProject.</param>
        private void ConvertNitroSoundMakerProjectSoundSetToSoundProjectSoundSet(NitroSoundMakerProject inputNitroSoundMakerProject, SoundProject outputSoundProject)
        {
        }

        #endregion
    }
}
