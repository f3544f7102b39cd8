// Stand-in for MiniJSON: JSON to and from Hashtable, ArrayList, string, double and bool, the work handed on to System.Text.Json.
using System;
using System.Collections;
using System.IO;
using System.Text;
using System.Text.Json;

public class MiniJSON
{
    // Objects give Hashtable, arrays ArrayList, numbers double; text that is not JSON gives null.
    public static object jsonDecode(string json)
    {
        if (json == null)
            return null;
        try
        {
            // Nesting deeper than System.Text.Json's default limit of 64 levels fails to parse and
            // gives null here, while MiniJSON's own parser has no such limit.
            using (JsonDocument doc = JsonDocument.Parse(json))
                return FromElement(doc.RootElement);
        }
        catch (JsonException)
        {
            return null;
        }
    }

    public static string jsonEncode(object json)
    {
        using (MemoryStream stream = new MemoryStream())
        {
            using (Utf8JsonWriter writer = new Utf8JsonWriter(stream))
                Write(writer, json);
            return Encoding.UTF8.GetString(stream.ToArray());
        }
    }

    static object FromElement(JsonElement e)
    {
        switch (e.ValueKind)
        {
            case JsonValueKind.Object:
                Hashtable table = new Hashtable();
                foreach (JsonProperty p in e.EnumerateObject())
                    table[p.Name] = FromElement(p.Value);
                return table;
            case JsonValueKind.Array:
                ArrayList list = new ArrayList();
                foreach (JsonElement item in e.EnumerateArray())
                    list.Add(FromElement(item));
                return list;
            case JsonValueKind.String:
                return e.GetString();
            case JsonValueKind.Number:
                return e.GetDouble();
            case JsonValueKind.True:
                return true;
            case JsonValueKind.False:
                return false;
            default:
                return null;
        }
    }

    static void Write(Utf8JsonWriter writer, object value)
    {
        if (value == null)
        {
            writer.WriteNullValue();
        }
        else if (value is string || value is char || value is Enum)
        {
            writer.WriteStringValue(value.ToString());
        }
        else if (value is bool)
        {
            writer.WriteBooleanValue((bool)value);
        }
        else if (value is IDictionary)
        {
            writer.WriteStartObject();
            foreach (DictionaryEntry entry in (IDictionary)value)
            {
                writer.WritePropertyName(entry.Key.ToString());
                Write(writer, entry.Value);
            }
            writer.WriteEndObject();
        }
        else if (value is IEnumerable)
        {
            writer.WriteStartArray();
            foreach (object item in (IEnumerable)value)
                Write(writer, item);
            writer.WriteEndArray();
        }
        else if (value is IConvertible && ((IConvertible)value).GetTypeCode() >= TypeCode.SByte && ((IConvertible)value).GetTypeCode() <= TypeCode.Decimal)
        {
            writer.WriteNumberValue(Convert.ToDouble(value));
        }
        else
        {
            // Any other type is written as its text here, while MiniJSON's own encoder fails on
            // such a value and returns null for the whole call.
            writer.WriteStringValue(value.ToString());
        }
    }
}
