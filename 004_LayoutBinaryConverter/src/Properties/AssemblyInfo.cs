using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("LayoutBinaryConverter.Tests")]
