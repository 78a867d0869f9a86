/*
 * Stores per-user settings as named values under a current-user registry key built from
 * Common.ProductName, and switches the view between its file list and a trial panel. SaveSettings
 * and LoadSettings each open their own key handle and close it before returning, so the calls need
 * no order. Every registry failure is swallowed, so a save may silently not happen and a load
 * falls back to the caller's default.
 */
using System;
using System.Windows.Forms;
using EnvDTE;
using System.ComponentModel.Design;
using Microsoft.Win32;
using Microsoft.VisualStudio.Shell.Interop;

namespace ObroVik.Installer.WiXDesigner
{
    /// <summary>
    /// Listview control for 'File System' designer view
    /// </summary>
    internal partial class FileSystemView : ViewControlBase
    {

        internal void SaveSettings(string name, object value)
        {

            RegistryKey rk = null;

            try
            {
                // The key is opened with write access so SetValue below can succeed; if it is
                // absent (null) or the open throws, the key is created instead.
                rk = Registry.CurrentUser.OpenSubKey(@"Software\ObroVik\User Settings\" + Common.ProductName, true);
            }
            catch { }

            if (rk == null)
            {
                try
                {
                    rk = Registry.CurrentUser.CreateSubKey(@"Software\ObroVik\User Settings\" + Common.ProductName);
                }
                catch { }
            }

            // Neither open nor create produced a key, so the setting is dropped without any error.
            if (rk == null)
                return;

            try
            {
                rk.SetValue(name, value);
            }
            catch { }
            finally
            {
                rk.Close();
            }

        }

        internal object LoadSettings(string name, object defaultValue)
        {

            RegistryKey rk = null;

            try
            {
                // The key is opened read-only; a missing key yields null and the caller's default.
                rk = Registry.CurrentUser.OpenSubKey(@"Software\ObroVik\User Settings\" + Common.ProductName);
            }
            catch { }


            if (rk == null)
                return defaultValue;

            try
            {
                return rk.GetValue(name, defaultValue);
            }
            catch { }
            finally
            {
                rk.Close();
            }

            // This is reached only when GetValue throws, and the finally block has already closed
            // the key.
            return defaultValue;


        }

        private void ShowTrialMessage()
        {
            MessageBox.Show(this, "You are using a 7-days Trial version of Designer for Visual Studio WiX Setup Projects." + System.Environment.NewLine + System.Environment.NewLine +
                        "Trial version limitations:" + System.Environment.NewLine +
                        "- It is intended for evaluation purposes only." + System.Environment.NewLine +
                        "- It allows adding 5 folders." + System.Environment.NewLine +
                        "- It allows adding 5 files or project outputs." + System.Environment.NewLine + System.Environment.NewLine +
                        "The full version has no limitations." + System.Environment.NewLine, "Designer for Visual Studio WiX Setup Projects", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        /// <summary>
        /// After each call, exactly one of the trial panel and the file-system list is visible.
        /// </summary>
        private void ShowTrialPanel(bool showTrialPanel)
        {
            if (showTrialPanel)
            {
                panelTrial.Visible = true;
                listFileSystemEditor.Visible = false;
            }
            else
            {
                listFileSystemEditor.Visible = true;
                panelTrial.Visible = false;
            }
        }

    }

}
