// Stand-in for Boo.Lang.Runtime.RuntimeServices: the Boo runtime's late-bound equality, casts, unboxing and string addition.
using System;
using System.Globalization;
using System.Reflection;

namespace Boo.Lang.Runtime
{
	public static class RuntimeServices
	{
		static readonly CultureInfo Invariant = CultureInfo.InvariantCulture;

		static bool IsNumber(object o)
		{
			switch (Convert.GetTypeCode(o))
			{
				case TypeCode.SByte: case TypeCode.Byte: case TypeCode.Int16: case TypeCode.UInt16:
				case TypeCode.Int32: case TypeCode.UInt32: case TypeCode.Int64: case TypeCode.UInt64:
				case TypeCode.Single: case TypeCode.Double: case TypeCode.Decimal:
					return !(o is Enum);
			}
			return false;
		}

		static bool IsFloating(object o) { return o is float || o is double; }

		// A user-defined conversion operator (op_Implicit/op_Explicit) from `from` to `to`, if either type declares one.
		static MethodInfo FindConversion(Type from, Type to)
		{
			foreach (Type owner in new[] { from, to })
				foreach (MethodInfo m in owner.GetMethods(BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy))
					if ((m.Name == "op_Implicit" || m.Name == "op_Explicit") && m.ReturnType == to
						&& m.GetParameters().Length == 1 && m.GetParameters()[0].ParameterType.IsAssignableFrom(from))
						return m;
			return null;
		}

		// Boo's `==`: same reference, numbers by value whatever their boxed type, otherwise Equals
		// (so a destroyed Unity object equals null, as UnityEngine.Object.Equals says).
		public static bool EqualityOperator(object lhs, object rhs)
		{
			if (ReferenceEquals(lhs, rhs)) return true;
			if (lhs == null) return rhs.Equals(null);
			if (rhs == null) return lhs.Equals(null);
			if (IsNumber(lhs) && IsNumber(rhs))
			{
				if (IsFloating(lhs) || IsFloating(rhs))
					return Convert.ToDouble(lhs, Invariant) == Convert.ToDouble(rhs, Invariant);
				return Convert.ToDecimal(lhs, Invariant) == Convert.ToDecimal(rhs, Invariant);
			}
			return lhs.Equals(rhs);
		}

		// Boo's cast of a late-bound value: null stays null, an instance passes through, numbers are
		// converted, conversion operators are applied; anything else comes back unchanged (so the
		// caller's cast fails as it would in Boo).
		public static object Coerce(object value, Type toType)
		{
			if (value == null || toType.IsInstanceOfType(value)) return value;
			Type target = Nullable.GetUnderlyingType(toType) ?? toType;
			if (IsNumber(value) && (target.IsPrimitive || target == typeof(decimal)) && target != typeof(IntPtr) && target != typeof(UIntPtr))
				return Convert.ChangeType(value, target, Invariant);
			MethodInfo conversion = FindConversion(value.GetType(), toType);
			return conversion != null ? conversion.Invoke(null, new[] { value }) : value;
		}

		// Unboxing reads any boxed number (or numeric string) as the asked type; null fails as in Boo.
		public static int UnboxInt32(object value)
		{
			if (value is int) return (int)value;
			if (value == null) throw new NullReferenceException("UnboxInt32: the value is null");
			return Convert.ToInt32(value, Invariant);
		}

		public static float UnboxSingle(object value)
		{
			if (value is float) return (float)value;
			if (value == null) throw new NullReferenceException("UnboxSingle: the value is null");
			return Convert.ToSingle(value, Invariant);
		}

		// Boo truth: null, false, zero and "" are false; an object with an implicit bool operator
		// (a Unity object) asks it; any other object is true.
		public static bool ToBool(object value)
		{
			if (value == null) return false;
			if (value is bool) return (bool)value;
			if (value is string) return ((string)value).Length != 0;
			if (IsNumber(value)) return Convert.ToDouble(value, Invariant) != 0;
			MethodInfo conversion = FindConversion(value.GetType(), typeof(bool));
			return conversion == null || (bool)conversion.Invoke(null, new[] { value });
		}

		public static string op_Addition(string lhs, string rhs) { return string.Concat(lhs, rhs); }

		public static string op_Addition(string lhs, object rhs) { return string.Concat(lhs, rhs); }
	}
}
