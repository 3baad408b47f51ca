// Namespaces the files import but nothing of theirs is used yet.
namespace BraraTia.Supplement { }
namespace BraraTia.SoundFoundation.Archiving { }
namespace BraraTia.SoundFoundation.Core.Components { }
namespace BraraTia.SoundFoundation.Core.PreferenceSettings { }
namespace BraraTia.SoundFoundation.Projects.Plugins { }
namespace BraraTia.SoundFoundation.PresetSounds { }
namespace BraraTia.SoundFoundation.Packaging { }
namespace BraraTia.SoundFoundation.Queries { }
namespace BraraTia.SoundFoundation.FileFormats.SoundFoundation { }
namespace BraraTia.SoundFoundation.FileFormats.Archive { }
namespace BraraTia.SoundFoundation.FileFormats.Filters { }
namespace BraraTia.SoundFoundation.FileFormats.Processors { }
namespace BraraTia.SoundFoundation.AudioFiles.Units.Streams { }
namespace BraraTia.SoundFoundation.Conversion.BraraTiaBinary.Format { }
namespace BraraTia.SoundFoundation.Conversion.BraraTiaBinary.IO { }
