using System;
using System.Runtime.InteropServices;

namespace ObroVik.MSO
{
    /// <summary>Where a command bar is docked.</summary>
    [ComVisible(false)]
    public enum ADXMsoBarPosition
    {
        adxMsoBarLeft = 0,
        adxMsoBarTop = 1,
        adxMsoBarRight = 2,
        adxMsoBarBottom = 3,
        adxMsoBarFloating = 4
    }

    /// <summary>Outlook item types, one bit per OlItemType value (1 shifted by it).</summary>
    [Flags, ComVisible(false)]
    public enum ADXOlItemTypes
    {
        olUnknown = 0,
        olMailItem = 1,
        olAppointmentItem = 2,
        olContactItem = 4,
        olTaskItem = 8,
        olJournalItem = 16,
        olNoteItem = 32,
        olPostItem = 64,
        olDistributionListItem = 128
    }

    /// <summary>What an Outlook command-bar control does where the item type is not one of its own.</summary>
    [ComVisible(false)]
    public enum ADXOLItemTypeAction
    {
        adxOlActionNone = 0,
        adxOlActionShow = 1,
        adxOlActionEnable = 2
    }

    /// <summary>Outlook's object classes (an item's Class) of the items an inspector shows.</summary>
    [ComVisible(false)]
    public enum OutlookNativeObjectClasses
    {
        olAppointment = 26,
        olContact = 40,
        olJournal = 42,
        olMail = 43,
        olNote = 44,
        olPost = 45,
        olTask = 48,
        olDistributionList = 69
    }
}
