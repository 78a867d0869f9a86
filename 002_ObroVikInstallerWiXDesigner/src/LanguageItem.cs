/*
 * Holds a language entry for the designer as a disposable Component with a settable Name and a
 * read-only LCID.
 */
using System.ComponentModel;

namespace ObroVik.Installer.WiXDesigner
{
    internal partial class VsWiXProject
    {
        public class LanguageItem : Component
        {
            private bool disposed = false;
            private string name =  string.Empty;
            private string lcid = string.Empty;

            public LanguageItem()
            {
            }

            protected override void Dispose(bool disposing)
            {
                if (disposing && !disposed)
                {
                    disposed = true;
                }
                base.Dispose(disposing);
            }

            public string Name
            {
                get { return this.name; }
                set { this.name = value; }
            }
            /// <summary>
            /// Nothing in this class assigns lcid, so LCID returns the empty string it starts with.
            /// </summary>
            public string LCID
            {
                get { return this.lcid; }
            }
        }
    }
}
