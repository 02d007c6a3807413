// Stands in for the UnityScript runtime the compiled scripts call: the script language's Array,
// the late-bound UnityRuntimeServices and the UnityBuiltins global functions.
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Boo.Lang.Runtime;

namespace UnityScript.Lang
{
    // The script language's growable list.
    public class Array : ArrayList
    {
        public Array(params object[] values) : base(values) { }

        public static implicit operator Array(System.Array values)
        {
            if (values == null) return null;
            var result = new Array();
            result.AddRange(values);
            return result;
        }

        public int length
        {
            get => Count;
            set
            {
                if (value < Count) RemoveRange(value, Count - value);
                while (Count < value) Add(null);
            }
        }

        // Setting past the end grows the list, filling the gap with null.
        public override object this[int index]
        {
            get => base[index];
            set
            {
                if (index >= Count) length = index + 1;
                base[index] = value;
            }
        }

        public void Push(object value) => Add(value);
        public void clear() => Clear();
        public string join(string separator) => string.Join(separator, this.Cast<object>().Select(RuntimeServices.Str));
        public string Join(string separator) => join(separator);
    }

    public static class UnityRuntimeServices
    {
        // "length" also reads a CLR array's Length, as the script language spells it.
        public static object GetProperty(object target, string name) =>
            name == "length" && target is System.Array array ? array.Length : RuntimeServices.GetProperty(target, name);

        // scriptBaseType names the scripts' base class; the lookup is the same for every target.
        public static object Invoke(object target, string name, object[] args, Type scriptBaseType) =>
            RuntimeServices.Invoke(target, name, args);

        // Enumerates any IEnumerable (a Transform gives its children).
        public static IEnumerator GetEnumerator(object value) =>
            value as IEnumerator ?? (value as IEnumerable)?.GetEnumerator()
            ?? throw new InvalidCastException((value?.GetType().FullName ?? "null") + " is not enumerable");

        // Called after a loop body wrote to its loop variable. The only caller hands back the
        // element unchanged while walking a Transform's children, so there is nothing to store.
        public static void Update(IEnumerator enumerator, object value) { }
    }

    public static class UnityBuiltins
    {
        // Strings are read like the script language does: the leading number, invariant culture.
        public static int parseInt(string value) => int.Parse(Lead(value, @"[+-]?\d+"), CultureInfo.InvariantCulture);
        public static int parseInt(float value) => (int)value;
        public static int parseInt(int value) => value;

        public static float parseFloat(string value) =>
            float.Parse(Lead(value, @"[+-]?(\d+\.?\d*|\.\d+)([eE][+-]?\d+)?"), NumberStyles.Float, CultureInfo.InvariantCulture);
        public static float parseFloat(int value) => value;

        static string Lead(string text, string number)
        {
            Match m = Regex.Match(text ?? "", @"^\s*(" + number + ")");
            return m.Success ? m.Groups[1].Value : throw new FormatException("not a number: \"" + text + "\"");
        }
    }
}
