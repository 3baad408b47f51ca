/*
 * Turns one audio file into a bgm.bcstm stream by driving an external sound converter. Convert
 * makes a fixed folder in the system temp path and writes a sound project (theme.cspj) plus a
 * sound set (theme.csst) that points at the input file. It then runs the converter on the project,
 * waits for it, and copies output\stream\bgm.bcstm into the target folder. Each step is checked by
 * looking for the file it should have produced, and a missing file shows a message box and returns
 * false. The temp folder is deleted only after a successful copy, so a failed run leaves it
 * behind, and every run reuses the same folder.
 */
using System;
using System.IO;

using System.Windows;

namespace ThemeMaker
{
    /// <summary>
    /// Every Convert call writes to the same fixed temp folder, so two calls running at once would
    /// overwrite each other's files.
    /// </summary>
    class ThemeBgmConverter
    {
        /// <summary>
        /// Returns true only after bgm.bcstm is found in outputFolder. Every false return has
        /// already shown a message box, here or in ConvertProject, so callers need not report the
        /// failure again.
        /// </summary>
        public bool Convert(string filePath, string outputFolder)
        {
            // GetTempPath ends with a separator, so this names a folder called theme directly
            // inside the temp directory; CreateDirectory does nothing if the folder already
            // exists.
            string baseTempFolder = System.IO.Path.GetTempPath() + "theme";
            System.IO.Directory.CreateDirectory(baseTempFolder);

            string msg;
            string header;

            if (Mo.Common.IsExistFolder(baseTempFolder) == false)
            {
                msg = ThemeMaker.Properties.Resources.Dialog_Err_FileNotFound + " : " + baseTempFolder;
                header = ThemeMaker.Properties.Resources.Dialog_Err_Header;
                MessageBox.Show(msg, header);
                return false;
            }
            // Paths are joined with a literal backslash, so this code relies on Windows path
            // syntax.
            string projectFile = baseTempFolder + "\\theme.cspj";
            // Opening a StreamWriter on the path truncates any project left from an earlier run.
            this.CreateProjectFile(projectFile);
            if (Mo.Common.IsExistFile(projectFile)==false)
            {
                msg = ThemeMaker.Properties.Resources.Dialog_Err_FileNotFound + " : " + projectFile;
                header = ThemeMaker.Properties.Resources.Dialog_Err_Header;
                MessageBox.Show(msg, header);
                return false;
            }

            string csstFile = baseTempFolder + "\\theme.csst";
            // theme.csst must sit next to theme.cspj, because the project refers to it only by
            // that bare relative name.
            this.CreateCsstFile(csstFile, filePath);
            if (Mo.Common.IsExistFile(csstFile) == false)
            {
                msg = ThemeMaker.Properties.Resources.Dialog_Err_FileNotFound + " : " + csstFile;
                header = ThemeMaker.Properties.Resources.Dialog_Err_Header;
                MessageBox.Show(msg, header);
                return false;
            }

            // ConvertProject reports its own error, so no message is shown here.
            bool res = this.ConvertProject(projectFile);
            if (res == false)
            {
                return false;
            }

            // The folder names output and stream and the file name bgm match the
            // OutputDirectoryPath and ExternalFileDirectoryPath values in CreateProjectFile and
            // the StreamSound name in CreateCsstFile. Renaming any of them means changing this
            // path too.
            string outputFile = outputFolder + "\\bgm.bcstm";
            string inputFile = baseTempFolder + "\\output\\stream\\bgm.bcstm";

            // This check is the only way converter failure is detected, because ConvertProject
            // returns true whatever the exit code.
            if (Mo.Common.IsExistFile(inputFile) == false)
            {
                msg = ThemeMaker.Properties.Resources.Dialog_Err_FileNotFound + " : " + inputFile;
                header = ThemeMaker.Properties.Resources.Dialog_Err_Header;
                MessageBox.Show(msg, header);
                return false;
            }
            // Overwrite is true, so an existing bgm.bcstm in the output folder is replaced.
            System.IO.File.Copy(inputFile, outputFile,true);
            if (Mo.Common.IsExistFile(outputFile) == false)
            {
                msg = ThemeMaker.Properties.Resources.Dialog_Err_FileNotFound + " : " + outputFile;
                header = ThemeMaker.Properties.Resources.Dialog_Err_Header;
                MessageBox.Show(msg, header);
                return false;
            }
            // The recursive delete removes the generated project, the sound set and the converter
            // output, and it runs only on this success path.
            System.IO.Directory.Delete(baseTempFolder , true);
            return true;
        }

