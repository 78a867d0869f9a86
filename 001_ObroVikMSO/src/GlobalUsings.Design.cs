// The code-model enums of Visual Studio's automation (EnvDTE) that XLLModuleDesigner.cs names without
// its using; aliases, as the whole namespace would clash with System.Diagnostics (Process).
global using vsCMElement = EnvDTE.vsCMElement;
global using vsCMAccess = EnvDTE.vsCMAccess;
global using vsCMFunction = EnvDTE.vsCMFunction;
