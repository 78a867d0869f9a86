/*
 * Describes one menu separator for the ribbon XML. GetXmlType gives the element name
 * "menuSeparator". GetAttributes builds a fresh list holding the id attribute, plus a getTitle
 * callback only when a title is set. Id and Title keep no state here: both read and write through
 * AsRibbon.
 */
using System.Collections;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace ObroVik.MSO
{
    /// <summary>A line, with an optional title, between the controls of a menu.</summary>
    [ToolboxItem(false), DesignTimeVisible(false), ComVisible(false)]
    public class ADXRibbonMenuSeparator : ADXRibbonCustomControl
    {
        /// <summary>
        /// Runs the parameterless constructor first, then adds the separator to the designer's
        /// container.
        /// </summary>
        public ADXRibbonMenuSeparator(IContainer container)
            : this()
        {
            container.Add(this);
        }

        public ADXRibbonMenuSeparator()
        {
        }

        [DefaultValue(""), Description("A string value representing the control's Id.")]
        public string Id
        {
            get { return AsRibbon.Id; }
            set { AsRibbon.Id = value; }
        }

        [DefaultValue(""), Localizable(true), Description("The title shown on the separator.")]
        public string Title
        {
            get { return AsRibbon.Title; }
            set { AsRibbon.Title = value; }
        }

        protected override string GetXmlType()
        {
            return "menuSeparator";
        }

        protected override SortedList GetAttributes()
        {
            SortedList attributes = new SortedList();
            AddIdAttribute(attributes);
            // The comparison is with string.Empty, so an empty title adds no getTitle entry. An
            // untitled separator then carries only the id attribute.
            if (Title != string.Empty)
                attributes["getTitle"] = "getTitle_Callback";
            return attributes;
        }
    }
}