        /// <summary>
        /// Returns false only when the executable is missing. Otherwise it returns true once the
        /// process has exited, whatever its exit code.
        /// </summary>
        private bool ConvertProject(string projectFile)
        {
            System.Diagnostics.Process convertProcess = new System.Diagnostics.Process();
            convertProcess.StartInfo.FileName = App.tmakeRootPath + "\\tools\\BgmConverter\\VALLELIO_SoundProjectConverter.exe";

            // The message includes the full path that was looked for, which helps trace a wrong
            // root path.
            if (Mo.Common.IsExistFile(convertProcess.StartInfo.FileName) == false)
            {
                string msg = ThemeMaker.Properties.Resources.Dialog_Err_FileNotFound + " : " + convertProcess.StartInfo.FileName;
                string header = ThemeMaker.Properties.Resources.Dialog_Err_Header;
                MessageBox.Show(msg, header);
                return false;
            }

            convertProcess.StartInfo.CreateNoWindow = false;
            convertProcess.StartInfo.WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden;//ウィンドウのスタイル

            // Quoting keeps a project path that contains spaces as one argument.
            convertProcess.StartInfo.Arguments = "-v \"" + projectFile + "\"";//起動パラメータ
            convertProcess.Start();
            // WaitForExit has no timeout and blocks the calling thread, so a converter that never
            // exits stalls Convert; the output check in Convert depends on the process having
            // finished.
            convertProcess.WaitForExit();
            return true;
        }

