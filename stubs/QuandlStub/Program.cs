// Stand-in for Quandl's dataset API (GET /api/v3/datasets/NSE/<CODE>.json), which can't be reached
// here. Rows come from <data folder>/<CODE>.csv, else from a series generated from the code and date.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace QuandlStub
{
    public class Program
    {
        static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 5080;
            Start(port, args.Length > 1 ? args[1] : ".");
            Console.WriteLine("Quandl stand-in on http://127.0.0.1:" + port + "/");
            System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
        }

        public static HttpListener Start(int port, string folder)
        {
            var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            new System.Threading.Thread(() =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext context;
                    try { context = listener.GetContext(); } catch (HttpListenerException) { return; }
                    Answer(context, folder);
                }
            }) { IsBackground = true }.Start();
            return listener;
        }

        static void Answer(HttpListenerContext context, string folder)
        {
            string path = context.Request.Url.AbsolutePath;
            const string prefix = "/api/v3/datasets/NSE/";
            DateTime start, end;
            // This stub requires both dates and answers 404 without them, while Quandl treats
            // start_date and end_date as optional and returns the whole series.
            if (!path.StartsWith(prefix) || !path.EndsWith(".json")
                || !DateTime.TryParse(context.Request.QueryString["start_date"], CultureInfo.InvariantCulture, DateTimeStyles.None, out start)
                || !DateTime.TryParse(context.Request.QueryString["end_date"], CultureInfo.InvariantCulture, DateTimeStyles.None, out end))
            {
                context.Response.StatusCode = 404;
                context.Response.Close();
                return;
            }
            string code = path.Substring(prefix.Length, path.Length - prefix.Length - ".json".Length);
            var rows = Rows(code, start.Date, end.Date, folder).OrderByDescending(r => r.Date)
                .Select(r => new JArray(r.Date.ToString("yyyy-MM-dd"), r.Open, r.High, r.Low, r.Last, r.Close));
            // Only dataset_code, column_names and data are sent. Quandl's dataset object carries
            // many more fields.
            var body = new JObject(new JProperty("dataset", new JObject(
                new JProperty("dataset_code", code),
                new JProperty("column_names", new JArray("Date", "Open", "High", "Low", "Last", "Close")),
                new JProperty("data", new JArray(rows)))));
            byte[] bytes = Encoding.UTF8.GetBytes(body.ToString(Formatting.None));
            context.Response.ContentType = "application/json";
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        class Row
        {
            public DateTime Date;
            public decimal Open, High, Low, Last, Close;
        }

        static IEnumerable<Row> Rows(string code, DateTime start, DateTime end, string folder)
        {
            string file = Path.Combine(folder, code + ".csv");
            if (File.Exists(file))
            {
                return File.ReadLines(file).Skip(1).Where(l => l.Trim() != "").Select(l => l.Split(','))
                    .Select(f => new Row
                    {
                        Date = DateTime.ParseExact(f[0].Trim(), "yyyy-MM-dd", CultureInfo.InvariantCulture),
                        Open = Parse(f[1]), High = Parse(f[2]), Low = Parse(f[3]), Last = Parse(f[4]), Close = Parse(f[5])
                    })
                    .Where(r => r.Date >= start && r.Date <= end);
            }
            // An unknown code gets a generated series here, where Quandl answers with an error.
            return Generate(code, start, end);
        }

        static decimal Parse(string s) => decimal.Parse(s.Trim(), CultureInfo.InvariantCulture);

        // One row a weekday; the level comes from the code, the day's prices from code and date,
        // through a hash that stays the same from run to run.
        static IEnumerable<Row> Generate(string code, DateTime start, DateTime end)
        {
            decimal level = 50 + Hash(code) % 200;
            for (DateTime d = start; d <= end; d = d.AddDays(1))
            {
                if (d.DayOfWeek == DayOfWeek.Saturday || d.DayOfWeek == DayOfWeek.Sunday) continue;
                var random = new Random(Hash(code + d.ToString("yyyy-MM-dd")));
                decimal Part(double from, double width) => Math.Round(level * (decimal)(from + random.NextDouble() * width), 2);
                decimal open = Part(0.97, 0.06), close = Part(0.97, 0.06);
                yield return new Row
                {
                    Date = d, Open = open, Close = close, Last = close,
                    High = Math.Max(open, close) + Part(0, 0.02),
                    Low = Math.Min(open, close) - Part(0, 0.02)
                };
            }
        }

        static int Hash(string s)
        {
            int h = 17;
            foreach (char c in s) h = unchecked(h * 31 + c);
            return h & int.MaxValue;
        }
    }
}
