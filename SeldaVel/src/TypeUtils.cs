using EmitMapper;
using EmitMapper.Utils;
using System;
using System.Linq.Expressions;

namespace SeldaVel
{
	/// <summary>
	/// The TypeUtils class consolidates type manipulation code used throughout the library.
	/// </summary>
	public class TypeUtils
	{
		/// <summary>
		/// Private constructor, because every member is static.
		/// </summary>
		private TypeUtils()
		{
			// not intended for instantiation
		}

		/// <summary>
		/// Converts a string type name to its underlying .NET Type.
		/// </summary>
		/// <param name="typeName">The string value of the type name.</param>
		/// <returns>The resolved .NET Type.</returns>
		public static Type ResolveType(string typeName)
		{
			// The registry is tried first. The resolver is used only when the registry returns
			// null, so a registered name takes precedence.
			Type type = TypeRegistry.ResolveType(typeName);
			if (type == null)
			{
				type = _internalTypeResolver.Resolve(typeName);
			}

			return type;
		}

		/// <summary>
		/// Instantiates a primitive type based upon the given TypeCode with its default value (typically the zero value, but in the case of String, default value is an empty string).
		/// </summary>
		/// <param name="typeCode">The TypeCode for the Type to instantiate.</param>
		/// <returns>The instantiated primitive Type.</returns>
		public static object InstantiatePrimitiveType(TypeCode typeCode)
		{
			object value = null;
			// TypeCodes not listed here (Empty, Object, DBNull) return null. Results are boxed:
			// Int32 gives a boxed 0 and DateTime gives DateTime.MinValue.
			switch (typeCode)
			{
				case TypeCode.Boolean:
					value = default(bool);
					break;
				case TypeCode.Byte:
					value = default(byte);
					break;
				case TypeCode.Char:
					value = default(char);
					break;
				case TypeCode.DateTime:
					value = default(DateTime);
					break;
				case TypeCode.Decimal:
					value = default(Decimal);
					break;
				case TypeCode.Double:
					value = default(double);
					break;
				case TypeCode.Int16:
					value = default(short);
					break;
				case TypeCode.Int32:
					value = default(int);
					break;
				case TypeCode.Int64:
					value = default(long);
					break;
				case TypeCode.SByte:
					value = default(sbyte);
					break;
				case TypeCode.Single:
					value = default(Single);
					break;
				case TypeCode.String:
					// String is the one case not using default(T), which would give null.
					value = "";
					break;
				case TypeCode.UInt16:
					value = default(UInt16);
					break;
				case TypeCode.UInt32:
					value = default(UInt32);
					break;
				case TypeCode.UInt64:
					value = default(UInt64);
					break;
			}
			return value;
		}

        private static readonly TypeResolver _internalTypeResolver = new TypeResolver();
	}
}
