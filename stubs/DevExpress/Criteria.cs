// Stand-in for the DevExpress WinForms suite (filter criteria strings such as "([Field] = 'x') And [N] > 2"), written from this project's callers.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;

namespace DevExpress.Data
{
    /// <summary>Parses a criteria string into a row predicate; the predicate reads field values through the given function.
    /// Supports [Field], 'text', numbers, #date#, True/False/Null, = == &lt;&gt; != &lt; &gt; &lt;= &gt;=, And/Or/Not (&amp;&amp; || !),
    /// brackets, Like, In (...), Is [Not] Null, Contains/StartsWith/EndsWith/IsNullOrEmpty(...).</summary>
    internal sealed class CriteriaParser
    {
        delegate object Expr(Func<string, object> row);
        readonly List<string> tokens = new List<string>();
        int pos;

        public static Predicate<Func<string, object>> Parse(string text)
        {
            var p = new CriteriaParser(text);
            var e = p.ParseOr();
            if (p.pos < p.tokens.Count) throw new FormatException("Unexpected '" + p.tokens[p.pos] + "' in filter: " + text);
            return row => IsTrue(e(row));
        }

        CriteriaParser(string text)
        {
            int i = 0;
            while (i < text.Length)
            {
                char c = text[i];
                if (char.IsWhiteSpace(c)) { i++; continue; }
                if (c == '[') { int j = text.IndexOf(']', i); if (j < 0) j = text.Length - 1; tokens.Add(text.Substring(i, j - i + 1)); i = j + 1; continue; }
                if (c == '\'')
                {
                    var sb = new StringBuilder("'");
                    i++;
                    while (i < text.Length) { if (text[i] == '\'') { if (i + 1 < text.Length && text[i + 1] == '\'') { sb.Append('\''); i += 2; continue; } break; } sb.Append(text[i++]); }
                    i++;
                    tokens.Add(sb.ToString());
                    continue;
                }
                if (c == '#') { int j = text.IndexOf('#', i + 1); if (j < 0) j = text.Length - 1; tokens.Add(text.Substring(i, j - i + 1)); i = j + 1; continue; }
                if (i + 1 < text.Length)
                {
                    var two = text.Substring(i, 2);
                    if (two == "<>" || two == "!=" || two == "<=" || two == ">=" || two == "==" || two == "&&" || two == "||") { tokens.Add(two); i += 2; continue; }
                }
                if ("()=<>,!".IndexOf(c) >= 0) { tokens.Add(c.ToString()); i++; continue; }
                int k = i;
                while (k < text.Length && (char.IsLetterOrDigit(text[k]) || text[k] == '.' || text[k] == '_' || text[k] == '-' && k == i)) k++;
                if (k == i) k++;
                tokens.Add(text.Substring(i, k - i));
                i = k;
            }
        }

        string Peek { get { return pos < tokens.Count ? tokens[pos] : null; } }
        bool Accept(string t) { if (Peek != null && string.Equals(Peek, t, StringComparison.OrdinalIgnoreCase)) { pos++; return true; } return false; }
        void Expect(string t) { if (!Accept(t)) throw new FormatException("Expected '" + t + "' in filter"); }

