/*
 * Puts a push button on a host command bar, gives it a picture from an ImageList and turns the
 * host's click notifications into the Click event. When the base class connects the control,
 * OnConnect sets the picture and advises a ClickSink on the host control. The sink's Click calls
 * DoClick, which raises Click through the module.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace ObroVik.MSO
{
    /// <summary>A command-bar button: Click occurs when the user clicks it in the host.</summary>
    [ToolboxItem(false), DesignTimeVisible(false), ComVisible(false)]
    [Designer(typeof(ADXCommandBarButtonDesigner))]
    public class ADXCommandBarButton : ADXCommandBarControl
    {
        public ADXCommandBarButton()
        {
            // -1 starts the button with no picture, so OnConnect skips the picture until a valid
            // index is set.
            Image = -1;
        }

        public ADXCommandBarButton(IContainer container)
            : this()
        {
            container.Add(this);
        }

        public event ADXClick_EventHandler Click;

        protected override int ControlType
        {
            get { return (int)MsoControlType.msoControlButton; }
        }

        /// <summary>The images the button's Image indexes.</summary>
        [DefaultValue(null)]
        public ImageList ImageList { get; set; }

        /// <summary>The index of the button's picture in ImageList; -1 for none.</summary>
        [DefaultValue(-1)]
        public int Image { get; set; }

        protected override void OnConnect()
        {
            // The picture is set only for an index inside the list: with 3 images, an Image of 3
            // or -1 leaves the host's picture as it is.
            if (ImageList != null && Image >= 0 && Image < ImageList.Images.Count)
            {
                try
                {
                    SetNative("Picture", PictureConverter.ImageToPictureDisp(ImageList.Images[Image]));
                }
                catch (Exception e)
                {
                    // A picture that fails goes to the module's errors and does not stop the click
                    // sink from being advised.
                    Module.DoError(this, e);
                }
            }
            Advise(new ClickSink(this), ControlObj);
        }

        internal void DoClick()
        {
            // With no handler attached, nothing is passed to the module.
            if (Click != null)
                Module.RaiseEvent(this, () => Click(this));
        }

        /// <summary>The button's events as the host raises them.</summary>
        [ClassInterface(ClassInterfaceType.None)]
        private sealed class ClickSink : ADXEventSink, ICommandBarButtonEvents
        {
            private readonly ADXCommandBarButton button;

            internal ClickSink(ADXCommandBarButton button)
                : base(button.Module)
            {
                this.button = button;
            }

            protected override string GetGUID()
            {
                return "000C0351-0000-0000-C000-000000000046";
            }

            void ICommandBarButtonEvents.Click(object Ctrl, ref bool CancelDefault)
            {
                button.DoClick();
            }
        }
    }
}
