// Stand-in for the toJson() extension of an outside JSON helper script (not available here): a
// string dictionary as a JSON object, written by System.Text.Json.
using System.Collections.Generic;

public static class JsonExtensions
{
    public static string toJson(this Dictionary<string, string> dict) { return System.Text.Json.JsonSerializer.Serialize(dict); }
}