        /// <summary>
        /// Writes a constant sound set with one stream sound named bgm, whose single track plays
        /// fileName; every other item folder is written empty. Only the file path changes between
        /// runs.
        /// </summary>
        private void CreateCsstFile(string csstName, string fileName)
        {
            // SecurityElement.Escape replaces <, >, &, " and ' with XML entities so any path can
            // go inside the FilePath element; a folder named A&B becomes A&amp;B.
            string escapedFileName = System.Security.SecurityElement.Escape(fileName);
            StreamWriter fileStream;
            // StreamWriter defaults to UTF-8, which fits the XML declaration below because it
            // names no encoding.
            fileStream = new StreamWriter(csstName);
            fileStream.WriteLine("<?xml version=\"1.0\"?>");
            fileStream.WriteLine("<SoundSet xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\" Version=\"1.1.0.0\" Platform=\"Ctr\" xmlns=\"BraraTia.SoundFoundation.FileFormats.BraraTia\">");
            fileStream.WriteLine("  <Head>");
            fileStream.WriteLine("    <Title>TestSoundSet</Title>");
            fileStream.WriteLine("  </Head>");
            fileStream.WriteLine("  <Body>");
            fileStream.WriteLine("    <SoundSet>");
            fileStream.WriteLine("      <Items>");
            fileStream.WriteLine("        <SoundSetItemFolder Name=\"@StreamSounds\">");
            fileStream.WriteLine("          <Parameters>");
            fileStream.WriteLine("            <Comment />");
            fileStream.WriteLine("            <ColorIndex>0</ColorIndex>");
            fileStream.WriteLine("            <IsEnabled>True</IsEnabled>");
            fileStream.WriteLine("          </Parameters>");
            fileStream.WriteLine("          <Items>");
            fileStream.WriteLine("            <StreamSound Name=\"bgm\">");
            fileStream.WriteLine("              <Parameters>");
            fileStream.WriteLine("                <Comment />");
            fileStream.WriteLine("                <ColorIndex>0</ColorIndex>");
            fileStream.WriteLine("                <IsEnabled>True</IsEnabled>");
            // The same escaped path is written again further down for the sound's only track.
            fileStream.WriteLine("                <FilePath>" + escapedFileName + "</FilePath>");
            fileStream.WriteLine("                <Volume>96</Volume>");
            fileStream.WriteLine("                <PlayerPriority>64</PlayerPriority>");
            // Target must match the Player Name declared in the @Players folder near the end.
            fileStream.WriteLine("                <PlayerReference Target=\"DEFAULT_PLAYER\" />");
            fileStream.WriteLine("                <ActorPlayer>0</ActorPlayer>");
            fileStream.WriteLine("                <UserParameter>0</UserParameter>");
            fileStream.WriteLine("                <CTRParameter>");
            fileStream.WriteLine("                  <Parameters>");
            fileStream.WriteLine("                    <FrontBypass>True</FrontBypass>");
            fileStream.WriteLine("                  </Parameters>");
            fileStream.WriteLine("                </CTRParameter>");
            fileStream.WriteLine("                <Sound3D>");
            fileStream.WriteLine("                  <Parameters>");
            fileStream.WriteLine("                    <DecayCurve3D>Log</DecayCurve3D>");
            fileStream.WriteLine("                    <DecayRatio3D>0.5</DecayRatio3D>");
            fileStream.WriteLine("                    <DopplerFactor3D>0</DopplerFactor3D>");
            fileStream.WriteLine("                    <Enable3DVolume>True</Enable3DVolume>");
            fileStream.WriteLine("                    <Enable3DPan>True</Enable3DPan>");
            fileStream.WriteLine("                    <Enable3DSurroundPan>True</Enable3DSurroundPan>");
            fileStream.WriteLine("                    <Enable3DPriority>True</Enable3DPriority>");
            fileStream.WriteLine("                    <Enable3DFilter>False</Enable3DFilter>");
            fileStream.WriteLine("                  </Parameters>");
            fileStream.WriteLine("                </Sound3D>");
            // Encoding, pan and 3D settings are constants and are not derived from the input file.
            fileStream.WriteLine("                <WaveEncoding>Adpcm</WaveEncoding>");
            fileStream.WriteLine("                <PanMode>Balance</PanMode>");
            fileStream.WriteLine("                <PanCurve>Sqrt(-3dB)</PanCurve>");
            fileStream.WriteLine("              </Parameters>");
            fileStream.WriteLine("              <Items>");
            fileStream.WriteLine("                <StreamSoundTrack>");
            fileStream.WriteLine("                  <Parameters>");
            fileStream.WriteLine("                    <Comment />");
            fileStream.WriteLine("                    <ColorIndex>0</ColorIndex>");
            fileStream.WriteLine("                    <IsEnabled>True</IsEnabled>");
            fileStream.WriteLine("                    <FilePath>" + escapedFileName + "</FilePath>");
            fileStream.WriteLine("                    <Volume>127</Volume>");
            fileStream.WriteLine("                    <Pan>64</Pan>");
            fileStream.WriteLine("                  </Parameters>");
            fileStream.WriteLine("                </StreamSoundTrack>");
            fileStream.WriteLine("              </Items>");
            fileStream.WriteLine("            </StreamSound>");
            fileStream.WriteLine("          </Items>");
            fileStream.WriteLine("        </SoundSetItemFolder>");
            // The remaining folders are present but hold no items.
            fileStream.WriteLine("        <SoundSetItemFolder Name=\"@WaveSoundSets\">");
            fileStream.WriteLine("          <Parameters>");
            fileStream.WriteLine("            <Comment />");
            fileStream.WriteLine("            <ColorIndex>0</ColorIndex>");
            fileStream.WriteLine("            <IsEnabled>True</IsEnabled>");
            fileStream.WriteLine("          </Parameters>");
            fileStream.WriteLine("        </SoundSetItemFolder>");
            fileStream.WriteLine("        <SoundSetItemFolder Name=\"@SequenceSounds\">");
            fileStream.WriteLine("          <Parameters>");
            fileStream.WriteLine("            <Comment />");
            fileStream.WriteLine("            <ColorIndex>0</ColorIndex>");
            fileStream.WriteLine("            <IsEnabled>True</IsEnabled>");
            fileStream.WriteLine("          </Parameters>");
            fileStream.WriteLine("        </SoundSetItemFolder>");
            fileStream.WriteLine("        <SoundSetItemFolder Name=\"@SequenceSoundSets\">");
            fileStream.WriteLine("          <Parameters>");
            fileStream.WriteLine("            <Comment />");
            fileStream.WriteLine("            <ColorIndex>0</ColorIndex>");
            fileStream.WriteLine("            <IsEnabled>True</IsEnabled>");
            fileStream.WriteLine("          </Parameters>");
            fileStream.WriteLine("        </SoundSetItemFolder>");
            fileStream.WriteLine("        <SoundSetItemFolder Name=\"@SoundSetBanks\">");
            fileStream.WriteLine("          <Parameters>");
            fileStream.WriteLine("            <Comment />");
            fileStream.WriteLine("            <ColorIndex>0</ColorIndex>");
            fileStream.WriteLine("            <IsEnabled>True</IsEnabled>");
            fileStream.WriteLine("          </Parameters>");
            fileStream.WriteLine("        </SoundSetItemFolder>");
            fileStream.WriteLine("        <SoundSetItemFolder Name=\"@WaveArchives\">");
            fileStream.WriteLine("          <Parameters>");
            fileStream.WriteLine("            <Comment />");
            fileStream.WriteLine("            <ColorIndex>0</ColorIndex>");
            fileStream.WriteLine("            <IsEnabled>True</IsEnabled>");
            fileStream.WriteLine("          </Parameters>");
            fileStream.WriteLine("        </SoundSetItemFolder>");
            fileStream.WriteLine("        <SoundSetItemFolder Name=\"@Groups\">");
            fileStream.WriteLine("          <Parameters>");
            fileStream.WriteLine("            <Comment />");
            fileStream.WriteLine("            <ColorIndex>0</ColorIndex>");
            fileStream.WriteLine("            <IsEnabled>True</IsEnabled>");
            fileStream.WriteLine("          </Parameters>");
            fileStream.WriteLine("        </SoundSetItemFolder>");
            fileStream.WriteLine("        <SoundSetItemFolder Name=\"@Players\">");
            fileStream.WriteLine("          <Parameters>");
            fileStream.WriteLine("            <Comment />");
            fileStream.WriteLine("            <ColorIndex>0</ColorIndex>");
            fileStream.WriteLine("            <IsEnabled>True</IsEnabled>");
            fileStream.WriteLine("          </Parameters>");
            fileStream.WriteLine("          <Items>");
            // Declares DEFAULT_PLAYER, the target of the PlayerReference in the stream sound
            // above.
            fileStream.WriteLine("            <Player Name=\"DEFAULT_PLAYER\">");
            fileStream.WriteLine("              <Parameters>");
            fileStream.WriteLine("                <Comment />");
            fileStream.WriteLine("                <ColorIndex>0</ColorIndex>");
            fileStream.WriteLine("                <IsEnabled>True</IsEnabled>");
            fileStream.WriteLine("                <PlayerSoundLimit>1</PlayerSoundLimit>");
            fileStream.WriteLine("                <PlayerHeapSize>0</PlayerHeapSize>");
            fileStream.WriteLine("              </Parameters>");
            fileStream.WriteLine("            </Player>");
            fileStream.WriteLine("          </Items>");
            fileStream.WriteLine("        </SoundSetItemFolder>");
            fileStream.WriteLine("      </Items>");
            fileStream.WriteLine("    </SoundSet>");
            fileStream.WriteLine("  </Body>");
            fileStream.WriteLine("</SoundSet>");

            // Close flushes and releases the file before Convert checks that it exists.
            fileStream.Close();
        }

