using System;
using System.Runtime.InteropServices;

namespace ObroVik.MSO
{
    /// <summary>
    /// A property the ribbon asks a control for: a handler may set another Value for the window
    /// (Context) and, for item properties, the item (ItemIndex, else -1).
    /// </summary>
    [ComVisible(false)]
    public class ADXRibbonPropertyChangingEventArgs : EventArgs
    {
        private readonly ADXRibbonControlPropertyType propertyType;
        private readonly object context;
        private readonly int itemIndex;

        public ADXRibbonPropertyChangingEventArgs(ADXRibbonControlPropertyType propertyType, object value, object context, int itemIndex)
        {
            this.propertyType = propertyType;
            this.context = context;
            this.itemIndex = itemIndex;
            Value = value;
        }

        public ADXRibbonControlPropertyType PropertyType
        {
            get { return propertyType; }
        }

        public object Context
        {
            get { return context; }
        }

        public int ItemIndex
        {
            get { return itemIndex; }
        }

        public object Value { get; set; }
    }

    [ComVisible(false)]
    public delegate void ADXRibbonPropertyChanging_EventHandler(object sender, ADXRibbonPropertyChangingEventArgs e);
}
