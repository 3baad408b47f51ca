using System.Runtime.CompilerServices;

// The encoders are internal; tests/WaveConverter.Tests runs them directly.
[assembly: InternalsVisibleTo("WaveConverter.Tests")]
