using System.Runtime.InteropServices;

namespace ObroVik.MSO
{
    // Values the hosts pass with their events, as they pass them (the library names none of them).

    /// <summary>The step of a document workspace synchronization (Excel, PowerPoint).</summary>
    [ComVisible(false)]
    public enum ADXSyncEventType
    {
    }

    /// <summary>The outcome of an XML import into an Excel workbook.</summary>
    [ComVisible(false)]
    public enum ADXxlXmlImportResult
    {
    }

    /// <summary>The outcome of an XML export from an Excel workbook.</summary>
    [ComVisible(false)]
    public enum ADXxlXmlExportResult
    {
    }

    /// <summary>The state of an Outlook Send/Receive group's synchronization.</summary>
    [ComVisible(false)]
    public enum ADXOlSyncState
    {
    }

    /// <summary>The context menu Outlook closes.</summary>
    [ComVisible(false)]
    public enum ADXOlContextMenu
    {
    }

    /// <summary>How an Outlook form region is shown (read, compose, preview).</summary>
    [ComVisible(false)]
    public enum ADXOlFormRegionMode
    {
    }

    /// <summary>The kind of an Outlook form region (separate, adjoining).</summary>
    [ComVisible(false)]
    public enum ADXOlFormRegionSize
    {
    }

    /// <summary>Which icon of a form region Outlook asks for.</summary>
    [ComVisible(false)]
    public enum ADXOlFormRegionIcon
    {
    }

    /// <summary>A field of a Project task or resource.</summary>
    [ComVisible(false)]
    public enum ADXField
    {
    }

    /// <summary>A field of a Project assignment.</summary>
    [ComVisible(false)]
    public enum ADXAssignmentField
    {
    }

    /// <summary>A Project baseline.</summary>
    [ComVisible(false)]
    public enum ADXBaselines
    {
    }

    /// <summary>Where an interim Project plan is copied from.</summary>
    [ComVisible(false)]
    public enum ADXSaveBaselineFrom
    {
    }

    /// <summary>Where an interim Project plan is copied to.</summary>
    [ComVisible(false)]
    public enum ADXSaveBaselineTo
    {
    }
}
