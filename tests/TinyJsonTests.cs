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
            Assert.Equal(3, result["count"]);
            Assert.Equal(1.5, result["rate"]);
            Assert.Equal(true, result["ok"]);
            Assert.Equal("http://x/y", result["url"]);
        }
    }
}
