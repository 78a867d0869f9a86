/*
 * Makes a combo box on a host command bar and fills its drop-down from Items each time it
 * connects; its text, width and Change event come from the edit box it extends.
 */
using System.Collections.Specialized;
using System.ComponentModel;
using System.Reflection;
using System.Runtime.InteropServices;

namespace ObroVik.MSO
{
    /// <summary>A command-bar combo box: an edit box with a list of Items to choose from.</summary>
    [ToolboxItem(false), DesignTimeVisible(false), ComVisible(false)]
    [Designer(typeof(ADXCommandBarComboBoxDesigner))]
    public class ADXCommandBarComboBox : ADXCommandBarEdit
    {
        private readonly StringCollection items = new StringCollection();

        public ADXCommandBarComboBox()
        {
        }

        public ADXCommandBarComboBox(IContainer container)
            : this()
        {
            container.Add(this);
        }

        protected override int ControlType
        {
            get { return (int)MsoControlType.msoControlComboBox; }
        }

        [Localizable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public StringCollection Items
        {
            get { return items; }
        }

        protected override void OnConnect()
        {
            // Clearing first keeps a permanent control reused from an earlier session, which the
            // base found by its Tag, from holding its old items twice. base.OnConnect then sets
            // the width and text and advises the change sink.
            Globals.Invoke(ControlObj, "Clear", BindingFlags.InvokeMethod);
            foreach (string item in items)
                Globals.Invoke(ControlObj, "AddItem", BindingFlags.InvokeMethod, item, Missing.Value);
            base.OnConnect();
        }
    }
}
