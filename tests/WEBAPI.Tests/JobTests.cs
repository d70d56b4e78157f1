using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using WEBAPI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace WEBAPI.Tests
{
    public class JobTests
    {
        /// <summary>
        /// Fixed absolute path that the asserts read back. The rows the jobs wrote there use
        /// yyyy-M-d dates.
        /// </summary>
        internal const string ResultFile = @"C:\Users\someuser\Documents\Visual Studio 2015\Projects\WEBAPI\WebProject\netflix-stock-price.csv";
        /// <summary>
        /// Matches the long date that the jobs print before a symbol, for example "August 21,
        /// 2018".
        /// </summary>
        static readonly string Today = DateTime.Today.ToString("MMMM dd, yyyy");

        // Runs a job with an empty standard input and returns what it printed.
        internal static string Run(Action job)
        {
            var output = new StringWriter();
            Console.SetOut(output);
            Console.SetIn(new StringReader(""));
            job();
            // Carriage returns are stripped so the asserts can use bare \n line ends on any
            // platform.
            return output.ToString().Replace("\r", "");
        }

        // CSV rows for count days back from newest; row(i) gives open,high,low,last,close of day i.
        static string Rows(DateTime newest, int count, Func<int, string> row) =>
            string.Concat(Enumerable.Range(0, count).Select(i => newest.AddDays(-i).ToString("yyyy-MM-dd") + "," + row(i) + "\n"));

        // Starts the Quandl stand-in on a free loopback port with these codes' CSVs, and points QUANDL_URL at it.
        static HttpListener Serve(params (string Code, string Rows)[] files)
        {
            string folder = Directory.CreateTempSubdirectory().FullName;
            foreach (var file in files)
                File.WriteAllText(Path.Combine(folder, file.Code + ".csv"), "Date,Open,High,Low,Last,Close\n" + file.Rows);
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Environment.SetEnvironmentVariable("QUANDL_URL", "http://127.0.0.1:" + port);
            return QuandlStub.Program.Start(port, folder);
        }

        [Fact]
        public void NewNarrowPrintsKeptSymbolsWithHighUpTo120()
        {
            // All three codes get 20 daily rows. IDFC's newest range is 100.5 - 99.5 = 1.0 against
            // 4 on the other days. IDEA's newest range is 6, wider than its earlier 2. NBCC is
            // narrow on its newest day, but its high is 200.5.
            using var stub = Serve(
                ("IDFC", Rows(DateTime.Today, 20, i => i == 0 ? "100,100.5,99.5,100,100" : "100,102,98,100,100")),
                ("IDEA", Rows(DateTime.Today, 20, i => i == 0 ? "100,103,97,100,100" : "100,101,99,100,100")),
                ("NBCC", Rows(DateTime.Today, 20, i => i == 0 ? "200,200.5,199.5,200,200" : "200,202,198,200,200")));

            string output = Run(new NewNarrow().FirstStep);

            Assert.Contains(Today + " IDFC 1.0\n100.5 99.5\n\n", output);
            Assert.DoesNotContain(" IDEA ", output);
            Assert.DoesNotContain(" NBCC ", output);
            Assert.EndsWith("Completed.!!!\n", output);
        }

        [Fact]
        public void NarrowRangingWritesTheKeptDayToItsCsvFile()
        {
            // PFC's newest range is 121 - 120 = 1 against 10 before it, and its open is 120.5. The
            // file row holds open, high, low, close (120.75) and scrip, leaving out last (120.5).
            using var stub = Serve(("PFC", Rows(DateTime.Today, 20, i => i == 0 ? "120.5,121,120,120.5,120.75" : "110,115,105,110,110")));

            string output = Run(new NarrowRanging().FirstStep);

            Assert.Contains(Today + " PFC 1\n", output);
            Assert.Contains(Today + " PFC\n121 120\n", output);
            Assert.Equal(new[] { DateTime.Today.ToString("yyyy-M-d") + ",120.5,121,120,120.75,PFC" }, File.ReadAllLines(ResultFile));
        }

        [Fact]
        public void NarrowRangingBackTestKeepsSymbolsNarrowestTheDayBeforeTheTrigger()
        {
            // JINDALSTEL is narrowest on the 21st (range 1) and wide on the trigger day (110 to
            // 90). OIL's range on the 21st is 6 against 2 on the other days, so OIL is left out.
            var trigger = new DateTime(2018, 8, 22);
            using var stub = Serve(
                ("JINDALSTEL", Rows(trigger, 14, i => i == 0 ? "100,110,90,100,100" : i == 1 ? "100,100.5,99.5,100,100" : "100,102,98,100,100")),
                ("OIL", Rows(trigger, 14, i => i == 1 ? "100,103,97,100,100" : "100,101,99,100,100")));

            string output = Run(new NarrowRangingBackTest().FirstStep);

            Assert.Contains("August 21, 2018 JINDALSTEL\n100.5 99.5\n110 90\n\n", output);
            Assert.DoesNotContain(" OIL\n", output);
        }

        [Fact]
        public void DataSumsOpenMinusLowAndRanksTheSymbol()
        {
            // Day 0 gives open minus low = 100.5 - 98 = 2.50, shown as 2500.00. Day 1 gives 50 -
            // 48.75 = 1.25. The summed lines show 3.75 and 3750.00.
            using var stub = Serve(("INDIACEM", Rows(DateTime.Today, 2, i => i == 0 ? "100.5,101,98,99,99" : "50,52,48.75,51,51")));

            string output = Run(() => new Data().getDatafromAPI(-11));

            Assert.Contains(Today + "      100.50 - 98.00    2.50  2500.00 3\n", output);
            Assert.EndsWith("3.75 3750.00 INDIACEM\n3.75 3750.00\n", output);
        }
    }
}
