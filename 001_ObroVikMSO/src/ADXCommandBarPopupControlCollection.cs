/*
 * Adds only the popup as owner, through which GetCommandBar walks up from a child to the bar.
 */
using System.Runtime.InteropServices;

namespace ObroVik.MSO
{
    /// <summary>The controls of a popup.</summary>
    [ComVisible(false)]
    public class ADXCommandBarPopupControlCollection : ADXCommandBarControlCollection
    {
        public ADXCommandBarPopupControlCollection(ADXCommandBarPopup owner)
            : base(owner)
        {
        }
    }
}
