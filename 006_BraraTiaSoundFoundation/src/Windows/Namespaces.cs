// Namespaces the UI files import but nothing of theirs is used.
namespace CWin32 { }
namespace BraraTia.SoundFoundation.Core.ComponentModel { }
namespace BraraTia.SoundFoundation.Core.ParameterEditors { }
namespace BraraTia.SoundFoundation.Management { }
namespace BraraTia.SoundFoundation.Controls { }
