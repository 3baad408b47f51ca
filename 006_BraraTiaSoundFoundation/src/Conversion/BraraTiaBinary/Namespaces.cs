// Imported by SoundArchiveBuilder.cs; no type of it is used in the non-UI part.
namespace BraraTia.SoundFoundation.Core.Events { }
