#pragma warning disable
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace ServicesInfos
{
    public static class TinyJson
    {
        // JSON을 객체로 변환 (Deserialize)
        public static Dictionary<string, object> DeserializeToDictionary(string json)
        {
            return (Dictionary<string, object>)ParseValue(json.Trim());
        }

        // JSON 문자열에서 값 파싱
        private static object ParseValue(string json)
        {
            if (json.StartsWith("{"))
            {
                var dictionary = new Dictionary<string, object>();
                var matches = Regex.Matches(json.Substring(1, json.Length - 2).Trim(), "\"([^\"]+)\":(.*?)(,|$)");

                foreach (Match match in matches)
                {
                    var key = match.Groups[1].Value;
                    var valueStr = match.Groups[2].Value.Trim();

                    dictionary[key] = ParseValue(valueStr);
                }
                return dictionary;
            }
            else if (json.StartsWith("["))
            {
                var list = new List<object>();
                var trimmedJson = json.Substring(1, json.Length - 2).Trim(); // [ ] 제거
                int braceLevel = 0;
                int lastSplit = 0;

                for (int i = 0; i < trimmedJson.Length; i++)
                {
                    if (trimmedJson[i] == '[')
                        braceLevel++;
                    else if (trimmedJson[i] == ']')
                        braceLevel--;
                    else if (trimmedJson[i] == ',' && braceLevel == 0)
                    {
                        var element = trimmedJson.Substring(lastSplit, i - lastSplit).Trim();
                        list.Add(ParseValue(element));
                        lastSplit = i + 1;
                    }
                }

                // 마지막 요소 처리
                if (lastSplit < trimmedJson.Length)
                {
                    var element = trimmedJson.Substring(lastSplit).Trim();
                    list.Add(ParseValue(element));
                }

                return list;
            }
            else if (json.StartsWith("\""))
            {
                return json.Substring(1, json.Length - 2).Replace("\\/", "/"); // 문자열에서 슬래시 이스케이프 처리
            }
            else if (json == "true" || json == "false")
            {
                return bool.Parse(json); // Boolean 값 파싱
            }
            else if (json.Contains("."))  // 숫자는 double로 처리
            {
                return double.Parse(json);
            }
            else
            {
                return int.Parse(json);  // 숫자는 int로 처리
            }
        }

        // 객체를 JSON 문자열로 변환 (Serialize)
        private static string SerializeValue(object obj)
        {
            if (obj is string)
            {
                return $"\"{obj}\"";
            }
            else if (obj is bool)
            {
                return obj.ToString().ToLower();
            }
            else if (obj is IEnumerable enumerable)
            {
                var list = new List<string>();
                foreach (var item in enumerable)
                {
                    list.Add(SerializeValue(item));
                }
                return "[" + string.Join(",", list) + "]";
            }
            else if (obj.GetType().IsClass)
            {
                var properties = obj.GetType().GetProperties();
                var json = new List<string>();

                foreach (var prop in properties)
                {
                    var key = prop.Name;
                    var value = SerializeValue(prop.GetValue(obj));
                    json.Add($"\"{key}\":{value}");
                }
                return "{" + string.Join(",", json) + "}";
            }
            else
            {
                return obj.ToString();
            }
        }
    }

}
