// Small working replacement of the JSONObject library: a JSON tree that really parses (through System.Text.Json) and writes JSON.
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.Json;

public class JSONObject
{
    public enum Type { NULL, STRING, NUMBER, OBJECT, ARRAY, BOOL, BAKED }

    public Type type = Type.NULL;
    public List<JSONObject> list;
    public List<string> keys;
    public string str;
    public double n;
    public bool b;

    public float f { get { return (float)n; } }
    public int Count { get { return list == null ? 0 : list.Count; } }
    public bool IsNull { get { return type == Type.NULL; } }
    public bool IsNumber { get { return type == Type.NUMBER; } }
    public bool IsBool { get { return type == Type.BOOL; } }
    public bool IsArray { get { return type == Type.ARRAY; } }

    public JSONObject() { }

    public JSONObject(string text, bool strict = false)
    {
        if (string.IsNullOrWhiteSpace(text)) return;
        try
        {
            using (JsonDocument doc = JsonDocument.Parse(text, new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip }))
            {
                JsonValueKind kind = doc.RootElement.ValueKind;
                if (strict && kind != JsonValueKind.Object && kind != JsonValueKind.Array) return;
                Read(this, doc.RootElement);
            }
        }
        catch (JsonException)
        {
            UnityEngine.Debug.LogWarning("JSONObject: could not parse: " + text);
            type = Type.NULL;
            list = null;
            keys = null;
        }
    }

    static void Read(JSONObject o, JsonElement e)
    {
        switch (e.ValueKind)
        {
            case JsonValueKind.String: o.type = Type.STRING; o.str = e.GetString(); break;
            case JsonValueKind.Number: o.type = Type.NUMBER; o.n = e.GetDouble(); break;
            case JsonValueKind.True:
            case JsonValueKind.False: o.type = Type.BOOL; o.b = e.GetBoolean(); break;
            case JsonValueKind.Array:
                o.type = Type.ARRAY;
                o.list = new List<JSONObject>();
                foreach (JsonElement item in e.EnumerateArray())
                {
                    JSONObject child = new JSONObject();
                    Read(child, item);
                    o.list.Add(child);
                }
                break;
            case JsonValueKind.Object:
                o.type = Type.OBJECT;
                o.list = new List<JSONObject>();
                o.keys = new List<string>();
                foreach (JsonProperty p in e.EnumerateObject())
                {
                    JSONObject child = new JSONObject();
                    Read(child, p.Value);
                    o.keys.Add(p.Name);
                    o.list.Add(child);
                }
                break;
            default: o.type = Type.NULL; break;
        }
    }

    // ---- building ----

    static JSONObject Of(string value) { return value == null ? new JSONObject() : new JSONObject { type = Type.STRING, str = value }; }
    static JSONObject Of(double value) { return new JSONObject { type = Type.NUMBER, n = value }; }
    static JSONObject Of(bool value) { return new JSONObject { type = Type.BOOL, b = value }; }

    public void Add(JSONObject value)
    {
        if (type != Type.ARRAY)
        {
            type = Type.ARRAY;
            list = new List<JSONObject>();
            keys = null;
        }
        list.Add(value ?? new JSONObject());
    }

    public void Add(string value) { Add(Of(value)); }

    public void AddField(string name, JSONObject value)
    {
        if (type != Type.OBJECT)
        {
            // A null or empty object becomes an object; an array turns into an object keyed by index.
            keys = new List<string>();
            if (type == Type.ARRAY)
            {
                for (int i = 0; i < list.Count; i++) keys.Add(i.ToString(CultureInfo.InvariantCulture));
            }
            else
            {
                list = new List<JSONObject>();
            }
            type = Type.OBJECT;
        }
        keys.Add(name);
        list.Add(value ?? new JSONObject());
    }

    public void AddField(string name, string value) { AddField(name, Of(value)); }
    public void AddField(string name, int value) { AddField(name, Of(value)); }

    // ---- reading ----

    public JSONObject GetField(string name)
    {
        if (type != Type.OBJECT || keys == null) return null;
        int index = keys.IndexOf(name);
        return index < 0 ? null : list[index];
    }

    public bool HasField(string name) { return GetField(name) != null; }

    public bool HasFields(string[] names)
    {
        foreach (string name in names)
        {
            if (!HasField(name)) return false;
        }
        return true;
    }

    public JSONObject this[int index] { get { return list != null && index >= 0 && index < list.Count ? list[index] : null; } }
    public JSONObject this[string name] { get { return GetField(name); } }

    JSONObject Walk(string[] path)
    {
        JSONObject current = this;
        foreach (string name in path)
        {
            if (current == null) return null;
            current = current.GetField(name);
        }
        return current;
    }

    // The *Safe getters follow a path of field names; on a missing field or a wrong type they give the default value and false.
    public bool GetStringSafe(out string value, params string[] path)
    {
        JSONObject o = Walk(path);
        bool ok = o != null && o.type == Type.STRING;
        value = ok ? o.str : null;
        return ok;
    }

    public bool GetFloatSafe(out float value, params string[] path)
    {
        JSONObject o = Walk(path);
        bool ok = o != null && o.type == Type.NUMBER;
        value = ok ? (float)o.n : 0f;
        return ok;
    }

    public bool GetDoubleSafe(out double value, params string[] path)
    {
        JSONObject o = Walk(path);
        bool ok = o != null && o.type == Type.NUMBER;
        value = ok ? o.n : 0d;
        return ok;
    }

    public bool GetBoolSafe(out bool value, params string[] path)
    {
        JSONObject o = Walk(path);
        bool ok = o != null && o.type == Type.BOOL;
        value = ok && o.b;
        return ok;
    }

    public bool GetStringArraySafe(out string[] value, params string[] path)
    {
        value = null;
        JSONObject o = Walk(path);
        if (o == null || o.type != Type.ARRAY) return false;
        string[] result = new string[o.list.Count];
        for (int i = 0; i < result.Length; i++)
        {
            if (o.list[i].type != Type.STRING) return false;
            result[i] = o.list[i].str;
        }
        value = result;
        return true;
    }

    public static implicit operator bool(JSONObject o) { return o != null; }

    // ---- writing ----

    public override string ToString()
    {
        StringBuilder sb = new StringBuilder();
        Write(sb);
        return sb.ToString();
    }

    void Write(StringBuilder sb)
    {
        switch (type)
        {
            case Type.STRING: WriteString(sb, str); break;
            case Type.NUMBER:
                // This stub writes NaN and infinite numbers as 0, unlike JSONObject, which writes
                // them as quoted NaN and infinity markers.
                if (double.IsNaN(n) || double.IsInfinity(n)) sb.Append('0');
                else sb.Append(n.ToString("R", CultureInfo.InvariantCulture));
                break;
            case Type.BOOL: sb.Append(b ? "true" : "false"); break;
            case Type.BAKED: sb.Append(str); break;
            case Type.ARRAY:
                sb.Append('[');
                for (int i = 0; i < list.Count; i++)
                {
                    if (i > 0) sb.Append(',');
                    list[i].Write(sb);
                }
                sb.Append(']');
                break;
            case Type.OBJECT:
                sb.Append('{');
                for (int i = 0; i < list.Count; i++)
                {
                    if (i > 0) sb.Append(',');
                    WriteString(sb, keys[i]);
                    sb.Append(':');
                    list[i].Write(sb);
                }
                sb.Append('}');
                break;
            default: sb.Append("null"); break;
        }
    }

    static void WriteString(StringBuilder sb, string s)
    {
        sb.Append('"');
        foreach (char c in s ?? string.Empty)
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
                    if (c < 0x20) sb.Append("\\u").Append(((int)c).ToString("x4"));
                    else sb.Append(c);
                    break;
            }
        }
        sb.Append('"');
    }
}
