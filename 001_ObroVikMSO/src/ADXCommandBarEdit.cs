/*
 * Makes an edit box on a host command bar, keeps its text and width, and raises Change when the
 * host reports an edit. Values set before the control connects are held in fields and pushed by
 * OnConnect. After that, the setters go straight to the host control through SetNative, and a
 * ChangeSink advised on that control calls DoChange.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace ObroVik.MSO
{
    /// <summary>A command-bar edit box: Change occurs when the user changes its Text in the host.</summary>
    [ToolboxItem(false), DesignTimeVisible(false), ComVisible(false)]
    [Designer(typeof(ADXCommandBarEditDesigner))]
    public class ADXCommandBarEdit : ADXCommandBarControl
    {
        private string text = string.Empty;
        private int width;

        public ADXCommandBarEdit()
        {
        }

        public ADXCommandBarEdit(IContainer container)
            : this()
        {
            container.Add(this);
        }

        public event ADXChange_EventHandler Change;

        protected override int ControlType
        {
            get { return (int)MsoControlType.msoControlEdit; }
        }

        /// <summary>The control's text: the host's while the control is connected.</summary>
        [DefaultValue(""), Localizable(true)]
        public string Text
        {
            // While connected, the host control's text is read, so edits the user made there are
            // seen; otherwise the stored text is returned.
            get { return ControlObj == null ? text : Convert.ToString(Globals.Get(ControlObj, "Text")); }
            set { text = value ?? string.Empty; SetNative("Text", text); }
        }

        /// <summary>The control's width in pixels; 0 leaves the host's.</summary>
        [DefaultValue(0)]
        public int Width
        {
            get { return width; }
            set { width = value; SetNative("Width", value); }
        }

        protected override void OnConnect()
        {
            if (width > 0)
                SetNative("Width", width);
            // Text is sent even when empty, so a reused permanent control does not keep the text
            // of an earlier session.
            SetNative("Text", text);
            Advise(new ChangeSink(this), ControlObj);
        }

        internal void DoChange()
        {
            if (Change != null)
                Module.RaiseEvent(this, () => Change(this));
        }

        /// <summary>The control's events as the host raises them.</summary>
        [ClassInterface(ClassInterfaceType.None)]
        private sealed class ChangeSink : ADXEventSink, ICommandBarComboBoxEvents
        {
            private readonly ADXCommandBarEdit control;

            internal ChangeSink(ADXCommandBarEdit control)
                : base(control.Module)
            {
                this.control = control;
            }

            protected override string GetGUID()
            {
                return "000C0354-0000-0000-C000-000000000046";
            }

            /// <summary>
            /// The combo box events interface serves the plain edit box as well. The Ctrl argument
            /// is ignored, and the sink's own control raises the event.
            /// </summary>
            void ICommandBarComboBoxEvents.Change(object Ctrl)
            {
                control.DoChange();
            }
        }
    }
}
