using System;

namespace ObroVik.MSO
{
    /// <summary>
    /// The module's side of the updater application: connected, the module registers with the
    /// updater that runs (see ADXUpdaterManager); the updater's messages to the module's window go to
    /// their handlers.
    /// </summary>
    public partial class ADXAddinModule
    {
        private void StartUpdater()
        {
            updaterManager = new ADXUpdaterManager(this);
            updaterManager.OnError += updaterManager_OnError;
            updaterManager.RegisterInstance(false);
        }

        private void StopUpdater()
        {
            if (updaterManager != null)
                updaterManager.Dispose();
            updaterManager = null;
        }

        /// <summary>Hands a message of the updater to its handler; false for any other message.</summary>
        internal bool ProcessUpdaterMessage(int msg, IntPtr wParam, IntPtr lParam)
        {
            if (WM_UPDATER_READ_DATA == 0)
                return false;
            if (msg == WM_UPDATER_READ_DATA)
                DoProcessUpdaterReadMessage(wParam, lParam);
            else if (msg == WM_UPDATER_DISCONNECTED)
                DoProcessUpdaterDisconnectedMessage(wParam, lParam);
            else if (msg == WM_UPDATER_CANCEL)
                DoProcessUpdaterCancelMessage(wParam, lParam);
            else
                return false;
            return true;
        }
    }
}
