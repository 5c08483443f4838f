using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("AllaTo.Tests")]
