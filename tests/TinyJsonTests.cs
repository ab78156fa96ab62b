/*
 * Checks what DeserializeToDictionary returns for each JSON value type, and that nested objects,
 * arrays, and strings containing commas or quotes stay whole.
 */
using System.Collections.Generic;
using ServicesInfos;
using Xunit;

// 레지스트리 키와 작업 폴더를 함께 쓰는 테스트가 있어 동시에 돌리지 않는다
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Services.Tests
{
    public class TinyJsonTests
    {
        [Fact]
        public void DeserializeToDictionary_ReadsEachValueType()
        {
            var result = TinyJson.DeserializeToDictionary("{\"name\": \"a\", \"count\": 3, \"rate\": 1.5, \"ok\": true, \"url\": \"http:\\/\\/x\\/y\"}");

            Assert.Equal("a", result["name"]);
            // Assert.Equal compares boxed objects, so 3 must come back as an int and 1.5 as a
            // double, not as another numeric type.
            Assert.Equal(3, result["count"]);
            Assert.Equal(1.5, result["rate"]);
            Assert.Equal(true, result["ok"]);
            // The escaped \/ sequences are expected to become plain slashes.
            Assert.Equal("http://x/y", result["url"]);
        }

        [Fact]
        public void DeserializeToDictionary_KeepsNestedValuesWhole()
        {
            var result = TinyJson.DeserializeToDictionary("{\"name\": \"a, \\\"b\\\"\", \"user\": {\"id\": 1, \"tags\": [\"x\", \"y,z\"]}, \"items\": [{\"k\": 1, \"v\": 2}, {\"k\": 3}], \"none\": null, \"exp\": 1e3, \"big\": 3000000000}");

            Assert.Equal("a, \"b\"", result["name"]);
            var user = (Dictionary<string, object>)result["user"];
            Assert.Equal(1, user["id"]);
            Assert.Equal(new List<object> { "x", "y,z" }, user["tags"]);
            var items = (List<object>)result["items"];
            Assert.Equal(2, items.Count);
            Assert.Equal(2, ((Dictionary<string, object>)items[0])["v"]);
            Assert.Equal(3, ((Dictionary<string, object>)items[1])["k"]);
            Assert.Null(result["none"]);
            // 1e3 has an exponent and comes back as the double 1000. 3000000000 exceeds
            // int.MaxValue (2147483647), so it is expected as a long.
            Assert.Equal(1000.0, result["exp"]);
            Assert.Equal(3000000000L, result["big"]);
        }
    }
}
