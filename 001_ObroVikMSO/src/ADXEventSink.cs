using System;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace ObroVik.MSO
{
    /// <summary>
    /// A sink advised on a host object's connection point for one event interface (GetGUID): the
    /// host then calls the sink's methods, which hand the events on. Own marks an object the sink
    /// releases when it lets it go.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    public abstract class ADXEventSink : IDisposable
    {
        protected readonly ADXAddinModule module;
        private IConnectionPoint connectionPoint;
        private int cookie;
        private object source;
        private bool own;

        protected ADXEventSink(ADXAddinModule module)
        {
            this.module = module;
        }

        protected abstract string GetGUID();

        /// <summary>The object the sink is advised on; null while it is not.</summary>
        public object SourceObj
        {
            get { return source; }
        }

        public bool IsConnected
        {
            get { return cookie != 0; }
        }

        /// <summary>Advises the sink on the object; false when the object has no such events.</summary>
        public bool Advise(object obj, bool own)
        {
            RemoveConnection();
            IConnectionPointContainer container = obj as IConnectionPointContainer;
            if (container == null)
                return false;
            lock (this)
            {
                try
                {
                    Guid iid = new Guid(GetGUID());
                    container.FindConnectionPoint(ref iid, out connectionPoint);
                    if (connectionPoint != null)
                        connectionPoint.Advise(this, out cookie);
                }
                catch (Exception)
                {
                    connectionPoint = null;
                    cookie = 0;
                }
                if (cookie != 0)
                {
                    source = obj;
                    this.own = own;
                }
            }
            return cookie != 0;
        }

        /// <summary>Unadvises the sink; it can be advised again afterwards.</summary>
        public void RemoveConnection()
        {
            lock (this)
            {
                try
                {
                    if (cookie != 0)
                        connectionPoint.Unadvise(cookie);
                    Globals.ReleaseComObject(connectionPoint);
                    if (own)
                        Globals.ReleaseComObject(source);
                }
                catch (Exception)
                {
                }
                finally
                {
                    connectionPoint = null;
                    cookie = 0;
                    source = null;
                    own = false;
                }
            }
        }

        public void Dispose()
        {
            RemoveConnection();
            GC.SuppressFinalize(this);
        }
    }
}
