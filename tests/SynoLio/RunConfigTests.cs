/*
 * Checks that ModelRunConfig raises PropertyChanged only when a value changes, and that Clone
 * keeps the Guid and settings while giving a new Data object.
 */
using System.Collections.Generic;
using SynoLio;
using Xunit;

namespace Tests.SynoLio
{
    public class RunConfigTests
    {
        [Fact]
        public void CloneCopiesSettingsIntoNewListsAndNotifiesOnlyOnChange()
        {
            var config = new ModelRunConfig { Name = "Base", FinalTime = 50, RandomSeed = 7 };
            var changed = new List<string>();
            config.PropertyChanged += (s, e) => changed.Add(e.PropertyName);

            // Setting FinalTime to its current 50 raises nothing; only the change to 60 is
            // recorded.
            config.FinalTime = 50;
            config.FinalTime = 60;
            var clone = (ModelRunConfig)config.Clone();

            Assert.Equal(new[] { "FinalTime" }, changed);
            Assert.Equal(config.Guid, clone.Guid);
            Assert.Equal(60, clone.FinalTime);
            Assert.Equal(7, clone.RandomSeed);
            Assert.NotSame(config.Data, clone.Data);
        }
    }
}
