/*
 * Unit tests for the jobs' pure rules: how IndexOfMin handles ties and empty lists in all three
 * jobs, and which NarrowDays rows NarrowRanging.Result writes to the shared result file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using WEBAPI;
using Xunit;

namespace WEBAPI.Tests
{
    public class RuleTests
    {
        [Fact]
        public void IndexOfMinKeepsTheFirstSmallestAndThrowsOnAnEmptyList()
        {
            foreach (var indexOfMin in new Func<IList<decimal>, int>[] { NewNarrow.IndexOfMin, NarrowRanging.IndexOfMin, NarrowRangingBackTest.IndexOfMin })
            {
                // A tie keeps the earliest index. In {3, 1, 1} that is 1, and in {2, 5, 2} it is
                // 0, not 2.
                Assert.Equal(1, indexOfMin(new List<decimal> { 3, 1, 1 }));
                Assert.Equal(0, indexOfMin(new List<decimal> { 2, 5, 2 }));
                Assert.StartsWith("List is empty.", Assert.Throws<ArgumentException>(() => indexOfMin(new List<decimal>())).Message);
            }
        }

        [Fact]
        public void NarrowRangingResultWritesOnlyRowsWithOpenAbove100()
        {
            // PFC (open 150) and IOC (open 101) pass the open-above-100 rule. NTPC's open of
            // exactly 100 does not.
            var job = new NarrowRanging();
            job.NarrowDays.Add(new Data.Account { Open = 150, High = 155, Low = 145, Close = 152, Scrip = "PFC" });
            job.NarrowDays.Add(new Data.Account { Open = 100, High = 105, Low = 95, Close = 101, Scrip = "NTPC" });
            job.NarrowDays.Add(new Data.Account { Open = 101, High = 104, Low = 99, Close = 103, Scrip = "IOC" });

            JobTests.Run(job.Result);

            // Each written row takes the next date after the one before it, so PFC gets today and
            // IOC tomorrow. The columns are open, high, low, close and scrip.
            Assert.Equal(new[] { DateTime.Today.ToString("yyyy-M-d") + ",150,155,145,152,PFC", DateTime.Today.AddDays(1).ToString("yyyy-M-d") + ",101,104,99,103,IOC" },
                File.ReadAllLines(JobTests.ResultFile));
        }
    }
}
