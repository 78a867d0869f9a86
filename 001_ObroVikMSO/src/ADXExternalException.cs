using System;
using System.Runtime.InteropServices;

namespace ObroVik.MSO
{
    /// <summary>
    /// An exception thrown by code outside the library (an add-in author's event handler), wrapped
    /// so that DoError can tell it from the library's own faults.
    /// </summary>
    [ComVisible(false)]
    public class ADXExternalException : Exception
    {
        public ADXExternalException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>Wraps e, unless it is wrapped already.</summary>
        public static ADXExternalException Wrap(Exception e)
        {
            return e as ADXExternalException ?? new ADXExternalException(e.Message, e);
        }
    }

    /// <summary>An error the updater application reports about itself.</summary>
    [ComVisible(false)]
    public class ADXUpdaterAppException : Exception
    {
        public ADXUpdaterAppException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        public static ADXUpdaterAppException Wrap(Exception e)
        {
            return e as ADXUpdaterAppException ?? new ADXUpdaterAppException(e.Message, e);
        }
    }

    /// <summary>An error the updater application reports about code outside the library.</summary>
    [ComVisible(false)]
    public class ADXUpdaterAppExternalException : ADXExternalException
    {
        public ADXUpdaterAppExternalException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        public static new ADXUpdaterAppExternalException Wrap(Exception e)
        {
            return e as ADXUpdaterAppExternalException ?? new ADXUpdaterAppExternalException(e.Message, e);
        }
    }
}
