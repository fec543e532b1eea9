// Replacement for the MyJson library: a JSON parser and writer written from this project's calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace MyJson
{
    public interface IJsonNode
    {
        bool IsNull();
    }

    public class JsonNode_Object : IJsonNode
    {
        private readonly List<string> keys = new List<string>();
        private readonly Dictionary<string, IJsonNode> values = new Dictionary<string, IJsonNode>();

        public bool IsNull()
        {
            return false;
        }

        public bool ContainsKey(string key)
        {
            return values.ContainsKey(key);
        }

        // A missing key throws KeyNotFoundException; setting an existing key keeps its position.
        public IJsonNode this[string key]
        {
            get { return values[key]; }
            set
            {
                if (!values.ContainsKey(key)) keys.Add(key);
                values[key] = value;
            }
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder("{");
            for (int i = 0; i < keys.Count; i++)
            {
                if (i > 0) sb.Append(',');
                MyJson.WriteString(sb, keys[i]);
                sb.Append(':');
                MyJson.WriteNode(sb, values[keys[i]]);
            }
            return sb.Append('}').ToString();
        }
    }

    public class JsonNode_Array : IJsonNode, IEnumerable<IJsonNode>
    {
        private readonly List<IJsonNode> items = new List<IJsonNode>();

        public bool IsNull()
        {
            return false;
        }

        public void Add(IJsonNode node)
        {
            items.Add(node);
        }

        public int Count
        {
            get { return items.Count; }
        }

        public IJsonNode this[int index]
        {
            get { return items[index]; }
        }

        public IEnumerator<IJsonNode> GetEnumerator()
        {
            return items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return items.GetEnumerator();
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder("[");
            for (int i = 0; i < items.Count; i++)
            {
                if (i > 0) sb.Append(',');
                MyJson.WriteNode(sb, items[i]);
            }
            return sb.Append(']').ToString();
        }
    }

    public class JsonNode_ValueNumber : IJsonNode
    {
        private double value;
        private bool isNull;

        public JsonNode_ValueNumber()
        {
        }

        public JsonNode_ValueNumber(int v)
        {
            value = v;
        }

        // Goes through the float's shortest text so 1.4f is held (and written) as 1.4.
        public JsonNode_ValueNumber(float v)
        {
            value = double.Parse(v.ToString("R", CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
        }

        public JsonNode_ValueNumber(double v)
        {
            value = v;
        }

        public void SetNull()
        {
            isNull = true;
        }

        public bool IsNull()
        {
            return isNull;
        }

        public static implicit operator int(JsonNode_ValueNumber n)
        {
            return (int)n.value;
        }

        public static implicit operator float(JsonNode_ValueNumber n)
        {
            return (float)n.value;
        }

        public override string ToString()
        {
            return isNull ? "null" : value.ToString("R", CultureInfo.InvariantCulture);
        }
    }

    public class JsonNode_ValueString : IJsonNode
    {
        private readonly string value;

        public JsonNode_ValueString(string v)
        {
            value = v;
        }

        public bool IsNull()
        {
            return value == null;
        }

        public static implicit operator string(JsonNode_ValueString n)
        {
            return n == null ? null : n.value;
        }

        public override string ToString()
        {
            if (value == null) return "null";
            StringBuilder sb = new StringBuilder();
            MyJson.WriteString(sb, value);
            return sb.ToString();
        }
    }

    public static class MyJson
    {
        // Throws ArgumentNullException for null and FormatException for malformed text.
        public static IJsonNode Parse(string json)
        {
            if (json == null) throw new ArgumentNullException("json");
            int pos = 0;
            if (json.Length > 0 && json[0] == '\uFEFF') pos = 1;
            IJsonNode node = ParseValue(json, ref pos);
            SkipSpace(json, ref pos);
            if (pos < json.Length) throw Error(pos, "unexpected text after value");
            return node;
        }

        internal static void WriteNode(StringBuilder sb, IJsonNode node)
        {
            sb.Append(node == null ? "null" : node.ToString());
        }

        internal static void WriteString(StringBuilder sb, string s)
        {
            sb.Append('"');
            foreach (char c in s)
            {
                switch (c)
                {
                    case '"': sb.Append("\\\""); break;
                    case '\\': sb.Append("\\\\"); break;
                    case '\n': sb.Append("\\n"); break;
                    case '\r': sb.Append("\\r"); break;
                    case '\t': sb.Append("\\t"); break;
                    case '\b': sb.Append("\\b"); break;
                    case '\f': sb.Append("\\f"); break;
                    default:
                        if (c < ' ') sb.Append("\\u").Append(((int)c).ToString("x4"));
                        else sb.Append(c);
                        break;
                }
            }
            sb.Append('"');
        }

        private static FormatException Error(int pos, string what)
        {
            return new FormatException("MyJson: " + what + " at " + pos);
        }

        private static void SkipSpace(string s, ref int pos)
        {
            while (pos < s.Length && (s[pos] == ' ' || s[pos] == '\t' || s[pos] == '\n' || s[pos] == '\r')) pos++;
        }

        private static IJsonNode ParseValue(string s, ref int pos)
        {
            SkipSpace(s, ref pos);
            if (pos >= s.Length) throw Error(pos, "unexpected end");
            char c = s[pos];
            if (c == '{') return ParseObject(s, ref pos);
            if (c == '[') return ParseArray(s, ref pos);
            if (c == '"') return new JsonNode_ValueString(ParseString(s, ref pos));
            if (c == '-' || (c >= '0' && c <= '9')) return ParseNumber(s, ref pos);
            // Booleans have no node of their own here: they become the numbers 1 and 0.
            if (Word(s, ref pos, "true")) return new JsonNode_ValueNumber(1);
            if (Word(s, ref pos, "false")) return new JsonNode_ValueNumber(0);
            if (Word(s, ref pos, "null"))
            {
                JsonNode_ValueNumber n = new JsonNode_ValueNumber();
                n.SetNull();
                return n;
            }
            throw Error(pos, "unexpected character '" + c + "'");
        }

        private static bool Word(string s, ref int pos, string word)
        {
            if (string.CompareOrdinal(s, pos, word, 0, word.Length) != 0) return false;
            pos += word.Length;
            return true;
        }

        private static void Expect(string s, ref int pos, char c)
        {
            SkipSpace(s, ref pos);
            if (pos >= s.Length || s[pos] != c) throw Error(pos, "expected '" + c + "'");
            pos++;
        }

        // Consumes the closing char if it comes next.
        private static bool Close(string s, ref int pos, char close)
        {
            SkipSpace(s, ref pos);
            if (pos >= s.Length || s[pos] != close) return false;
            pos++;
            return true;
        }

        private static JsonNode_Object ParseObject(string s, ref int pos)
        {
            JsonNode_Object o = new JsonNode_Object();
            pos++;
            for (bool first = true; !Close(s, ref pos, '}'); first = false)
            {
                if (!first) Expect(s, ref pos, ',');
                string key = ParseString(s, ref pos);
                Expect(s, ref pos, ':');
                o[key] = ParseValue(s, ref pos);
            }
            return o;
        }

        private static JsonNode_Array ParseArray(string s, ref int pos)
        {
            JsonNode_Array a = new JsonNode_Array();
            pos++;
            for (bool first = true; !Close(s, ref pos, ']'); first = false)
            {
                if (!first) Expect(s, ref pos, ',');
                a.Add(ParseValue(s, ref pos));
            }
            return a;
        }

        private static string ParseString(string s, ref int pos)
        {
            Expect(s, ref pos, '"');
            StringBuilder sb = new StringBuilder();
            while (true)
            {
                if (pos >= s.Length) throw Error(pos, "unterminated string");
                char c = s[pos++];
                if (c == '"') return sb.ToString();
                if (c != '\\')
                {
                    sb.Append(c);
                    continue;
                }
                switch (pos < s.Length ? s[pos++] : '\0')
                {
                    case '"': sb.Append('"'); break;
                    case '\\': sb.Append('\\'); break;
                    case '/': sb.Append('/'); break;
                    case 'b': sb.Append('\b'); break;
                    case 'f': sb.Append('\f'); break;
                    case 'n': sb.Append('\n'); break;
                    case 'r': sb.Append('\r'); break;
                    case 't': sb.Append('\t'); break;
                    case 'u':
                        int code;
                        string hex = pos + 4 <= s.Length ? s.Substring(pos, 4) : "";
                        if (!int.TryParse(hex, NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out code))
                            throw Error(pos, "bad \\u escape");
                        sb.Append((char)code);
                        pos += 4;
                        break;
                    default:
                        throw Error(pos - 1, "bad escape");
                }
            }
        }

        private static JsonNode_ValueNumber ParseNumber(string s, ref int pos)
        {
            int start = pos;
            if (s[pos] == '-') pos++;
            Digits(s, ref pos);
            if (pos < s.Length && s[pos] == '.')
            {
                pos++;
                Digits(s, ref pos);
            }
            if (pos < s.Length && (s[pos] == 'e' || s[pos] == 'E'))
            {
                pos++;
                if (pos < s.Length && (s[pos] == '+' || s[pos] == '-')) pos++;
                Digits(s, ref pos);
            }
            string text = s.Substring(start, pos - start);
            return new JsonNode_ValueNumber(double.Parse(text, NumberStyles.Float, CultureInfo.InvariantCulture));
        }

        private static void Digits(string s, ref int pos)
        {
            int start = pos;
            while (pos < s.Length && s[pos] >= '0' && s[pos] <= '9') pos++;
            if (pos == start) throw Error(pos, "expected digit");
        }
    }
}