        /// <summary>
        /// Writes a constant project that does not depend on the input audio. Its only links to the
        /// rest of this class are the sound set name theme.csst and the output and stream folder
        /// names.
        /// </summary>
        private void CreateProjectFile(string projectName)
        {
            StreamWriter fileStream;
            fileStream = new StreamWriter(projectName);
            fileStream.WriteLine("<?xml version=\"1.0\"?>");
            fileStream.WriteLine("<SoundProject xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\" Version=\"1.0.0.0\" Platform=\"Ctr\" xmlns=\"BraraTia.SoundFoundation.FileFormats.BraraTia\">");
            fileStream.WriteLine("  <Head>");
            fileStream.WriteLine("    <Title>TestSoundProject</Title>");
            fileStream.WriteLine("  </Head>");
            fileStream.WriteLine("  <Body>");
            fileStream.WriteLine("    <SoundProject>");
            fileStream.WriteLine("      <ProjectSoundSets>");
            fileStream.WriteLine("        <ProjectSoundSet Name=\"theme\">");
            fileStream.WriteLine("          <Parameters>");
            // This is a relative path, so the sound set is found only because Convert writes
            // theme.csst into the same folder as this project.
            fileStream.WriteLine("            <FilePath>theme.csst</FilePath>");
            fileStream.WriteLine("          </Parameters>");
            fileStream.WriteLine("        </ProjectSoundSet>");
            fileStream.WriteLine("      </ProjectSoundSets>");
            fileStream.WriteLine("      <SoundArchivePlayer>");
            fileStream.WriteLine("        <Parameters>");
            // These player counts are fixed, and this class never reads them back.
            fileStream.WriteLine("          <SoundArchivePlayerSequenceSoundCount>64</SoundArchivePlayerSequenceSoundCount>");
            fileStream.WriteLine("          <SoundArchivePlayerSequenceTrackCount>64</SoundArchivePlayerSequenceTrackCount>");
            fileStream.WriteLine("          <SoundArchivePlayerStreamChannelCount>8</SoundArchivePlayerStreamChannelCount>");
            fileStream.WriteLine("          <SoundArchivePlayerStreamSoundCount>4</SoundArchivePlayerStreamSoundCount>");
            fileStream.WriteLine("          <SoundArchivePlayerWaveSoundCount>64</SoundArchivePlayerWaveSoundCount>");
            fileStream.WriteLine("        </Parameters>");
            fileStream.WriteLine("      </SoundArchivePlayer>");
            fileStream.WriteLine("      <Convert>");
            fileStream.WriteLine("        <Parameters>");
            fileStream.WriteLine("          <DoWarnUnreferencedItems>False</DoWarnUnreferencedItems>");
            fileStream.WriteLine("          <ExcludeStringTable>False</ExcludeStringTable>");
            // stream and output (below) are the two folder names that Convert combines when it
            // looks for bgm.bcstm.
            fileStream.WriteLine("          <ExternalFileDirectoryPath>stream</ExternalFileDirectoryPath>");
            fileStream.WriteLine("          <IntermediateOutputDirectoryPath>cache</IntermediateOutputDirectoryPath>");
            fileStream.WriteLine("          <IsPreConvertCommandsEnabled>True</IsPreConvertCommandsEnabled>");
            fileStream.WriteLine("          <IsPostConvertCommandsEnabled>True</IsPostConvertCommandsEnabled>");
            fileStream.WriteLine("          <KeepIntermediateTextSequence>True</KeepIntermediateTextSequence>");
            fileStream.WriteLine("          <OutputLabel>False</OutputLabel>");
            fileStream.WriteLine("          <OutputDirectoryPath>output</OutputDirectoryPath>");
            fileStream.WriteLine("          <SmfTimebase>96</SmfTimebase>");
            fileStream.WriteLine("        </Parameters>");
            fileStream.WriteLine("        <PreConvertCommands />");
            fileStream.WriteLine("        <PostConvertCommands />");
            fileStream.WriteLine("      </Convert>");
            fileStream.WriteLine("      <ItemNaming>");
            fileStream.WriteLine("        <Parameters>");
            fileStream.WriteLine("          <BankNamePrefix>BANK_</BankNamePrefix>");
            fileStream.WriteLine("          <CaseChange>ToUpper</CaseChange>");
            fileStream.WriteLine("          <GroupNamePrefix>GROUP_</GroupNamePrefix>");
            fileStream.WriteLine("          <HasPrefix>True</HasPrefix>");
            fileStream.WriteLine("          <InstrumentNamePrefix>INST_</InstrumentNamePrefix>");
            fileStream.WriteLine("          <InvalidCharChange>ReplaceToUnderscore</InvalidCharChange>");
            fileStream.WriteLine("          <PlayerNamePrefix>PLAYER_</PlayerNamePrefix>");
            fileStream.WriteLine("          <SequenceSoundNamePrefix>SEQ_</SequenceSoundNamePrefix>");
            fileStream.WriteLine("          <SequenceSoundSetNamePrefix>SEQSET_</SequenceSoundSetNamePrefix>");
            fileStream.WriteLine("          <StreamSoundNamePrefix>STRM_</StreamSoundNamePrefix>");
            fileStream.WriteLine("          <WaveArchiveNamePrefix>WARC_</WaveArchiveNamePrefix>");
            fileStream.WriteLine("          <WaveSoundNamePrefix>WSD_</WaveSoundNamePrefix>");
            fileStream.WriteLine("          <WaveSoundSetNamePrefix>WSDSET_</WaveSoundSetNamePrefix>");
            fileStream.WriteLine("        </Parameters>");
            fileStream.WriteLine("      </ItemNaming>");
            fileStream.WriteLine("      <SoundListOutputs />");
            fileStream.WriteLine("    </SoundProject>");
            fileStream.WriteLine("  </Body>");
            fileStream.WriteLine("</SoundProject>");

            // The file is closed before Convert checks that it exists.
            fileStream.Close();
        }
    }
}
