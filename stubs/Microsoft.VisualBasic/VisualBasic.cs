// Stand-in for the Visual Basic runtime, which Debian's Mono lacks: only the members FrmCaseApply calls, doing their work in plain .NET.
using System;
using System.Globalization;
using Microsoft.VisualBasic.CompilerServices;

namespace Microsoft.VisualBasic
{
    /// <summary>
    /// Visual Basic's Format understands named styles such as "Currency" or "Short Date", but this
    /// stub passes any style straight to the value's .NET ToString.
    /// </summary>
    public static class Strings
    {
        public static string Format(object Expression, string Style = "")
        {
            IFormattable _value = Expression as IFormattable;
            return _value != null ? _value.ToString(Style, null) : Conversions.ToString(Expression);
        }

        /// <summary>
        /// This trims all whitespace, including tabs and line breaks, while Visual Basic's Trim
        /// removes only spaces.
        /// </summary>
        public static string Trim(string str)
        {
            return (str ?? "").Trim();
        }

        public static string Replace(string Expression, string Find, string Replacement)
        {
            return (Expression ?? "").Replace(Find, Replacement);
        }
    }

    public static class Interaction
    {
        public static object IIf(bool Expression, object TruePart, object FalsePart)
        {
            return Expression ? TruePart : FalsePart;
        }
    }

    public static class Conversion
    {
        // The number at the start of the text, spaces ignored; 0 when there is none.
        public static double Val(string InputStr)
        {
            // Visual Basic's Val reads &H and &O prefixes and exponents, so "1.5E3" gives 1500;
            // here the E ends the number at 1.5. A second dot, as in "1.2.3", makes TryParse fail
            // and gives 0, where Visual Basic gives 1.2.
            string _str = (InputStr ?? "").Replace(" ", "");
            int _len = 0;
            while (_len < _str.Length && (char.IsDigit(_str[_len]) || _str[_len] == '.' || (_len == 0 && (_str[0] == '-' || _str[0] == '+'))))
                _len++;
            double _value;
            double.TryParse(_str.Substring(0, _len), NumberStyles.Float, CultureInfo.InvariantCulture, out _value);
            return _value;
        }
    }
}

namespace Microsoft.VisualBasic.CompilerServices
{
    public static class Conversions
    {
        public static string ToString(object Value)
        {
            return Convert.ToString(Value);
        }

        public static int ToInteger(object Value)
        {
            return Value == null ? 0 : Convert.ToInt32(Value);
        }

        public static double ToDouble(string Value)
        {
            // An empty string gives 0 here, while Visual Basic throws InvalidCastException.
            return string.IsNullOrEmpty(Value) ? 0 : double.Parse(Value);
        }

        public static bool ToBoolean(object Value)
        {
            return Convert.ToBoolean(Value);
        }
    }

    public static class Operators
    {
        // Nothing compares as "", as in Visual Basic.
        public static int CompareString(string Left, string Right, bool TextCompare)
        {
            return string.Compare(Left ?? "", Right ?? "", TextCompare ? StringComparison.CurrentCultureIgnoreCase : StringComparison.Ordinal);
        }

        public static bool ConditionalCompareObjectEqual(object Left, object Right, bool TextCompare)
        {
            return CompareString(Conversions.ToString(Left), Conversions.ToString(Right), TextCompare) == 0;
        }

        public static object CompareObjectEqual(object Left, object Right, bool TextCompare)
        {
            return ConditionalCompareObjectEqual(Left, Right, TextCompare);
        }

        public static object OrObject(object Left, object Right)
        {
            return Conversions.ToBoolean(Left) | Conversions.ToBoolean(Right);
        }
    }

    public static class NewLateBinding
    {
        public static void LateSet(object Instance, Type Type, string MemberName, object[] Arguments, string[] ArgumentNames, Type[] TypeArguments)
        {
            Type _type = Type ?? Instance.GetType();
            System.Reflection.PropertyInfo _prop = _type.GetProperty(MemberName);
            if (_prop != null)
                _prop.SetValue(Instance, Convert.ChangeType(Arguments[0], _prop.PropertyType));
            else
            {
                System.Reflection.FieldInfo _field = _type.GetField(MemberName);
                _field.SetValue(Instance, Convert.ChangeType(Arguments[0], _field.FieldType));
            }
        }

        public static object LateCall(object Instance, Type Type, string MemberName, object[] Arguments, string[] ArgumentNames, Type[] TypeArguments, bool[] CopyBack, bool IgnoreReturn)
        {
            return (Type ?? Instance.GetType()).GetMethod(MemberName).Invoke(Instance, Arguments);
        }
    }
}
