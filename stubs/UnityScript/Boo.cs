// Stands in for the Boo runtime the compiled scripts call: Boo.Lang.Hash and the late-bound
// RuntimeServices (members by name, indexing, operators, conversions, truth and equality).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Numerics;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace Boo.Lang
{
    public class Hash : Hashtable { }
}

namespace Boo.Lang.Runtime
{
    public static class RuntimeServices
    {
        const BindingFlags All = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance
            | BindingFlags.Static | BindingFlags.DeclaredOnly;
        static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

        // --- members by name: a Type target stands for its static members ---

        public static object GetProperty(object target, string name)
        {
            Type type = TypeOf(target, out object inst);
            MemberInfo m = FindMember(type, name);
            return m is FieldInfo f ? f.GetValue(inst) : Call(Accessor((PropertyInfo)m, false), inst, new object[0]);
        }

        public static object SetProperty(object target, string name, object value)
        {
            Type type = TypeOf(target, out object inst);
            MemberInfo m = FindMember(type, name);
            if (m is FieldInfo f)
                f.SetValue(inst, value = Coerce(value, f.FieldType));
            else
                Call(Accessor((PropertyInfo)m, true), inst, new[] { value = Coerce(value, ((PropertyInfo)m).PropertyType) });
            return value;
        }

        public static object Invoke(object target, string name, object[] args)
        {
            Type type = TypeOf(target, out object inst);
            var methods = Hierarchy(type).SelectMany(t => t.GetMethods(All))
                .Where(m => m.Name == name && !m.IsGenericMethodDefinition && (inst != null || m.IsStatic));
            MethodInfo best = (MethodInfo)Pick(methods, args, out object[] converted)
                ?? throw new MissingMethodException(type.FullName + "." + name + "(" + string.Join(", ", args.Select(a => a?.GetType().Name ?? "null")) + ")");
            return Call(best, best.IsStatic ? null : inst, converted);
        }

        // Indexes target[args], or target.name[args] when a member name is given.
        public static object GetSlice(object target, string name, object[] args)
        {
            object obj = string.IsNullOrEmpty(name) ? target : GetProperty(target, name);
            if (obj == null) throw new NullReferenceException("indexing null" + (string.IsNullOrEmpty(name) ? "" : " member " + name));
            if (obj is System.Array array)
                return array.GetValue(args.Select(i => (long)Coerce(i, typeof(long))).ToArray());
            var getters = Hierarchy(obj.GetType()).SelectMany(t => t.GetProperties(All))
                .Where(p => p.GetIndexParameters().Length > 0).Select(p => p.GetGetMethod(true)).Where(g => g != null);
            MethodBase getter = Pick(getters, args, out object[] converted)
                ?? throw new MissingMemberException(obj.GetType().FullName, "indexer");
            return Call(getter, obj, converted);
        }

        // --- operators ---

        public static string op_Addition(object a, object b) => Str(a) + Str(b);

        public static object InvokeBinaryOperator(string op, object a, object b)
        {
            if (op == "op_Addition" && (a is string || b is string)) return op_Addition(a, b);
            // Operands that are not both numbers, except a string addition, throw
            // NotSupportedException in this stub; Boo's runtime instead looks for a user-defined
            // operator method, such as Vector3's op_Addition, on the operand types.
            if (a == null || b == null || !IsNumeric(a.GetType()) || !IsNumeric(b.GetType()))
                throw new NotSupportedException(op + " on " + (a?.GetType().Name ?? "null") + " and " + (b?.GetType().Name ?? "null"));
            // Numeric promotion: the wider of the two kinds, at least int.
            TypeCode c = (TypeCode)Math.Max((int)Type.GetTypeCode(a.GetType()), (int)Type.GetTypeCode(b.GetType()));
            if (c == TypeCode.Single) return Arith(op, Convert.ToSingle(a, Inv), Convert.ToSingle(b, Inv));
            if (c > TypeCode.Single) return Arith(op, Convert.ToDouble(a, Inv), Convert.ToDouble(b, Inv));
            if (c >= TypeCode.Int64) return Arith(op, Convert.ToInt64(a, Inv), Convert.ToInt64(b, Inv));
            return Arith(op, Convert.ToInt32(a, Inv), Convert.ToInt32(b, Inv));
        }

        /// <summary>
        /// Only these seven operator names are evaluated, and any other, such as op_LessThanOrEqual
        /// or op_GreaterThanOrEqual, throws here, while Boo's runtime also handles those on
        /// numbers.
        /// </summary>
        static object Arith<T>(string op, T x, T y) where T : INumber<T> => op switch
        {
            "op_Addition" => x + y,
            "op_Subtraction" => x - y,
            "op_Multiply" => x * y,
            "op_Division" => x / y,
            "op_Modulus" => x % y,
            "op_LessThan" => x < y,
            "op_GreaterThan" => x > y,
            _ => throw new NotSupportedException(op),
        };

        // --- conversions, truth, equality ---

        public static object Coerce(object value, Type type)
        {
            if (value == null || type.IsInstanceOfType(value)) return value;
            if (IsNumeric(value.GetType()) && IsNumeric(type))
            {
                // Floating values go to integers by truncation, as a cast does.
                bool toInteger = Type.GetTypeCode(type) < TypeCode.Single;
                return Convert.ChangeType(toInteger && value is float or double or decimal ? Math.Truncate(Convert.ToDouble(value, Inv)) : value, type, Inv);
            }
            MethodInfo op = new[] { value.GetType(), type }.SelectMany(t => t.GetMethods(BindingFlags.Public | BindingFlags.Static))
                .FirstOrDefault(m => (m.Name == "op_Implicit" || m.Name == "op_Explicit") && type.IsAssignableFrom(m.ReturnType)
                    && m.GetParameters()[0].ParameterType.IsInstanceOfType(value));
            if (op != null) return Call(op, null, new[] { value });
            throw new InvalidCastException("cannot cast " + value.GetType().FullName + " to " + type.FullName);
        }

