// Stand-in for UnityScript.Lang, the runtime helpers that compiled UnityScript calls: not the real
// library, written from what src/ calls.
using System;
using System.Linq;
using System.Reflection;

namespace UnityScript.Lang
{
	public static class UnityRuntimeServices
	{
		public static object GetProperty(object target, string name)
		{
			var type = target.GetType();
			var property = type.GetProperty(name);
			return property != null ? property.GetValue(target) : type.GetField(name).GetValue(target);
		}

		// A Type target calls that type's static method; any other target its own method, on the box
		// itself for a struct. The overload is picked by the arguments' run-time types.
		public static object Invoke(object target, string name, object[] args, Type scriptBaseType)
		{
			var type = target as Type ?? target.GetType();
			var flags = BindingFlags.Public | (target is Type ? BindingFlags.Static : BindingFlags.Instance);
			var types = args.Select(a => a.GetType()).ToArray();
			var method = type.GetMethod(name, flags, null, types, null)
				?? type.GetMethods(flags).First(m => m.Name == name && m.GetParameters().Length == args.Length);
			var converted = method.GetParameters().Select((p, i) => p.ParameterType.IsInstanceOfType(args[i]) ? args[i] : Convert.ChangeType(args[i], p.ParameterType)).ToArray();
			return method.Invoke(target is Type ? null : target, converted);
		}
	}
}
