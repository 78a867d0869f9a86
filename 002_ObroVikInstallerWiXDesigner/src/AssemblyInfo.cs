using System.Runtime.CompilerServices;

// The designer's types are internal: the host example (which does Visual Studio's part) and the
// tests reach them.
[assembly: InternalsVisibleTo("WiXDesignerHost")]
[assembly: InternalsVisibleTo("ObroVik.Tests")]
