/*
 * Records, for a StreamSound's output, the files its build depends on: first the target file path
 * of the component entry bound to the sound's containing sound set, then each distinct track file
 * path. The entry is found by walking from the sound to its SoundSet and from there to the set's
 * parent SoundProject. Each step of that walk is checked with Ensure.Operation, as is the entry
 * found at the end.
 */
using System.Collections.Generic;
using System.Linq;
using BraraTia.SoundFoundation.Projects;
using BraraTia.ToolDevelopmentKit;

namespace BraraTia.SoundFoundation.Conversion.BraraTiaBinary
{
  /// <summary>
  /// Represents a linker that registers depended files for StreamSound.
  /// </summary>
  internal class StreamSoundDependedFileLinker : ComponentProcessor<SoundArchiveContext, StreamSound>
  {
    public StreamSoundDependedFileLinker(FileManager fileManager)
    {
      Ensure.Argument.NotNull(fileManager);

      this.fileManager = fileManager;
    }

    protected sealed override void RunInternal(SoundArchiveContext context, StreamSound component)
    {
      IOutput output = component.GetOutputTarget();
      ComponentEntry entry = this.GetComponentEntry(component);
      Ensure.Operation.ObjectNotNull(entry);
      this.fileManager.RegisterDependedFile(output, entry.TargetFilePath);

      // Tracks that share a file path register it once, in first-seen order; for example, tracks
      // with paths a, b, a register a and then b.
      HashSet<string> trackFilePathHashSet = new HashSet<string>();
      foreach (StreamSoundTrack track in component.Children)
      {
        if (trackFilePathHashSet.Contains(track.FilePath))
        {
          continue;
        }
        trackFilePathHashSet.Add(track.FilePath);
        this.fileManager.RegisterDependedFile(output, track.FilePath);
      }
    }

    private ComponentEntry GetComponentEntry(SoundSetItem item)
    {
      SoundSet soundSet = item.SoundSet;
      Ensure.Operation.ObjectNotNull(soundSet);

      SoundProject project = soundSet.Parent as SoundProject;
      Ensure.Operation.ObjectNotNull(project);

      // FirstOrDefault gives null when no entry is bound to this sound set, and RunInternal then
      // rejects that null.
      return
        project.SoundSetEntries.Cast<ComponentEntry>().Where(entry => entry.BindedComponent == soundSet).FirstOrDefault();
    }

    private FileManager fileManager;
  }
}
