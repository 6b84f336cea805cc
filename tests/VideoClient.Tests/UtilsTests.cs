using VideoClient.Utils;
using Xunit;

namespace VideoClient.Tests
{
    public class UtilsTests
    {
        [Fact]
        public void CachePoolDropsTheOldestKeyAndStartsAgainAfterClear()
        {
            var pool = new CachePool<string, int>(2);
            pool.Add("a", 1);
            pool.Add("b", 2);
            pool.Add("c", 3);
            int value;
            Assert.False(pool.TryGetValue("a", out value));
            Assert.True(pool.TryGetValue("c", out value));
            Assert.Equal(3, value);

            pool.Clear();
            pool.Add("d", 4);
            Assert.True(pool.TryGetValue("d", out value));
            Assert.False(pool.TryGetValue("b", out value));
        }
    }
}
