/*
 * Carries Outlook's three requests about a form region (its storage, its XML manifest and its
 * icon) to the add-in's handlers, each paired with a delegate that takes the sender and the args.
 * Every args class takes the region's name and LCID in its constructor, plus the item, mode and
 * size or the icon kind, and keeps them read-only. A handler answers by setting the one public
 * settable object property.
 */
using System;
using System.Runtime.InteropServices;

namespace ObroVik.MSO
{
    /// <summary>Outlook asks for the storage of a form region; a handler sets Region.</summary>
    [ComVisible(false)]
    public class ADXOlGetFormRegionStorageEventArgs : EventArgs
    {
        public ADXOlGetFormRegionStorageEventArgs(string formRegionName, object item, int lcid, ADXOlFormRegionMode formRegionMode, ADXOlFormRegionSize formRegionSize)
        {
            FormRegionName = formRegionName;
            Item = item;
            LCID = lcid;
            FormRegionMode = formRegionMode;
            FormRegionSize = formRegionSize;
        }

        public string FormRegionName { get; private set; }
        public object Item { get; private set; }
        public int LCID { get; private set; }
        public ADXOlFormRegionMode FormRegionMode { get; private set; }
        public ADXOlFormRegionSize FormRegionSize { get; private set; }
        /// <summary>
        /// The only settable member: it starts null and holds whatever the last handler to run
        /// assigned, so a later handler replaces an earlier one's answer.
        /// </summary>
        public object Region { get; set; }
    }

    /// <summary>Outlook asks for the XML manifest of a form region; a handler sets Manifest.</summary>
    [ComVisible(false)]
    public class ADXOlGetFormRegionManifestEventArgs : EventArgs
    {
        public ADXOlGetFormRegionManifestEventArgs(string formRegionName, int lcid)
        {
            FormRegionName = formRegionName;
            LCID = lcid;
        }

        public string FormRegionName { get; private set; }
        public int LCID { get; private set; }
        /// <summary>
        /// Starts null like Region; the manifest is typed as object, so nothing here checks what a
        /// handler puts in it.
        /// </summary>
        public object Manifest { get; set; }
    }

    /// <summary>Outlook asks for an icon of a form region; a handler sets IconObj.</summary>
    [ComVisible(false)]
    public class ADXOlGetFormRegionIconEventArgs : EventArgs
    {
        /// <summary>
        /// Icon tells which of the region's icons is asked for, so one handler can serve every kind
        /// by switching on it and setting IconObj to match.
        /// </summary>
        public ADXOlGetFormRegionIconEventArgs(string formRegionName, int lcid, ADXOlFormRegionIcon icon)
        {
            FormRegionName = formRegionName;
            LCID = lcid;
            Icon = icon;
        }

        public string FormRegionName { get; private set; }
        public int LCID { get; private set; }
        public ADXOlFormRegionIcon Icon { get; private set; }
        public object IconObj { get; set; }
    }

    /// <summary>
    /// The three delegates share one shape, the sender and the args, and nothing comes back through
    /// a return value; the answer travels in the args' settable property.
    /// </summary>
    [ComVisible(false)]
    public delegate void ADXOlGetFormRegionStorage_EventHandler(object sender, ADXOlGetFormRegionStorageEventArgs e);

    [ComVisible(false)]
    public delegate void ADXOlGetFormRegionManifest_EventHandler(object sender, ADXOlGetFormRegionManifestEventArgs e);

    [ComVisible(false)]
    public delegate void ADXOlGetFormRegionIcon_EventHandler(object sender, ADXOlGetFormRegionIconEventArgs e);
}
