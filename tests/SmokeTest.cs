using UnityEngine;
using Xunit;

namespace Zalmera.Tests
{
    public class SmokeTest : World
    {
        [Fact]
        public void HouseStartsWithCharactersInMenu()
        {
            var h = Start();
            Assert.False(h.Mom.gameObject.activeInHierarchy);
            Assert.DoesNotContain(Reports, r => r.StartsWith("error"));
        }
    }
}
