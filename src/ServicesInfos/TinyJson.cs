/*
 * A small hand-written JSON reader with a reflection-based writer. DeserializeToDictionary trims
 * the text and passes it to ParseValue, which recurses on the first character. Objects are split
 * by a regex that pairs quoted keys with values, arrays by scanning for top-level commas, strings
 * go through Regex.Unescape, and bare tokens become bool, null, double, int or long. The top-level
 * text must be an object; a top-level array or number makes the cast throw. SerializeValue goes
 * the other way over strings, bools, sequences and the public properties of classes.
 */
#pragma warning disable
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;

namespace ServicesInfos
{
    public static class TinyJson
    {
        // JSON을 객체로 변환 (Deserialize)
        public static Dictionary<string, object> DeserializeToDictionary(string json)
        {
            // Trimmed first because ParseValue tests StartsWith and strips exactly one character
            // from each end of objects, arrays and strings.
            return (Dictionary<string, object>)ParseValue(json.Trim());
        }

        // JSON 문자열에서 값 파싱
        private static object ParseValue(string json)
        {
            if (json.StartsWith("{"))
            {
                // Keys must be non-empty and quote-free, and each match is a key, a colon, a
                // value, then a comma or the end. A value is a quoted string with escapes, or a
                // bracket group kept whole by the balancing group d so nested braces stay inside
                // it, or otherwise anything up to the next comma.
                var dictionary = new Dictionary<string, object>();
                // 값: 문자열, 짝이 맞는 {} 또는 [] 묶음, 그 밖에는 다음 쉼표까지
                var matches = Regex.Matches(json.Substring(1, json.Length - 2).Trim(), @"""([^""]+)"":\s*(""(?:[^""\\]|\\.)*""|[\[{](?>""(?:[^""\\]|\\.)*""|[^""\[\]{}]+|[\[{](?<d>)|[\]}](?<-d>))*(?(d)(?!))[\]}]|.*?)\s*(,|$)");

                foreach (Match match in matches)
                {
                    // Example: {"a": [1, {"b": 2}], "c": "x"} yields a paired with [1, {"b": 2}]
                    // and c paired with "x" in quotes, each then parsed recursively.
                    var key = match.Groups[1].Value;
                    var valueStr = match.Groups[2].Value.Trim();

                    // Indexer assignment means a repeated key keeps its last value.
                    dictionary[key] = ParseValue(valueStr);
                }
                return dictionary;
            }
            else if (json.StartsWith("["))
            {
                var list = new List<object>();
                var trimmedJson = json.Substring(1, json.Length - 2).Trim(); // [ ] 제거
                // braceLevel counts open brackets outside strings, so only commas at depth 0 split
                // elements.
                int braceLevel = 0;
                int lastSplit = 0;
                bool inString = false;

                for (int i = 0; i < trimmedJson.Length; i++)
                {
                    if (inString) // 문자열 안의 쉼표와 괄호는 건너뜀
                    {
                        // A backslash inside a string skips the next character, so an escaped
                        // quote does not end the string.
                        if (trimmedJson[i] == '\\')
                            i++;
                        else if (trimmedJson[i] == '"')
                            inString = false;
                    }
                    else if (trimmedJson[i] == '"')
                        inString = true;
                    else if (trimmedJson[i] == '[' || trimmedJson[i] == '{')
                        braceLevel++;
                    else if (trimmedJson[i] == ']' || trimmedJson[i] == '}')
                        braceLevel--;
                    else if (trimmedJson[i] == ',' && braceLevel == 0)
                    {
                        var element = trimmedJson.Substring(lastSplit, i - lastSplit).Trim();
                        list.Add(ParseValue(element));
                        // Example: [1, [2, 3], "a,b"] splits into 1, [2, 3] and "a,b", since the
                        // inner comma is nested and the last one is inside a string.
                        lastSplit = i + 1;
                    }
                }

                // 마지막 요소 처리
                if (lastSplit < trimmedJson.Length)
                {
                    // Handles the element after the last comma. For "[]" the inner text is empty,
                    // this is skipped, and the list stays empty.
                    var element = trimmedJson.Substring(lastSplit).Trim();
                    list.Add(ParseValue(element));
                }

                return list;
            }
            else if (json.StartsWith("\""))
            {
                return Regex.Unescape(json.Substring(1, json.Length - 2)); // 문자열의 이스케이프(\/, \", \n, \uXXXX 등) 처리
            }
            else if (json == "true" || json == "false")
            {
                return bool.Parse(json); // Boolean 값 파싱
            }
            else if (json == "null")
            {
                return null;
            }
            else if (json.Contains(".") || json.Contains("e") || json.Contains("E"))  // 소수·지수 숫자는 double로 처리
            {
                // Any other token with a dot, e or E is parsed as an invariant-culture double,
                // e.g. "1.5" and "2e3". Remaining tokens become int, or long when too large for
                // int, e.g. "3000000000".
                return double.Parse(json, CultureInfo.InvariantCulture);
            }
            else
            {
                // 숫자는 int로, int 범위를 넘으면 long으로 처리
                return int.TryParse(json, NumberStyles.Integer, CultureInfo.InvariantCulture, out int number) ? number : (object)long.Parse(json, CultureInfo.InvariantCulture);
            }
        }

        // 객체를 JSON 문자열로 변환 (Serialize)
        private static string SerializeValue(object obj)
        {
            // Strings are wrapped in quotes as they are.
            if (obj is string)
            {
                return $"\"{obj}\"";
            }
            else if (obj is bool)
            {
                // bool.ToString gives "True" or "False", and lowercasing produces JSON's true and
                // false.
                return obj.ToString().ToLower();
            }
            else if (obj is IEnumerable enumerable)
            {
                // The string case is checked first because string is itself IEnumerable and would
                // otherwise serialize as an array of characters.
                var list = new List<string>();
                foreach (var item in enumerable)
                {
                    list.Add(SerializeValue(item));
                }
                return "[" + string.Join(",", list) + "]";
            }
            else if (obj.GetType().IsClass)
            {
                // Any other reference type becomes an object of its public properties, e.g. new {
                // a = 1 } gives {"a":1}.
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
                // Numbers and other value types use their own ToString, e.g. 42 gives 42.
                return obj.ToString();
            }
        }
    }

}
