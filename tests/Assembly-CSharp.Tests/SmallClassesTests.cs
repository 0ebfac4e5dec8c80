/*
 * Tests two small classes on their own, outside any scene: AverageFilter's running average over a
 * two-value window, and WardrobeInfo's display text. The assembly attribute runs every test in the
 * assembly one at a time, because TestStore sets environment variables for the whole process.
 */
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace AssemblyCSharp.Tests
{
    // The small classes that callers use as they are.
    public class SmallClassesTests
    {
        [Fact]
        public void AverageFilterAveragesTheLastFramesOnly()
        {
            // With a window of two, 2 alone averages 2, then (2+4)/2 = 3, then (4+6)/2 = 5.
            var filter = new AverageFilter(2);
            Assert.Equal(2f, filter.GetAverage(2f));
            Assert.Equal(3f, filter.GetAverage(4f));
            Assert.Equal(5f, filter.GetAverage(6f));     // the first value has left the window
            filter.Reset();
            // After Reset, the first value is its own average again.
            Assert.Equal(new Vector3(1f, 0f, 0f), filter.GetAverage(new Vector3(1f, 0f, 0f)));
        }

        [Fact]
        public void WardrobeInfoNamesModelFinishAndWidth()
        {
            var info = new WardrobeInfo(WardrobeInfo.WardrobeModel.Ross, 1200f, true, "Champagne");
            // The text is the model, the finish and then the width followed by an inch mark.
            Assert.Equal("Ross Champagne 1200\"", info.ToString());
        }
    }
}
