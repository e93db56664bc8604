// Game-server stand-in (stubs/GameServer): read access to the game's own tables
// (src/Resources/PlanData/ProtoDataMgr.json, the file the client loads), so that prices, stage
// rewards and level steps the stand-in applies are the ones the client shows. A missing table or
// row gives the caller's fallback; the stand-in adds no rules of its own.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace GameServer
{
    /// <summary>The ProtoDataMgr fields of the game's data file, looked up by name and key.</summary>
    public class PlanTables
    {
        readonly Dictionary<string, JsonElement> m_fields = new Dictionary<string, JsonElement>();

        public static PlanTables Empty { get { return new PlanTables(); } }

        /// <summary>Loads the fields of the ProtoDataMgr component of a prefab-style data file.</summary>
        public static PlanTables Load(string path)
        {
            PlanTables tables = new PlanTables();
            if (string.IsNullOrEmpty(path) || !File.Exists(path))
                return tables;
            using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(path)))
            {
                JsonElement root = doc.RootElement;
                JsonElement fields;
                if (root.TryGetProperty("components", out JsonElement components) && components.ValueKind == JsonValueKind.Array)
                {
                    foreach (JsonElement component in components.EnumerateArray())
                    {
                        if (component.TryGetProperty("fields", out fields))
                            tables.AddFields(fields);
                    }
                }
                else if (root.TryGetProperty("fields", out fields))
                    tables.AddFields(fields);
                else
                    tables.AddFields(root);
            }
            return tables;
        }

        void AddFields(JsonElement fields)
        {
            if (fields.ValueKind != JsonValueKind.Object)
                return;
            foreach (JsonProperty property in fields.EnumerateObject())
                m_fields[property.Name] = property.Value.Clone();
        }

        public bool Has(string table)
        {
            return m_fields.ContainsKey(table);
        }

        /// <summary>A row of a dictionary table (or an element of a list table) by key.</summary>
        public JsonElement? Row(string table, int key)
        {
            JsonElement field;
            if (!m_fields.TryGetValue(table, out field))
                return null;
            if (field.ValueKind == JsonValueKind.Object)
            {
                JsonElement row;
                if (field.TryGetProperty(key.ToString(), out row))
                    return row;
                return null;
            }
            if (field.ValueKind == JsonValueKind.Array && key >= 0 && key < field.GetArrayLength())
                return field[key];
            return null;
        }

        /// <summary>Keys of a dictionary table.</summary>
        public List<int> Keys(string table)
        {
            List<int> keys = new List<int>();
            JsonElement field;
            if (m_fields.TryGetValue(table, out field) && field.ValueKind == JsonValueKind.Object)
            {
                foreach (JsonProperty property in field.EnumerateObject())
                {
                    int key;
                    if (int.TryParse(property.Name, out key))
                        keys.Add(key);
                }
            }
            return keys;
        }

        /// <summary>Rows of a dictionary table or elements of a list table.</summary>
        public List<JsonElement> Rows(string table)
        {
            List<JsonElement> rows = new List<JsonElement>();
            JsonElement field;
            if (!m_fields.TryGetValue(table, out field))
                return rows;
            if (field.ValueKind == JsonValueKind.Object)
            {
                foreach (JsonProperty property in field.EnumerateObject())
                    rows.Add(property.Value);
            }
            else if (field.ValueKind == JsonValueKind.Array)
            {
                foreach (JsonElement item in field.EnumerateArray())
                    rows.Add(item);
            }
            return rows;
        }

        /// <summary>The stage element StageNum of map row `map` of a stage table (adventure, dungeon...).</summary>
        public JsonElement? Stage(string table, int map, int stageNum)
        {
            JsonElement? row = Row(table, map);
            if (row == null)
                return null;
            JsonElement stages;
            if (!row.Value.TryGetProperty("stageElement", out stages) || stages.ValueKind != JsonValueKind.Array)
                return null;
            foreach (JsonElement stage in stages.EnumerateArray())
            {
                if (Int(stage, "StageNum", -1) == stageNum)
                    return stage;
            }
            return null;
        }

        /// <summary>Entry `index` of the level list of row `row` of levelElementDic (fallback when missing).</summary>
        public int Level(int row, int index, int fallback)
        {
            JsonElement? levelRow = Row("levelElementDic", row);
            JsonElement list;
            if (levelRow == null || !levelRow.Value.TryGetProperty("level", out list) || list.ValueKind != JsonValueKind.Array)
                return fallback;
            if (index < 0 || index >= list.GetArrayLength())
                return fallback;
            return list[index].TryGetInt32(out int value) ? value : fallback;
        }

        public int LevelCount(int row)
        {
            JsonElement? levelRow = Row("levelElementDic", row);
            JsonElement list;
            if (levelRow == null || !levelRow.Value.TryGetProperty("level", out list) || list.ValueKind != JsonValueKind.Array)
                return 0;
            return list.GetArrayLength();
        }

        public static int Int(JsonElement? element, string name, int fallback)
        {
            JsonElement value;
            if (element == null || element.Value.ValueKind != JsonValueKind.Object || !element.Value.TryGetProperty(name, out value))
                return fallback;
            if (value.ValueKind == JsonValueKind.Number)
            {
                if (value.TryGetInt32(out int i))
                    return i;
                return (int)value.GetDouble();
            }
            if (value.ValueKind == JsonValueKind.String && int.TryParse(value.GetString(), out int parsed))
                return parsed;
            if (value.ValueKind == JsonValueKind.True)
                return 1;
            return fallback;
        }

        public static float Float(JsonElement? element, string name, float fallback)
        {
            JsonElement value;
            if (element == null || element.Value.ValueKind != JsonValueKind.Object || !element.Value.TryGetProperty(name, out value))
                return fallback;
            if (value.ValueKind == JsonValueKind.Number)
                return (float)value.GetDouble();
            return fallback;
        }

        public static string Str(JsonElement? element, string name, string fallback)
        {
            JsonElement value;
            if (element == null || element.Value.ValueKind != JsonValueKind.Object || !element.Value.TryGetProperty(name, out value))
                return fallback;
            return value.ValueKind == JsonValueKind.String ? value.GetString() : value.ToString();
        }

        public static JsonElement? Child(JsonElement? element, string name)
        {
            JsonElement value;
            if (element == null || element.Value.ValueKind != JsonValueKind.Object || !element.Value.TryGetProperty(name, out value))
                return null;
            return value;
        }

        public static List<int> IntList(JsonElement? element, string name)
        {
            List<int> list = new List<int>();
            JsonElement? child = Child(element, name);
            if (child == null || child.Value.ValueKind != JsonValueKind.Array)
                return list;
            foreach (JsonElement item in child.Value.EnumerateArray())
                list.Add(item.ValueKind == JsonValueKind.Number ? (int)item.GetDouble() : 0);
            return list;
        }

        public static List<float> FloatList(JsonElement? element, string name)
        {
            List<float> list = new List<float>();
            JsonElement? child = Child(element, name);
            if (child == null || child.Value.ValueKind != JsonValueKind.Array)
                return list;
            foreach (JsonElement item in child.Value.EnumerateArray())
                list.Add(item.ValueKind == JsonValueKind.Number ? (float)item.GetDouble() : 0f);
            return list;
        }
    }
}
