using System.IO;
using System.Resources;
using JalmeBex.Utility.Misc;
using VideoClient.UserControls.FrameAnimation;
using Xunit;

namespace VideoClient.Tests
{
    /// <summary>
    /// The WPF resources the screens load by pack URI (.../VideoClient;component/images/...). WPF
    /// does not run here, so they are read from VideoClient.g.resources, where those URIs lead.
    /// </summary>
    public class WpfResourceTests
    {
        [Fact]
        public void LoadingAnimationParsesAndItsFramesAndTheAudioImagesAreThere()
        {
            var resources = new ResourceManager("VideoClient.g", typeof(FrameAnimationCfg).Assembly);
            FrameAnimationCfg cfg;
            using (var reader = new StreamReader(resources.GetStream(PathOf(AppConstants.LoadingFrameAnimationUri))))
            {
                cfg = XmlHelper.Parse<FrameAnimationCfg>(reader.ReadToEnd());
            }

            Assert.NotEmpty(cfg.FrameList);
            foreach (FrameInfo frame in cfg.FrameList)
            {
                Assert.NotNull(resources.GetStream(PathOf(frame.ImageUri)));
            }
            // VideoPlayerToolBarUserControl's mute button.
            Assert.NotNull(resources.GetStream("images/main/openaudio.png"));
            Assert.NotNull(resources.GetStream("images/main/closeaudio.png"));
        }

        private static string PathOf(string packUri)
        {
            return packUri.Substring(packUri.IndexOf("component/") + "component/".Length).ToLowerInvariant();
        }
    }
}
