/*
 * A property-grid wrapper over a WiX registry search that exposes its name, key, root and value
 * name. Each property reads and writes through to the backing WiXRegistrySearch. With no element,
 * getters return defaults (empty strings, HKLM) and setters discard input. Root converts between
 * the designer's root enum and WiX's root abbreviations.
 */
using System.ComponentModel;

namespace ObroVik.Installer.WiXDesigner
{

    internal class VSSearchRegistry : VSSearchBase
    {
        public VSSearchRegistry()
            : base()
        {
        }

        public VSSearchRegistry(WiXProjectParser project, WiXEntity wixElement,
            WiXProperty wixProperty, VSSearches collection)
            : base(project, wixElement, wixProperty, collection)
        {
        }

        /// <summary>
        /// Overridden only to change grid metadata: shown as "(Name)", editable, defaulting to
        /// empty. Get and set go straight to the base.
        /// </summary>
        [Description("Specifies the name used in the Launch Condition Editor to identify a selected registry search")]
        [Browsable(true)]
        [DisplayName("(Name)")]
        [ReadOnly(false)]
        [DefaultValue("")]
        public override string Name
        {
            get { return base.Name; }
            set { base.Name = value; }
        }

        [Description("Specifies a registry key to search for")]
        [Browsable(true)]
        [DefaultValue("")]
        public string RegKey
        {
            get
            {
                if (this.WiXElement != null)
                    return ((WiXRegistrySearch) this.WiXElement).Key;
                return string.Empty;
            }
            set
            {
                if (this.WiXElement != null)
                    ((WiXRegistrySearch) this.WiXElement).Key = value;
            }
        }

        [Description("Specifies the registry root for a registry search")]
        [Browsable(true)]
        [DefaultValue(RootRegistryEntries.vsdrrHKLM)]
        public RootRegistryEntries Root
        {
            get
            {
                if (this.WiXElement == null)
                    return RootRegistryEntries.vsdrrHKLM;
                // The comparison ignores case, so "hkcu" also maps to HKCU. Anything other than
                // HKLM, HKCU or HKCR, including "HKU" itself, falls through to HKU.
                if (((WiXRegistrySearch)this.WiXElement).Root.ToUpper() == "HKLM")
                    return RootRegistryEntries.vsdrrHKLM;
                if (((WiXRegistrySearch) this.WiXElement).Root.ToUpper() == "HKCU")
                    return RootRegistryEntries.vsdrrHKCU;
                if (((WiXRegistrySearch) this.WiXElement).Root.ToUpper() == "HKCR")
                    return RootRegistryEntries.vsdrrHKCR;
                return RootRegistryEntries.vsdrrHKU;
            }
            set
            {
                if (this.WiXElement != null)
                {
                    // This is the inverse of the getter and writes upper-case abbreviations. Any
                    // enum value other than the first three is written as "HKU", so HKU
                    // round-trips through "HKU" back to HKU.
                    if (value == RootRegistryEntries.vsdrrHKLM)
                        ((WiXRegistrySearch) this.WiXElement).Root = "HKLM";
                    else if (value == RootRegistryEntries.vsdrrHKCU)
                        ((WiXRegistrySearch) this.WiXElement).Root = "HKCU";
                    else if (value == RootRegistryEntries.vsdrrHKCR)
                        ((WiXRegistrySearch) this.WiXElement).Root = "HKCR";
                    else 
                        ((WiXRegistrySearch) this.WiXElement).Root = "HKU";

                }
            }
        }

        [Description("Specifies a registry value to search for")]
        [Browsable(true)]
        [DefaultValue("")]
        public string Value
        {
            // The designer's Value is the name of the registry value looked up under RegKey, so it
            // maps onto the search element's Name rather than a data value.
            get
            {
                if (this.WiXElement != null)
                    return ((WiXRegistrySearch) this.WiXElement).Name;
                return string.Empty;
            }
            set
            {
                if (this.WiXElement != null)
                    ((WiXRegistrySearch) this.WiXElement).Name = value;
            }
        }
	}
}
