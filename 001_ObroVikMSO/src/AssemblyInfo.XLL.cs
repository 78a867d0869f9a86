using System.Runtime.CompilerServices;

// The tests drive the internal marshalers on native memory.
[assembly: InternalsVisibleTo("ObroVik.Tests")]
