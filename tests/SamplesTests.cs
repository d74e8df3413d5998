/*
 * Sending a key through TestApp.Run makes the app print one sample story as JSON, which the test
 * parses to read its name; the key None prints nothing.
 */
using WelviDor.Data.Properties;
using Xunit;

namespace WelviDor.Tests
{
    public class SamplesTests
    {
        [Fact]
        public void J53_ReleasedKeyLogsItsSampleStory()
        {
            using (TestApp app = new TestApp())
            {
                Assert.Equal("Dog Dove Dragon", Json.Deserialize<StoryProperties>(app.Run("key Alpha3").Trim()).name);
                Assert.Equal("Karaoke", Json.Deserialize<StoryProperties>(app.Run("key Minus").Trim()).name);
                Assert.Equal("Steam Roller", Json.Deserialize<StoryProperties>(app.Run("key BackQuote").Trim()).name);
                Assert.Equal("", app.Run("key None"));
            }
        }
    }
}