        Expr ParseOr()
        {
            var l = ParseAnd();
            while (Accept("Or") || Accept("||")) { var a = l; var b = ParseAnd(); l = r => IsTrue(a(r)) || IsTrue(b(r)); }
            return l;
        }
        Expr ParseAnd()
        {
            var l = ParseNot();
            while (Accept("And") || Accept("&&")) { var a = l; var b = ParseNot(); l = r => IsTrue(a(r)) && IsTrue(b(r)); }
            return l;
        }
        Expr ParseNot()
        {
            if (Accept("Not") || Accept("!")) { var e = ParseNot(); return r => !IsTrue(e(r)); }
            return ParseComparison();
        }
        Expr ParseComparison()
        {
            var l = ParsePrimary();
            if (Accept("Is"))
            {
                bool not = Accept("Not");
                Expect("Null");
                return r => { var v = l(r); bool isNull = v == null || v is DBNull; return not ? !isNull : isNull; };
            }
            bool negate = false;
            if (Peek != null && string.Equals(Peek, "Not", StringComparison.OrdinalIgnoreCase) && pos + 1 < tokens.Count && (string.Equals(tokens[pos + 1], "Like", StringComparison.OrdinalIgnoreCase) || string.Equals(tokens[pos + 1], "In", StringComparison.OrdinalIgnoreCase))) { pos++; negate = true; }
            if (Accept("Like"))
            {
                var pe = ParsePrimary();
                return r =>
                {
                    var pattern = "^" + Regex.Escape(Convert.ToString(pe(r))).Replace("%", ".*").Replace("_", ".") + "$";
                    bool m = Regex.IsMatch(Convert.ToString(l(r)), pattern, RegexOptions.IgnoreCase | RegexOptions.Singleline);
                    return negate ? !m : m;
                };
            }
            if (Accept("In"))
            {
                Expect("(");
                var items = new List<Expr>();
                if (!Accept(")")) { do items.Add(ParsePrimary()); while (Accept(",")); Expect(")"); }
                return r => { var v = l(r); bool m = items.Exists(x => ListAccessor.ValuesEqual(v, x(r))); return negate ? !m : m; };
            }
            string op = Peek;
            if (op == "=" || op == "==" || op == "<>" || op == "!=" || op == "<" || op == ">" || op == "<=" || op == ">=")
            {
                pos++;
                var rgt = ParsePrimary();
                switch (op)
                {
                    case "=": case "==": return r => ListAccessor.ValuesEqual(l(r), rgt(r));
                    case "<>": case "!=": return r => !ListAccessor.ValuesEqual(l(r), rgt(r));
                    case "<": return r => ListAccessor.Compare(l(r), rgt(r)) < 0;
                    case ">": return r => ListAccessor.Compare(l(r), rgt(r)) > 0;
                    case "<=": return r => ListAccessor.Compare(l(r), rgt(r)) <= 0;
                    default: return r => ListAccessor.Compare(l(r), rgt(r)) >= 0;
                }
            }
            return l;
        }
        Expr ParsePrimary()
        {
            var t = Peek;
            if (t == null) throw new FormatException("Unexpected end of filter");
            pos++;
            if (t == "(") { var e = ParseOr(); Expect(")"); return e; }
            if (t.StartsWith("[")) { var f = t.Substring(1, t.Length - 2); return r => r(f); }
            if (t.StartsWith("'")) { var s = t.Substring(1); return r => s; }
            if (t.StartsWith("#")) { var d = DateTime.Parse(t.Trim('#'), CultureInfo.InvariantCulture); return r => d; }
            if (string.Equals(t, "True", StringComparison.OrdinalIgnoreCase)) return r => true;
            if (string.Equals(t, "False", StringComparison.OrdinalIgnoreCase)) return r => false;
            if (string.Equals(t, "Null", StringComparison.OrdinalIgnoreCase)) return r => null;
            decimal num;
            if (decimal.TryParse(t.TrimEnd('m', 'M', 'd', 'D', 'f', 'F', 'L', 'l'), NumberStyles.Float, CultureInfo.InvariantCulture, out num)) return r => num;
            if (Accept("("))
            {
                var args = new List<Expr>();
                if (!Accept(")")) { do args.Add(ParseOr()); while (Accept(",")); Expect(")"); }
                Func<Func<string, object>, string> a0 = r => Convert.ToString(args[0](r)) ?? "";
                Func<Func<string, object>, string> a1 = r => args.Count > 1 ? Convert.ToString(args[1](r)) ?? "" : "";
                switch (t.ToLowerInvariant())
                {
                    case "contains": return r => a0(r).IndexOf(a1(r), StringComparison.CurrentCultureIgnoreCase) >= 0;
                    case "startswith": return r => a0(r).StartsWith(a1(r), StringComparison.CurrentCultureIgnoreCase);
                    case "endswith": return r => a0(r).EndsWith(a1(r), StringComparison.CurrentCultureIgnoreCase);
                    case "isnullorempty": return r => { var v = args[0](r); return v == null || v is DBNull || Convert.ToString(v).Length == 0; };
                    case "isnull": return r => { var v = args[0](r); return args.Count > 1 ? (v == null || v is DBNull ? args[1](r) : v) : (object)(v == null || v is DBNull); };
                    case "upper": return r => a0(r).ToUpperInvariant();
                    case "lower": return r => a0(r).ToLowerInvariant();
                    case "len": return r => (decimal)a0(r).Length;
                    default: throw new FormatException("Unknown function '" + t + "' in filter");
                }
            }
            return r => t;
        }

        static bool IsTrue(object v) { return v is bool && (bool)v; }
    }
}
