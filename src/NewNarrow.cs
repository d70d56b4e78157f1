/*
 * Finds scrips whose first row, in a window of exactly seven trading rows, has the narrowest
 * high-low range. FirstStep first calls check7days, which tunes the shared Daystominus offset
 * until a PFC request returns seven rows. GetValuesForEachScrips then reuses that offset for every
 * scrip, so the calibration must come before Iterate. ProcessData keeps the first row's prices and
 * adds a candidate to NarrowDays when that row's range is the minimum, and Result prints the
 * candidates that pass a price filter.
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
    class NewNarrow
    {
        public List<string> ScripList = new List<string>();
        /// <summary>
        /// Starting offset of seven days back; check7days changes it, and every later fetch reads
        /// the changed value.
        /// </summary>
        public int Daystominus = -7;
        /// <summary>
        /// Iterate sets this field before each fetch so ProcessData can label candidates.
        /// </summary>
        public string Scrips;
        public List<Data.Account> NarrowDays = new List<Data.Account>();

        public void check7days() {
            // This local shadows the Scrips field, so the calibration request always uses PFC and
            // leaves the field unchanged.
            string Scrips = "PFC";
            DateTime dateTime = DateTime.Now;
            string StartDate = dateTime.AddDays(Daystominus).ToString("yyyy-M-d");
            string EndDate = dateTime.ToString("yyyy-M-d");
            string ApiPath = string.Format(Program.QuandlUrl + "/api/v3/datasets/NSE/{0}.json?api_key=YOUR_API_KEY&start_date={1}&end_date={2}", Scrips, StartDate, EndDate);
            WebRequest request = WebRequest.Create(ApiPath);
            using WebResponse response = request.GetResponse();
            using StreamReader sr = new StreamReader(response.GetResponseStream());
            string responseText = sr.ReadToEnd();
            JToken results = JsonConvert.DeserializeObject<JObject>(responseText).First.First;
            JToken stocks = results["data"];
            // Count of rows returned for the current window; Console.Write prints it without a
            // newline on each attempt.
            int tradingDays = stocks.Count();
            Console.Write(tradingDays);
            if (tradingDays != 7)
            {
                // Shifts the start by the shortfall and retries: 5 rows at -7 give -9, and 8 rows
                // give -6. The recursion stops only once exactly seven rows come back.
                Daystominus = Daystominus - (7 - tradingDays);
                check7days();
            }
        }

        public void FirstStep()
        {
            Console.WriteLine("Good Morning.!!!");
            check7days();
            // AddScrips appends, so calling FirstStep twice on one instance would list each scrip
            // twice.
            AddScrips();
            Iterate();
            Result();
            Console.WriteLine("Completed.!!!");
            Console.ReadLine();
        }

        public void AddScrips()
        {
            ScripList.Add("IDFC");
            ScripList.Add("IDEA");
            ScripList.Add("CGPOWER");
            ScripList.Add("IDBI");
            ScripList.Add("TATAPOWER");
            ScripList.Add("DISHTV");
            ScripList.Add("BALRAMCHIN");
            ScripList.Add("NATIONALUM");
            ScripList.Add("NBCC");
            ScripList.Add("BHEL");
            ScripList.Add("JISLJALEQS");
            ScripList.Add("SAIL");
            ScripList.Add("MRPL");
            ScripList.Add("FEDERALBNK");
            ScripList.Add("ORIENTBANK");
            ScripList.Add("PFC");
            ScripList.Add("PNB");
            ScripList.Add("PTC");
            ScripList.Add("UNIONBANK");
            ScripList.Add("BANKINDIA");
            ScripList.Add("PCJEWELLER");
            ScripList.Add("MANAPPURAM");
            ScripList.Add("NCC");
            ScripList.Add("NMDC");
            ScripList.Add("GRANULES");
            ScripList.Add("RECLTD");
            ScripList.Add("GSFC");
            ScripList.Add("INDIACEM");
            ScripList.Add("BEL");
            ScripList.Add("KTKBANK");
            ScripList.Add("ENGINERSIN");
            ScripList.Add("ASHOKLEY");
            ScripList.Add("EQUITAS");
            ScripList.Add("TATAMTRDVR");
            ScripList.Add("BANKBARODA");
            ScripList.Add("IOC");
            ScripList.Add("CASTROLIND");
            ScripList.Add("NTPC");
            ScripList.Add("ONGC");
            ScripList.Add("DCBBANK");
            ScripList.Add("POWERGRID");
            ScripList.Add("IRB");

            ScripList.Add("JINDALSTEL");
            ScripList.Add("OIL");
            ScripList.Add("ADANIENT");
            ScripList.Add("INFIBEAM");
            ScripList.Add("VGUARD");
            ScripList.Add("DLF");
            ScripList.Add("VEDL");
            ScripList.Add("PETRONET");
            ScripList.Add("HINDALCO");
            ScripList.Add("AMBUJACEM");


        }

        public void Iterate()
        {
            foreach (string scrips in ScripList)
            {
                Scrips = scrips;
                GetValuesForEachScrips(scrips);
            }
        }

        public void GetValuesForEachScrips(string scrips)
        {
            DateTime dateTime = DateTime.Now;
            // Every scrip uses the same offset, so each window spans the calendar days found to
            // give seven PFC rows; another scrip may return a different count.
            string StartDate = dateTime.AddDays(Daystominus).ToString("yyyy-M-d");
            string EndDate = dateTime.ToString("yyyy-M-d");
            string ApiPath = string.Format(Program.QuandlUrl + "/api/v3/datasets/NSE/{0}.json?api_key=YOUR_API_KEY&start_date={1}&end_date={2}", scrips, StartDate, EndDate);

            WebRequest request = WebRequest.Create(ApiPath);
            using WebResponse response = request.GetResponse();
            using StreamReader sr = new StreamReader(response.GetResponseStream());
            string responseText = sr.ReadToEnd();
            ProcessData(responseText);


        }

        /// <summary>
        /// Returns the earliest index of the smallest value and throws on null or empty input; [4,
        /// 1, 1] returns 1.
        /// </summary>
        public static int IndexOfMin(IList<decimal> self)
        {
            if (self == null)
            {
                throw new ArgumentNullException("self");
            }

            if (self.Count == 0)
            {
                throw new ArgumentException("List is empty.", "self");
            }

            decimal min = self[0];
            int minIndex = 0;

            for (int i = 1; i < self.Count; ++i)
            {
                if (self[i] < min)
                {
                    min = self[i];
                    minIndex = i;
                }
            }

            return minIndex;
        }

        public void ProcessData(string responseText)
        {
            JToken results = JsonConvert.DeserializeObject<JObject>(responseText).First.First;
            JToken stocks = results["data"];
            List<decimal> ListOfDiff = new List<decimal>();
            decimal diff = 0;
            bool isFirstrecord = true;
            decimal Open = 0, High = 0, Low = 0, Close = 0;

            string dates = "";

            foreach (JToken stock in stocks)
            {
                // Each data row is an array with 0 date, 1 open, 2 high, 3 low and 5 close.
                string date = Convert.ToDateTime(stock[0]).ToString("MMMM dd, yyyy");
                decimal open = Convert.ToDecimal(stock[1]);
                decimal high = Convert.ToDecimal(stock[2]);
                decimal low = Convert.ToDecimal(stock[3]);
                decimal close = Convert.ToDecimal(stock[5]);
                diff = high - low;
                // Every row's range goes into ListOfDiff, including the first, whose position is
                // 0.
                ListOfDiff.Add(diff);


                // Only the first row's prices and date are kept for the candidate.
                if (isFirstrecord)
                {
                    Open = open;
                    High = high;
                    Low = low;
                    Close = close;
                    dates = date;
                }
                isFirstrecord = false;
            }

            // An empty data array makes IndexOfMin throw. Example: ranges [1.2, 1.5, 1.3] give 0,
            // so the scrip is added; a tie with a later row still gives 0.
            int result = IndexOfMin(ListOfDiff);
            if (result == 0)
            {
                // diff is the first row's range, High minus Low.
                NarrowDays.Add(new Data.Account
                {
                    Open = Open,
                    High = High,
                    Low = Low,
                    Close = Close,
                    diff = High - Low,
                    Scrip = Scrips,
                    date = dates
                });

            }

        }

        /// <summary>
        /// For each candidate that passes the filter, prints date, scrip and range, then high and
        /// low, then a blank line.
        /// </summary>
        public void Result()
        {
            foreach (var res in NarrowDays)
            {
                // Only candidates whose first-day high is at most 120 are printed; the rest stay
                // in NarrowDays without output.
                if (res.High <= 120) {
                    Console.WriteLine(res.date + " " + res.Scrip+ " "+ (res.High - res.Low));
                    Console.WriteLine(res.High + " " + res.Low);
                    Console.WriteLine("");
                }

            }
        }


    }
}