        public static bool ToBool(object value) => value switch
        {
            null => false,
            bool b => b,
            string s => s.Length > 0,
            UnityEngine.Object o => o != null,
            _ => !IsNumeric(value.GetType()) || Convert.ToDouble(value, Inv) != 0,
        };

        public static bool EqualityOperator(object a, object b)
        {
            if (a is UnityEngine.Object || b is UnityEngine.Object)
                return (a == null || a is UnityEngine.Object) && (b == null || b is UnityEngine.Object)
                    && (UnityEngine.Object)a == (UnityEngine.Object)b;
            if (a == null || b == null) return a == b;
            if (IsNumeric(a.GetType()) && IsNumeric(b.GetType()))
                return Convert.ToDouble(a, Inv) == Convert.ToDouble(b, Inv);
            return a.Equals(b);
        }

        public static float UnboxSingle(object value) => (float)Coerce(value, typeof(float));
        public static int UnboxInt32(object value) => (int)Coerce(value, typeof(int));
        public static bool UnboxBoolean(object value) => (bool)Coerce(value, typeof(bool));

        // --- helpers ---

        internal static string Str(object value) => Convert.ToString(value, Inv);

        static bool IsNumeric(Type t) => !t.IsEnum && Type.GetTypeCode(t) is >= TypeCode.SByte and <= TypeCode.Decimal;

        static Type TypeOf(object target, out object instance)
        {
            if (target == null) throw new NullReferenceException("late-bound access on null");
            instance = target is Type ? null : target;
            return target as Type ?? target.GetType();
        }

        static IEnumerable<Type> Hierarchy(Type type)
        {
            for (Type t = type; t != null; t = t.BaseType) yield return t;
        }

        static MemberInfo FindMember(Type type, string name)
        {
            foreach (Type t in Hierarchy(type))
            {
                MemberInfo m = (MemberInfo)t.GetField(name, All)
                    ?? t.GetProperties(All).FirstOrDefault(p => p.Name == name && p.GetIndexParameters().Length == 0);
                if (m != null) return m;
            }
            throw new MissingMemberException(type.FullName, name);
        }

        static MethodInfo Accessor(PropertyInfo p, bool set) => (set ? p.GetSetMethod(true) : p.GetGetMethod(true))
            ?? throw new MissingMemberException(p.DeclaringType.FullName, p.Name + (set ? " (no setter)" : " (no getter)"));

        static object Call(MethodBase m, object target, object[] args)
        {
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); throw; }
        }

        // The overload that fits the runtime arguments best (exact type, then subtype, then
        // numeric conversion); a params array is packed, missing optional parameters defaulted.
        static MethodBase Pick(IEnumerable<MethodBase> methods, object[] args, out object[] converted)
        {
            MethodBase best = null;
            int bestScore = -1;
            bool bestExpanded = false;
            foreach (MethodBase m in methods)
            {
                ParameterInfo[] ps = m.GetParameters();
                int normal = Score(ps, args, false);
                int packed = ps.Length > 0 && ps[^1].IsDefined(typeof(ParamArrayAttribute)) ? Score(ps, args, true) : -1;
                if (Math.Max(normal, packed) > bestScore) (best, bestScore, bestExpanded) = (m, Math.Max(normal, packed), packed > normal);
            }
            converted = best == null ? null : Arguments(best.GetParameters(), args, bestExpanded);
            return best;
        }

        static int Score(ParameterInfo[] ps, object[] args, bool expanded)
        {
            int fixedCount = expanded ? ps.Length - 1 : ps.Length;
            if (args.Length > fixedCount && !expanded) return -1;
            int total = expanded ? 0 : 1;
            for (int i = 0; i < Math.Max(args.Length, fixedCount); i++)
            {
                if (i >= args.Length)
                {
                    if (!ps[i].HasDefaultValue) return -1;
                    continue;
                }
                Type pt = i < fixedCount ? ps[i].ParameterType : ps[^1].ParameterType.GetElementType();
                int s = Fit(args[i], pt);
                if (s < 0) return -1;
                total += s;
            }
            return total;
        }

        static int Fit(object arg, Type pt)
        {
            if (pt.IsByRef) pt = pt.GetElementType();
            if (arg == null) return pt.IsValueType && Nullable.GetUnderlyingType(pt) == null ? -1 : 1;
            Type at = arg.GetType();
            if (at == pt) return 4;
            if (pt.IsAssignableFrom(at)) return pt == typeof(object) ? 2 : 3;
            return IsNumeric(at) && IsNumeric(pt) ? 1 : -1;
        }

        static object[] Arguments(ParameterInfo[] ps, object[] args, bool expanded)
        {
            int fixedCount = expanded ? ps.Length - 1 : ps.Length;
            var result = new object[ps.Length];
            for (int i = 0; i < fixedCount; i++)
                result[i] = i < args.Length ? Coerce(args[i], ps[i].ParameterType) : ps[i].DefaultValue;
            if (expanded)
            {
                Type element = ps[^1].ParameterType.GetElementType();
                var rest = System.Array.CreateInstance(element, Math.Max(0, args.Length - fixedCount));
                for (int i = 0; i < rest.Length; i++) rest.SetValue(Coerce(args[fixedCount + i], element), i);
                result[^1] = rest;
            }
            return result;
        }
    }
}
