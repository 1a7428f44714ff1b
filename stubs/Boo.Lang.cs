// Stand-in for Boo.Lang, the runtime helpers that compiled UnityScript calls: not the real library,
// written from what src/ calls.
using System;

namespace Boo.Lang
{
	[AttributeUsage(AttributeTargets.Method)]
	public class DuckTypedAttribute : Attribute { }
}

namespace Boo.Lang.Runtime
{
	public static class RuntimeServices
	{
		public static object InvokeBinaryOperator(string operatorName, object lhs, object rhs)
		{
			dynamic a = lhs, b = rhs;
			switch (operatorName)
			{
				case "op_Addition": return a + b;
				case "op_Subtraction": return a - b;
				case "op_Modulus": return a % b;
				case "op_LessThan": return a < b;
				case "op_GreaterThan": return a > b;
			}
			throw new MissingMethodException(operatorName);
		}

		public static object InvokeUnaryOperator(string operatorName, object operand)
		{
			if (operatorName != "op_UnaryNegation") throw new MissingMethodException(operatorName);
			return -(dynamic)operand;
		}

		// src/ only tests the results of comparisons.
		public static bool ToBool(object value) { return (bool)value; }

		public static float UnboxSingle(object value) { return Convert.ToSingle(value); }
	}
}
