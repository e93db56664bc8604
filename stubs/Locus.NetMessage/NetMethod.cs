// Stand-in for the Locus.NetMessage RPC method registry.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Reflection;

namespace Locus.NetMessage
{
	/// <summary>
	/// Finds the [LidRPC] methods of listener types and calls them when the server pushes an RPC.
	/// </summary>
	public static class NetMethod
	{
		static readonly ConcurrentDictionary<Type, Dictionary<string, List<MethodInfo>>> s_methods = new ConcurrentDictionary<Type, Dictionary<string, List<MethodInfo>>>();

		/// <summary>
		/// Collects the [LidRPC] methods (public or not, including inherited ones) of the type, so
		/// that RPCs arriving on a connection whose listener is of that type reach them.
		/// </summary>
		public static void CollectMethodInfo(Type type)
		{
			if (type == null)
				throw new ArgumentNullException("type");
			s_methods.GetOrAdd(type, Collect);
		}

		static Dictionary<string, List<MethodInfo>> Collect(Type type)
		{
			Dictionary<string, List<MethodInfo>> byName = new Dictionary<string, List<MethodInfo>>();
			HashSet<string> seen = new HashSet<string>();
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			for (Type current = type; current != null && current != typeof(object); current = current.BaseType)
			{
				foreach (MethodInfo method in current.GetMethods(flags))
				{
					if (!method.IsDefined(typeof(LidRPCAttribute), true) || method.ContainsGenericParameters)
						continue;
					// A derived override hides the base declaration of the same signature.
					string signature = method.Name + "/" + method.GetParameters().Length;
					if (!seen.Add(signature))
						continue;
					List<MethodInfo> list;
					if (!byName.TryGetValue(method.Name, out list))
						byName[method.Name] = list = new List<MethodInfo>();
					list.Add(method);
				}
			}
			return byName;
		}

		/// <summary>
		/// Calls the target's [LidRPC] method of that name and argument count, with the arguments
		/// converted to its parameter types (main thread). Returns false when there is none.
		/// </summary>
		internal static bool Invoke(object target, string name, object[] args, bool authenticated)
		{
			if (target == null)
			{
				NetLog.Warn("RPC " + name + " arrived on a connection without a listener");
				return false;
			}
			Type type = target.GetType();
			Dictionary<string, List<MethodInfo>> byName;
			if (!s_methods.TryGetValue(type, out byName))
			{
				// The game collects its listener types at start-up; do it now if it did not.
				byName = s_methods.GetOrAdd(type, Collect);
			}
			List<MethodInfo> candidates;
			if (!byName.TryGetValue(name, out candidates))
			{
				NetLog.Warn("no [LidRPC] method " + type.Name + "." + name);
				return false;
			}
			foreach (MethodInfo method in candidates)
			{
				ParameterInfo[] parameters = method.GetParameters();
				if (parameters.Length != args.Length)
					continue;
				LidRPCAttribute attribute = (LidRPCAttribute)Attribute.GetCustomAttribute(method, typeof(LidRPCAttribute), true);
				if (attribute != null && attribute.Condition == LidCond.AuthRequired && !authenticated)
				{
					NetLog.Warn("RPC " + name + " needs an authenticated connection");
					return false;
				}
				object[] converted = new object[args.Length];
				for (int i = 0; i < args.Length; i++)
					converted[i] = NetValueCodec.ConvertTo(args[i], parameters[i].ParameterType);
				try
				{
					method.Invoke(method.IsStatic ? null : target, converted);
				}
				catch (TargetInvocationException e)
				{
					NetLog.Error("RPC " + type.Name + "." + name + " threw", e.InnerException);
				}
				return true;
			}
			NetLog.Warn("no [LidRPC] method " + type.Name + "." + name + " taking " + args.Length + " arguments");
			return false;
		}
	}
}
