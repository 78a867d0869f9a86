using System;
using System.Collections;
using System.Reflection;
using System.Runtime.InteropServices;

namespace ObroVik.MSO
{
    /// <summary>
    /// The module's link to the updater application that installs new versions of an add-in:
    /// requests and log lines are handed to the updater's object late-bound. The module has one only
    /// while an updater runs for it.
    /// </summary>
    [ComVisible(false)]
    internal class ADXUpdaterManager
    {
        private readonly object updater;

        internal ADXUpdaterManager(object updater)
        {
            this.updater = updater;
        }

        internal event Action<Exception> OnError;

        /// <summary>The updater's object while this module is registered with it, else null.</summary>
        internal object UpdaterAppInstance { get; private set; }

        internal void RegisterInstance(bool restart)
        {
            object result;
            UpdaterAppInstance = Call(out result, "RegisterInstance", restart) ? updater : null;
        }

        internal void CloseInstance()
        {
            object result;
            if (UpdaterAppInstance != null)
                Call(out result, "CloseInstance");
            UpdaterAppInstance = null;
        }

        internal void WriteUpdaterLog(string text, bool isError)
        {
            object result;
            Call(out result, "WriteLog", text, isError);
        }

        internal bool SendDataToUpdater(Hashtable input, out object output)
        {
            return Send(input, out output);
        }

        internal bool SendDataToUpdater(byte[] input, out object output)
        {
            return Send(input, out output);
        }

        private bool Send(object input, out object output)
        {
            object[] args = new object[] { input, null };
            object result;
            output = null;
            if (UpdaterAppInstance == null || !Call(out result, "SendData", args) || !Convert.ToBoolean(result))
                return false;
            output = args[1];
            return true;
        }

        /// <summary>Calls the updater; a failure goes to OnError and returns false.</summary>
        private bool Call(out object result, string name, params object[] args)
        {
            result = null;
            try
            {
                result = updater.GetType().InvokeMember(name, BindingFlags.InvokeMethod, null, updater, args);
                return true;
            }
            catch (Exception e)
            {
                if (OnError != null)
                    OnError(e);
                return false;
            }
        }
    }
}
