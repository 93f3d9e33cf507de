// Stands in for the JSONObject plug-in (a JSON tree), written from the game's calls: the constructor from text,
// list (an array's items, or an object's values in order), the indexers by key and by position, GetField, and the
// values str, n, i and b. Newtonsoft.Json does the parsing.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public class JSONObject
{
    public List<JSONObject> list = new List<JSONObject>();
    public string str;
    public float n;
    public long i;
    public bool b;

    List<string> keys = new List<string>();

    public JSONObject(string str, int maxDepth = -2, bool storeExcessLevels = false, bool strict = false)
        : this(Parse(str))
    {
    }

    JSONObject(JToken token)
    {
        switch (token.Type)
        {
            case JTokenType.Object:
                foreach (JProperty property in ((JObject)token).Properties())
                {
                    keys.Add(property.Name);
                    list.Add(new JSONObject(property.Value));
                }
                break;
            case JTokenType.Array:
                foreach (JToken item in token)
                    list.Add(new JSONObject(item));
                break;
            case JTokenType.Integer:
                i = (long)token;
                n = i;
                break;
            case JTokenType.Float:
                n = (float)token;
                i = (long)n;
                break;
            case JTokenType.Boolean:
                b = (bool)token;
                break;
            case JTokenType.String:
                str = (string)token;
                break;
        }
    }

    static JToken Parse(string text)
    {
        using (JsonTextReader reader = new JsonTextReader(new StringReader(text)) { DateParseHandling = DateParseHandling.None })
            return JToken.ReadFrom(reader);
    }

    public JSONObject this[string key]
    {
        get { return GetField(key); }
    }

    public JSONObject this[int index]
    {
        get { return list[index]; }
    }

    public JSONObject GetField(string key)
    {
        int index = keys.IndexOf(key);
        return index < 0 ? null : list[index];
    }
}
