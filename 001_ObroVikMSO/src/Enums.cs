/*
 * Declares numeric constants for control types, OLE menu groups, menu animation, item types,
 * document property types and color schemes, plus one event delegate. Each member's value is
 * written out explicitly, so reordering members changes nothing, but editing a number changes
 * which values compare equal to that member.
 */
using System.Runtime.InteropServices;

namespace ObroVik.MSO
{
    enum MsoControlOLEUsage
    {
        msoControlOLEUsageNeither = 0,
        msoControlOLEUsageServer = 1,
        msoControlOLEUsageClient = 2,
        /// <summary>
        /// Equals Server | Client, which is 1 | 2 = 3, so a value holding both bits compares equal
        /// to this member; the enum has no Flags attribute.
        /// </summary>
        msoControlOLEUsageBoth = msoControlOLEUsageServer | msoControlOLEUsageClient,
    }

    enum MsoOLEMenuGroup
    {
        /// <summary>
        /// The value -1 sits below the zero-based groups, which run from File (0) to Help (5), so
        /// it cannot equal any of them.
        /// </summary>
        msoOLEMenuGroupNone = -1,
        msoOLEMenuGroupFile = 0,
        msoOLEMenuGroupEdit = 1,
        msoOLEMenuGroupContainer = 2,
        msoOLEMenuGroupObject = 3,
        msoOLEMenuGroupWindow = 4,
        msoOLEMenuGroupHelp = 5
    }

    /// <summary>
    /// ComVisible(false) keeps this public enum out of what the assembly exposes to COM.
    /// </summary>
    [ComVisible(false)]
    public enum OfficeColorScheme
    {
        Unknown = 0,
        Blue = 1,
        Silver = 2,
        Black = 3,
        LightGray = 4,
        Colorful = 5,
        DarkGray = 6,
        White = 7,
        System = 8
    }

    enum MsoMenuAnimation
    {
        msoMenuAnimationNone = 0,
        msoMenuAnimationRandom = 1,
        msoMenuAnimationUnfold = 2,
        msoMenuAnimationSlide = 3
    }

    enum MsoControlType
    {
        msoControlCustom = 0,
        msoControlButton = 1,
        msoControlEdit = 2,
        msoControlDropdown = 3,
        msoControlComboBox = 4,
        msoControlButtonDropdown = 5,
        msoControlSplitDropdown = 6,
        msoControlOCXDropdown = 7,
        msoControlGenericDropdown = 8,
        msoControlGraphicDropdown = 9,
        msoControlPopup = 10,
        msoControlGraphicPopup = 11,
        msoControlButtonPopup = 12,
        msoControlSplitButtonPopup = 13,
        msoControlSplitButtonMRUPopup = 14,
        msoControlLabel = 15,
        msoControlExpandingGrid = 16,
        msoControlSplitExpandingGrid = 17,
        msoControlGrid = 18,
        msoControlGauge = 19,
        msoControlGraphicCombo = 20,
        msoControlPane = 21,
        msoControlActiveX = 22,
        msoControlSpinner = 23,
        msoControlLabelEx = 24,
        msoControlWorkPane = 25,
	    msoControlAutoCompleteCombo = 26
    }

    [ComVisible(false)]
    enum OlItemType
    {
        olMailItem = 0,
        olAppointmentItem = 1,
        olContactItem = 2,
        olTaskItem = 3,
        olJournalItem = 4,
        olNoteItem = 5,
        olPostItem = 6,
        olDistributionListItem = 7
    }

    enum MsoDocProperties
    {
        msoPropertyTypeNumber = 1,
        msoPropertyTypeBoolean = 2,
        msoPropertyTypeDate = 3,
        msoPropertyTypeString = 4,
        msoPropertyTypeFloat = 5
    }

    /// <summary>
    /// Handlers receive the sender and an OfficeColorScheme value, and this delegate is kept out of
    /// COM exposure like that enum.
    /// </summary>
    [ComVisible(false)]
    public delegate void OfficeColorSchemeChanged_EventHandler(object sender, OfficeColorScheme theme);
}
