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
			object type = null;
			// TypeCodes not listed here (Empty, Object, DBNull) return null. Results are boxed:
			// Int32 gives a boxed 0 and DateTime gives DateTime.MinValue.
			switch (typeCode)
			{
				case TypeCode.Boolean:
					type = default(bool);
					break;
				case TypeCode.Byte:
					type = default(byte);
					break;
				case TypeCode.Char:
					type = default(char);
					break;
				case TypeCode.DateTime:
					type = default(DateTime);
					break;
				case TypeCode.Decimal:
					type = default(Decimal);
					break;
				case TypeCode.Double:
					type = default(double);
					break;
				case TypeCode.Int16:
					type = default(short);
					break;
				case TypeCode.Int32:
					type = default(int);
					break;
				case TypeCode.Int64:
					type = default(long);
					break;
				case TypeCode.SByte:
					type = default(sbyte);
					break;
				case TypeCode.Single:
					type = default(Single);
					break;
				case TypeCode.String:
					// String is the one case not using default(T), which would give null.
					type = "";
					break;
				case TypeCode.UInt16:
					type = default(UInt16);
					break;
				case TypeCode.UInt32:
					type = default(UInt32);
					break;
				case TypeCode.UInt64:
					type = default(UInt64);
					break;
			}
			return type;
		}

        private static readonly TypeResolver _internalTypeResolver = new TypeResolver();
	}
}
