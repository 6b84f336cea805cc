using VideoClient.ViewModels;
using Xunit;

namespace VideoClient.Tests
{
    public class TreeViewModelTests
    {
        [Fact]
        public void AddsRemovesAndLooksUpCameras()
        {
            var tree = new TreeViewModel();
            var root = new IPCameraRoot { ID = "root" };
            var camera = new IPCameraViewModel { ID = "cam", ParentID = "root" };
            tree.AddChild(root);
            tree.AddChild(camera);

            Assert.Same(root, Assert.Single(tree.Roots));
            Assert.Same(camera, Assert.Single(root.Children));
            IPCameraViewModel found;
            Assert.True(tree.TryGetDeviceViewModel("cam", out found));
            Assert.Same(camera, found);
            Assert.False(tree.TryGetDeviceViewModel("root", out found));
            Assert.Null(found);

            tree.RemoveChild("cam");
            Assert.Empty(root.Children);
            Assert.False(tree.TryGetDeviceViewModel("cam", out found));
        }
    }
}
