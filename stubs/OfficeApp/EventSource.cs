// Stand-in for the outgoing events of an Office object (the application, a worksheet, an item): it
// is a COM connection-point container as the add-in library advises it, and Raise calls the advised
// sinks' method of that name on the event interface the sink was advised for, as Office calls it
// through IDispatch. Ref arguments (a cancel flag) come back in the array Raise returns.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace OfficeApp
{
    public class EventSource : IConnectionPointContainer
    {
        private readonly Dictionary<Guid, ConnectionPoint> points = new Dictionary<Guid, ConnectionPoint>();

        public void EnumConnectionPoints(out IEnumConnectionPoints ppEnum)
        {
            throw new NotSupportedException("The stand-in finds connection points by interface only.");
        }

        public void FindConnectionPoint(ref Guid riid, out IConnectionPoint ppCP)
        {
            ConnectionPoint point;
            if (!points.TryGetValue(riid, out point))
                points[riid] = point = new ConnectionPoint(this, riid);
            ppCP = point;
        }

        /// <summary>The number of sinks advised on the object.</summary>
        public int SinkCount
        {
            get
            {
                int count = 0;
                foreach (ConnectionPoint point in points.Values)
                    count += point.Sinks.Count;
                return count;
            }
        }

        /// <summary>Calls the event's method on every advised sink that has it; returns the arguments as the sinks left them.</summary>
        public object[] Raise(string name, params object[] args)
        {
            Call(name, args);
            return args;
        }

        /// <summary>Raises an event whose method answers (a QueryCancel event); returns the last sink's answer.</summary>
        public object Query(string name, params object[] args)
        {
            return Call(name, args);
        }

        private object Call(string name, object[] args)
        {
            object result = null;
            foreach (ConnectionPoint point in new List<ConnectionPoint>(points.Values))
            {
                foreach (object sink in new List<object>(point.Sinks.Values))
                {
                    foreach (Type type in sink.GetType().GetInterfaces())
                    {
                        MethodInfo method = type.GUID == point.Iid ? type.GetMethod(name) : null;
                        if (method == null)
                            continue;
                        try
                        {
                            result = method.Invoke(sink, args);
                        }
                        catch (TargetInvocationException e)
                        {
                            throw e.InnerException;
                        }
                    }
                }
            }
            return result;
        }

        private class ConnectionPoint : IConnectionPoint
        {
            private readonly EventSource container;
            private int lastCookie;

            internal ConnectionPoint(EventSource container, Guid iid)
            {
                this.container = container;
                Iid = iid;
                Sinks = new Dictionary<int, object>();
            }

            internal Guid Iid { get; private set; }

            internal Dictionary<int, object> Sinks { get; private set; }

            public void GetConnectionInterface(out Guid pIID)
            {
                pIID = Iid;
            }

            public void GetConnectionPointContainer(out IConnectionPointContainer ppCPC)
            {
                ppCPC = container;
            }

            public void Advise(object pUnkSink, out int pdwCookie)
            {
                pdwCookie = ++lastCookie;
                Sinks[pdwCookie] = pUnkSink;
            }

            public void Unadvise(int dwCookie)
            {
                Sinks.Remove(dwCookie);
            }

            public void EnumConnections(out IEnumConnections ppEnum)
            {
                throw new NotSupportedException("The stand-in does not list its connections.");
            }
        }
    }
}
