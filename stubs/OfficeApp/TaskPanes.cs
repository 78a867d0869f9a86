// Stand-in for an Office application's task-pane factory and its task panes: CreateCTP makes the
// control named by its ProgID as COM would, from its registration (ProgID\CLSID, then the class's
// InprocServer32 Class and CodeBase, under HKCU\Software\Classes or HKCR), and shows it in a pane.
using System;
using System.Reflection;
using Microsoft.Office.Core;
using Microsoft.Win32;

namespace OfficeApp
{
    public class CTPFactory : ICTPFactory
    {
        private readonly OfficeApplication application;

        public CTPFactory(OfficeApplication application)
        {
            this.application = application;
        }

        public CustomTaskPane CreateCTP(string CTPAxID, string CTPTitle, object CTPParentWindow)
        {
            object control = Activator.CreateInstance(FindRegisteredType(CTPAxID));
            TaskPane pane = new TaskPane(CTPTitle, CTPParentWindow is Missing ? application.ActiveWindow : CTPParentWindow, control);
            application.TaskPanes.Add(pane);
            return pane;
        }

        private static RegistryKey OpenClasses(string path)
        {
            return Registry.CurrentUser.OpenSubKey(@"Software\Classes\" + path) ?? Registry.ClassesRoot.OpenSubKey(path);
        }

        private static Type FindRegisteredType(string progID)
        {
            using (RegistryKey progIDKey = OpenClasses(progID + @"\CLSID"))
            {
                string clsid = progIDKey == null ? null : (string)progIDKey.GetValue(string.Empty);
                using (RegistryKey server = clsid == null ? null : OpenClasses(@"CLSID\" + clsid + @"\InprocServer32"))
                {
                    if (server == null)
                        throw new ArgumentException("The control " + progID + " is not registered.");
                    string codeBase = (string)server.GetValue("CodeBase");
                    Assembly assembly = codeBase != null ? Assembly.LoadFrom(new Uri(codeBase).LocalPath) : Assembly.Load((string)server.GetValue("Assembly"));
                    return assembly.GetType((string)server.GetValue("Class"), true);
                }
            }
        }
    }

    /// <summary>A task pane showing a control in a window.</summary>
    public class TaskPane : CustomTaskPane
    {
        public TaskPane(string title, object window, object control)
        {
            Title = title;
            Window = window;
            ContentControl = control;
        }

        public string Title { get; private set; }
        public object Window { get; private set; }
        /// <summary>
        /// Setting Visible here only stores the value. In Office it shows or hides the pane in its
        /// window.
        /// </summary>
        public bool Visible { get; set; }
        public object ContentControl { get; private set; }
        public int Height { get; set; }
        public int Width { get; set; }
        public MsoCTPDockPosition DockPosition { get; set; }
        public MsoCTPDockPositionRestrict DockPositionRestrict { get; set; }
        public bool Deleted { get; private set; }

        public void Delete()
        {
            // Delete only marks the pane as deleted. In Office, Delete removes the pane from its
            // window, and using the pane's members afterwards throws.
            Deleted = true;
        }
    }
}
