using System;
using System.Runtime.InteropServices;

namespace ObroVik.MSO
{
    /// <summary>
    /// The ribbons (host windows) a ribbon control is shown on, one bit each; the module matches
    /// them against the ribbon ID the host asks for (IsRibbonSupported).
    /// </summary>
    [Flags, ComVisible(false)]
    public enum ADXRibbons : long
    {
        msrExcelWorkbook = 0x1L,
        msrWordDocument = 0x2L,
        msrAccessDatabase = 0x4L,
        msrPowerPointPresentation = 0x8L,
        msrInfoPathDesigner = 0x10L,
        msrInfoPathFiller = 0x20L,
        msrInfoPathPrintPreview = 0x40L,
        msrProjectProject = 0x80L,
        msrVisioDrawing = 0x100L,
        msrPublisherPublication = 0x200L,
        msrOneNote = 0x400L,
        msrOutlookExplorer = 0x800L,
        msrOutlookMailRead = 0x1000L,
        msrOutlookMailCompose = 0x2000L,
        msrOutlookMeetingRequestRead = 0x4000L,
        msrOutlookMeetingRequestSend = 0x8000L,
        msrOutlookAppointment = 0x10000L,
        msrOutlookContact = 0x20000L,
        msrOutlookJournal = 0x40000L,
        msrOutlookTask = 0x80000L,
        msrOutlookDistributionList = 0x100000L,
        msrOutlookReport = 0x200000L,
        msrOutlookResend = 0x400000L,
        msrOutlookResponseRead = 0x800000L,
        msrOutlookResponseCompose = 0x1000000L,
        msrOutlookResponseCounterPropose = 0x2000000L,
        msrOutlookRSS = 0x4000000L,
        msrOutlookPostRead = 0x8000000L,
        msrOutlookPostCompose = 0x10000000L,
        msrOutlookSharingRead = 0x20000000L,
        msrOutlookSharingCompose = 0x40000000L,
        msrOutlookSMSRead = 0x80000000L,
        msrOutlookSMSCompose = 0x100000000L,
        msrOutlookMMSRead = 0x200000000L,
        msrOutlookMMSCompose = 0x400000000L,
        msrOutlookResponseSend = 0x800000000L
    }

    /// <summary>A control's size on the ribbon, as the getSize callback returns it to the host.</summary>
    [ComVisible(false)]
    public enum ADXRibbonXControlSize
    {
        Regular = 0,
        Large = 1
    }

    /// <summary>The size of a menu's items.</summary>
    [ComVisible(false)]
    public enum ADXRibbonXItemSize
    {
        Normal = 0,
        Large = 1
    }

    /// <summary>The property a ribbon callback asks for (ADXRibbonCustomControl.PropertyChanging).</summary>
    [ComVisible(false)]
    public enum ADXRibbonControlPropertyType
    {
        Caption,
        ShowCaption,
        Description,
        ScreenTip,
        SuperTip,
        KeyTip,
        Enabled,
        Visible,
        Pressed,
        Size,
        Glyph,
        ShowImage,
        Text,
        ItemCount,
        ItemID,
        ItemGlyph
    }

    /// <summary>The kind of built-in control a ribbon command repurposes, which decides its onAction callback.</summary>
    [ComVisible(false)]
    public enum ADXRibbonActionTarget
    {
        Button,
        ButtonRepurposed,
        CheckBox,
        DropDown,
        Gallery,
        ToggleButton,
        ToggleButtonRepurposed
    }
}
