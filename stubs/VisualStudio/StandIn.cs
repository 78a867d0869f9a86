// Stand-in for Visual Studio (not the real product): a COM-style interface of the shell, made of
// a plain object that has the interface's called members under the same names. Calls go through
// a transparent proxy; a member the plain object lacks fails with NotImplementedException.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;

namespace VisualStudioStandIn
{
    public sealed class StandIn : RealProxy, IRemotingTypeInfo
    {
        private readonly object target;
        private readonly List<Type> interfaces = new List<Type>();

        private StandIn(Type type, object target, Type[] more)
            : base(type)
        {
            this.target = target;
            foreach (Type t in new List<Type>(more) { type })
            {
                interfaces.Add(t);
                interfaces.AddRange(t.GetInterfaces());
            }
        }

        /// <summary>
        /// The object seen through the interface (and the further ones); an object that already
        /// is of that type is returned as it is.
        /// </summary>
        public static T Create<T>(object target, params Type[] more)
        {
            return (T)Create(typeof(T), target, more);
        }

        public static object Create(Type type, object target, params Type[] more)
        {
            if (target == null || type.IsInstanceOfType(target) && more.Length == 0)
                return target;
            return new StandIn(type, target, more).GetTransparentProxy();
        }

        public string TypeName { get; set; }

        public bool CanCastTo(Type fromType, object o)
        {
            return fromType.IsInstanceOfType(target) || interfaces.Exists(t => fromType.IsAssignableFrom(t));
        }

        public override IMessage Invoke(IMessage msg)
        {
            IMethodCallMessage call = (IMethodCallMessage)msg;
            MethodInfo method = (MethodInfo)call.MethodBase;
            object[] args = call.Args;
            try
            {
                ParameterInfo[] parameters = method.GetParameters();
                MethodInfo member = target.GetType().GetMethod(method.Name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance,
                    null, Array.ConvertAll(parameters, p => p.ParameterType), null);
                if (member == null)
                    throw new NotImplementedException(method.DeclaringType.Name + "." + method.Name + " is not part of the Visual Studio stand-in");
                object result = Wrap(method.ReturnType, member.Invoke(target, args));
                for (int i = 0; i < parameters.Length; i++)
                    if (parameters[i].ParameterType.IsByRef)
                        args[i] = Wrap(parameters[i].ParameterType.GetElementType(), args[i]);
                return new ReturnMessage(result, args, args.Length, call.LogicalCallContext, call);
            }
            catch (TargetInvocationException e)
            {
                return new ReturnMessage(e.InnerException, call);
            }
            catch (Exception e)
            {
                return new ReturnMessage(e, call);
            }
        }

        private static object Wrap(Type type, object value)
        {
            return type.IsInterface && value != null && !type.IsInstanceOfType(value) ? Create(type, value) : value;
        }
    }
}
