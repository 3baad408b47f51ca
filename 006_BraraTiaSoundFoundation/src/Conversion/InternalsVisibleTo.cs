using System.Runtime.CompilerServices;

// The DOM writer (Binarization) and the conversion classes are internal; their tests live in tests/SoundConversion.Tests.
[assembly: InternalsVisibleTo("SoundConversion.Tests")]
