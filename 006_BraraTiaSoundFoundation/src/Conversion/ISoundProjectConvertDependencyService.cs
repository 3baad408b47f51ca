namespace BraraTia.SoundFoundation.Conversion
{
    /// <summary>
    /// Reads the results of the last conversion of a project (its dependency file and binary map)
    /// back onto the project's components.
    /// </summary>
    public interface ISoundProjectConvertDependencyService
    {
        Projects.SoundProjectService SoundProjectService { get; }

        void Attach(Projects.SoundProjectService projectService);

        void Detach();

        void UpdateSoundProjectBinaryInformations();

        void UpdateBankBinaryInformations(Projects.BankService bankService);

        string[] GetBinaryFilePath(Projects.Component component);
    }
}
