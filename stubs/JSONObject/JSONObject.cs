// Stand-in for the JSONObject library for Unity: the members the scripts call, over System.Text.Json.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

public class JSONObject
{
    public enum Type { NULL, STRING, NUMBER, OBJECT, ARRAY, BOOL }

    public Type type = Type.NULL;
    public List<string> keys = new List<string>();
    public List<JSONObject> list = new List<JSONObject>();
    public string str;
    public float n;
    public bool b;
    string number;

    /// <summary>Empty or malformed text gives a NULL object.</summary>
    public JSONObject(string text)
    {
        try
        {
            using (JsonDocument doc = JsonDocument.Parse(text ?? string.Empty)) Read(doc.RootElement);
        }
        catch (JsonException) { }
    }

    JSONObject(JsonElement e) => Read(e);

    JSONObject(string value, bool isString)
    {
        type = Type.STRING;
        str = value;
    }

    void Read(JsonElement e)
    {
        switch (e.ValueKind)
        {
            case JsonValueKind.Object:
                type = Type.OBJECT;
                foreach (JsonProperty p in e.EnumerateObject()) { keys.Add(p.Name); list.Add(new JSONObject(p.Value)); }
                break;
            case JsonValueKind.Array:
                type = Type.ARRAY;
                foreach (JsonElement item in e.EnumerateArray()) list.Add(new JSONObject(item));
                break;
            case JsonValueKind.String: type = Type.STRING; str = e.GetString(); break;
            case JsonValueKind.Number: type = Type.NUMBER; number = e.GetRawText(); n = float.Parse(number, CultureInfo.InvariantCulture); break;
            case JsonValueKind.True:
            case JsonValueKind.False: type = Type.BOOL; b = e.GetBoolean(); break;
        }
    }

    /// <summary>The field's value, or null when the key is absent.</summary>
    public JSONObject this[string key]
    {
        get
        {
            int i = keys.IndexOf(key);
            return i < 0 ? null : list[i];
        }
    }

    /// <summary>
    /// This stub takes only strings; the library also has SetField overloads for numbers, bools and
    /// objects.
    /// </summary>
    public void SetField(string name, string value)
    {
        int i = keys.IndexOf(name);
        if (i < 0) { keys.Add(name); list.Add(new JSONObject(value, true)); }
        else list[i] = new JSONObject(value, true);
    }

    public string Print(bool pretty = false)
    {
        var stream = new MemoryStream();
        using (var w = new Utf8JsonWriter(stream, new JsonWriterOptions { Indented = pretty, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
            Write(w);
        return Encoding.UTF8.GetString(stream.ToArray());
    }

    void Write(Utf8JsonWriter w)
    {
        switch (type)
        {
            case Type.OBJECT:
                w.WriteStartObject();
                for (int i = 0; i < keys.Count; i++) { w.WritePropertyName(keys[i]); list[i].Write(w); }
                w.WriteEndObject();
                break;
            case Type.ARRAY:
                w.WriteStartArray();
                foreach (JSONObject item in list) item.Write(w);
                w.WriteEndArray();
                break;
            case Type.STRING: w.WriteStringValue(str); break;
            case Type.NUMBER: w.WriteRawValue(number); break;
            case Type.BOOL: w.WriteBooleanValue(b); break;
            default: w.WriteNullValue(); break;
        }
    }

    /// <summary>The JSON text; a string keeps its quotes.</summary>
    public override string ToString() => Print();
}
