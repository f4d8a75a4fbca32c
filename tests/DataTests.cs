using System;
using System.Globalization;
using System.Threading;
using ControlHooks;
using Xunit;

namespace BReminder.Tests
{
    public class DataTests
    {
        [Fact]
        public void GetStringReturnsTheShippedTableTextWithItsArgumentsFormattedIn()
        {
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            RenderContext context = new RenderContext(@"Languages\English.xml");
            Assert.Equal("Special event", context.gu("Common.SpecialEvent", new object[0]));
            Assert.Equal("Sun, 20 Dec 2026 (30)", context.GetString("Item.DateCounter", new DateTime(2026, 12, 20), 30));
            Assert.Equal("No.Such.Key", context.GetString("No.Such.Key"));
        }
    }
}
