using System.Collections;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace ObroVik.MSO
{
    /// <summary>
    /// What the module and the designer see of a ribbon control: its identity, its properties (the
    /// storage behind each control's public ones), its place in the tree, its XML and its events.
    /// Older controls name some properties differently; both names reach the same value
    /// (Caption/Label, ShowCaption/ShowLabel, InsertAfterIdMso/InsertAfterMso, InsertAfterId/InsertAfterQ, ...).
    /// </summary>
    [ComVisible(false)]
    public interface IADXRibbonComponent
    {
        string Id { get; set; }
        /// <summary>The built-in control this one stands for; a BuiltIn control's Id is its idMso.</summary>
        string IdMso { get; set; }
        bool BuiltIn { get; set; }
        ADXRibbons Ribbons { get; set; }
        int Tag { get; set; }

        string Caption { get; set; }
        bool ShowCaption { get; set; }
        string Description { get; set; }
        string ScreenTip { get; set; }
        string SuperTip { get; set; }
        string KeyTip { get; set; }
        string Title { get; set; }
        string Text { get; set; }
        bool Enabled { get; set; }
        bool Visible { get; set; }
        bool Pressed { get; set; }
        bool ShowImage { get; set; }
        ADXRibbonXControlSize Size { get; set; }

        int Image { get; set; }
        ImageList ImageList { get; set; }
        Color ImageTransparentColor { get; set; }
        object Glyph { get; set; }
        string ImageMso { get; set; }

        string InsertAfterIdMso { get; set; }
        string InsertAfterId { get; set; }
        string InsertBeforeIdMso { get; set; }
        string InsertBeforeId { get; set; }
        string InsertAfterMso { get; set; }
        string InsertAfterQ { get; set; }
        string InsertBeforeMso { get; set; }
        string InsertBeforeQ { get; set; }
        bool UseNamespace { get; set; }

        ADXAddinModule ADXModule { get; set; }
        /// <summary>The collection holding this control; null for a root (a component of the module).</summary>
        ADXRibbonControlCollection Collection { get; set; }
        IADXRibbonComponent Root { get; }
        ADXRibbonControlCollection Controls { get; }
        ADXRibbonControlCollection Items { get; }

        /// <summary>The element name of the control in the customUI XML.</summary>
        string XmlType { get; }
        /// <summary>The attributes of the element (name to value); null when the control writes none.</summary>
        SortedList Attributes { get; }

        /// <summary>Lets the control's handlers change a property's value for a callback.</summary>
        void DoChangeProperty(ADXRibbonControlPropertyType propertyType, ref object value, object context, int index);
        void DoAction(ADXRibbonOnActionEventArgs e);
        void DoCreateMenu(ADXRibbonOnCreateMenuEventArgs e);
    }
}
