/*
 * Downloads daily NSE price rows from the Quandl dataset API, prints each day's open-to-low move,
 * and ranks scrips by that move summed over the window. getDatafromAPI stores the day offset and,
 * for each scrip, sets the scrips field and calls GetValuesForEachScrips, which builds the request
 * and hands the JSON text to Iterating. Iterating appends one Account per day to DailyDiffs and
 * one per-scrip summary to Rank. Rank is then cut to the five largest sums and printed with their
 * total, and the method waits for Enter.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System.Net;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;


namespace WEBAPI
{
    class Data
    {
        public List<Account> DailyDiffs = new List<Account>();
        public List<Account> Rank = new List<Account>();
        public int Daystominus;
        public string scrips;
        /// <summary>
        /// daystominus is added to now to get the start date, so a negative value reaches back in
        /// time; Main passes -11 when no value is given.
        /// </summary>
        public void getDatafromAPI(int daystominus) {
            Daystominus = daystominus;
            List<string> myScrips = new List<string>();
            myScrips.Add("INDIACEM");


            foreach (string getscrips in myScrips)
            {
                // Iterating reads this field to label the summary row, so it must be set before
                // each fetch.
                scrips = getscrips;
                GetValuesForEachScrips(getscrips);
            }
            // Sorts by summed open-to-low move, largest first; with fewer than five scrips all of
            // them are kept.
            Rank = Rank.OrderByDescending(p => p.SUMOpenLow).Take(5).ToList();
            foreach (var rnk in Rank) {
                Console.WriteLine(rnk.SUMOpenLow + " " + rnk.SUMOpenLow * 1000 + " " + rnk.Scrip);
            }
            var total = Rank.Select(x => x.SUMOpenLow).Sum();
            Console.WriteLine(total + " " + 1000 * total);

            Console.ReadLine();


        }
        /// <summary>
        /// Shared record type: Iterating fills the per-day difference fields and the SUM fields,
        /// while the narrow-range classes fill Open, High, Low, Close, diff, date and the trigger
        /// levels.
        /// </summary>
        public class Account
        {
            public string data { get; set; }
            public decimal HighLow { get; set; }
            public decimal OpenHigh { get; set; }
            public decimal HighClose { get; set; }
            public decimal OpenLow { get; set; }
            public decimal OpenClose { get; set; }
            public string Scrip { get; set; }
            public decimal SUMHighLow { get; set; }
            public decimal SUMOpenHigh { get; set; }
            public decimal SUMHighClose { get; set; }
            public decimal SUMOpenLow { get; set; }
            public decimal SUMOpenClose { get; set; }

            public decimal Open { get; set; }
            public decimal High { get; set; }
            public decimal Low { get; set; }
            public decimal Close { get; set; }
            public decimal diff { get; set; }
            public string date { get; set; }
            public decimal TrgHigh { get; set; }
            public decimal TrgLow { get; set; }

        }

        public void GetValuesForEachScrips(string scrips)
        {
            DateTime dateTime = DateTime.Now;
            // Format yyyy-M-d has no zero padding; with Daystominus -11 the window runs from
            // eleven days before now to today.
            string StartDate = dateTime.AddDays(Daystominus).ToString("yyyy-M-d");
            string EndDate = dateTime.ToString("yyyy-M-d");
            

            string ApiPath = Program.QuandlUrl + "/api/v3/datasets/NSE/" + scrips + ".json?api_key=YOUR_API_KEY&start_date=" + StartDate + "&end_date=" + EndDate ?? "";
            WebRequest request = WebRequest.Create(ApiPath);
            using WebResponse response = request.GetResponse();
            using StreamReader sr = new StreamReader(response.GetResponseStream());
            string responseText = sr.ReadToEnd();
            Iterating(responseText);

        }

        public void Iterating(string responseText)
        {
            // First.First is the value of the root object's first property; its data member holds
            // one array per trading day.
            JToken results = JsonConvert.DeserializeObject<JObject>(responseText).First.First;
            JToken stocks = results["data"];
            decimal SUMHighLow, SUMOpenHigh, SUMHighClose, SUMOpenLow, SUMOpenClose;
            SUMHighLow = SUMOpenHigh = SUMHighClose = SUMOpenLow = SUMOpenClose = 0;
            foreach (JToken stock in stocks)
            {

                // Row layout read here: 0 date, 1 open, 2 high, 3 low, 5 close; index 4 is not
                // read.
                string dates = Convert.ToDateTime(stock[0]).ToString("MMMM dd, yyyy");
                decimal Open, High, Low, close;
                Open = Convert.ToDecimal(stock[1]);
                High = Convert.ToDecimal(stock[2]);
                Low = Convert.ToDecimal(stock[3]);
                close = Convert.ToDecimal(stock[5]);
                // Example: open 100, high 105, low 98, close 102 give HighLow 7, OpenHigh -5,
                // HighClose 3, OpenLow 2 and OpenClose -2.
                var HighLow = High - Low;
                var OpenHigh = Open - High;
                var HighClose = High - close;
                var OpenLow = Open - Low;
                var OpenClose = Open - close;
                SUMHighLow = SUMHighLow + HighLow;
                SUMOpenHigh = SUMOpenHigh + OpenHigh;
                SUMHighClose = SUMHighClose + HighClose;
                SUMOpenLow = SUMOpenLow + OpenLow;
                SUMOpenClose = SUMOpenClose + OpenClose;
                DailyDiffs.Add(new Account
                {
                    HighLow = High - Low,
                    OpenHigh = Open - High,
                    HighClose = High - close,
                    OpenLow = Open - Low,
                    OpenClose = Open - close,

                });

                // Prints date, open, low, the open-to-low move and that move times 1000 (2 becomes
                // 2000.00), then the unrounded high-low range.
                Console.WriteLine(dates + "      " + UptoTwoDecimalPoints(Open) + " - " + UptoTwoDecimalPoints(Low) + "    " + UptoTwoDecimalPoints(OpenLow) + "  " + UptoTwoDecimalPoints(OpenLow * 1000) + " " + HighLow);

            }
            Rank.Add(new Account
            {
                Scrip = scrips,
                SUMHighLow = SUMHighLow,
                SUMOpenHigh = SUMOpenHigh,
                SUMHighClose = SUMHighClose,
                SUMOpenLow = SUMOpenLow,
                SUMOpenClose = SUMOpenClose,
            });

        }

        /// <summary>
        /// Uses the current culture's decimal separator and rounds to two places, so 2.3456 gives
        /// 2.35 and 7 gives 7.00.
        /// </summary>
        public string UptoTwoDecimalPoints(decimal num)
        {

            return num.ToString("0.00");
        }



    }
}
