/*
 * Holds the package and command-set GUID strings, and parses the command-set string once into a
 * static Guid.
 */
using System;

namespace ObroVik.Installer.WiXDesigner
{
    static class GuidList
    {
        public const string guidWiXDesignerPkgString = "5A3C4C1E-8648-4005-2010-09DC4A2AFC21";
        public const string guidWiXDesignerPkgCmdSetString = "6F45E4A1-A326-444B-94B2-F6F931B5A4C9";

        public static readonly Guid guidWiXDesignerPkgCmdSet = new Guid(guidWiXDesignerPkgCmdSetString);
    };
}
