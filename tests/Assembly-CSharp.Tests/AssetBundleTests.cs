/*
 * Checks that AddPlatformSuffix puts "_Android" just before ".unity3d" in a bundle path, keeping
 * the folder part.
 */
using Xunit;

namespace AssemblyCSharp.Tests
{
    // Asset bundle names get the platform's suffix once.
    public class AssetBundleTests
    {
        [Fact]
        public void PlatformSuffixIsAddedBeforeTheExtensionOnce()
        {
            Assert.Equal("bundles/wardrobe_Android.unity3d", AssetBundleUtil.AddPlatformSuffix("bundles/wardrobe.unity3d"));
            // Passing the first call's result back in returns it unchanged, so a second call adds
            // no second suffix.
            Assert.Equal("bundles/wardrobe_Android.unity3d", AssetBundleUtil.AddPlatformSuffix("bundles/wardrobe_Android.unity3d"));
        }
    }
}
