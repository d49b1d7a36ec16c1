/*
 * Carries a stored-procedure parameter's name, value and size. MySqlExe turns it into a provider
 * parameter and, for entries passed as the second argument, copies the result value back into
 * Value after execution.
 */
namespace SeldaVel
{
    public class StoredProcedurParameter
    {
        public StoredProcedurParameter(string parameterName)
        {
            ParameterName = parameterName;
        }

        public StoredProcedurParameter(string parameterName, object value)
        {
            ParameterName = parameterName;
            Value = value;
        }

        public StoredProcedurParameter(string parameterName, object value, int size)
        {
            ParameterName = parameterName;
            Value = value;
            Size = size;
        }

        private string _ParameterName;
        /// <summary>
        /// 参数名称
        /// </summary>
        public string ParameterName { get { return _ParameterName; } set { _ParameterName = value; } }

        private object _Value;
        /// <summary>
        /// 参数值
        /// </summary>
        public object Value { get { return _Value; } set { _Value = value; } }

        /// <summary>
        /// Read only for entries passed as the second argument, where it sets the provider
        /// parameter's Size; it defaults to 0.
        /// </summary>
        private int _Size;
        /// <summary>
        /// 参数大小
        /// </summary>
        public int Size { get { return _Size; } set { _Size = value; } }
    }
}
