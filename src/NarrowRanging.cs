/*
 * Flags scrips whose first row in an eleven-day price window has the narrowest high-low range of
 * that window. FirstStep runs AddScrips, Iterate and Result in that order; Iterate fetches each
 * scrip's rows, and ProcessData appends a candidate Account to NarrowDays when the first row's
 * range is the minimum. Result prints the candidates and writes those with an open above 100 to a
 * CSV file, then the program waits for Enter.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Net;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace WEBAPI
{
    class NarrowRanging
    {

        public string Scrips;
        /// <summary>
        /// Added to now to get the start date, so -11 reaches eleven calendar days back to today.
        /// </summary>
        public int Daystominus = -11;

        public List<string> ScripList = new List<string>();
        public List<Data.Account> NarrowDays = new List<Data.Account>();

        public void FirstStep()
        {
            Console.WriteLine("Good Morning.!!!");
            AddScrips();
            Iterate();
            Result();
            Console.WriteLine("Completed.!!!");
            Console.ReadLine();
        }

        public void AddScrips()
        {
            ScripList.Add("PFC");
            
        }

        public void Iterate()
        {
            foreach (string scrips in ScripList)
            {
                // ProcessData labels candidates with this field, so it must be set before each
                // fetch.
                Scrips = scrips;
                GetValuesForEachScrips(scrips);
            }
        }

        public void Result() {

            foreach (var res in NarrowDays) {
                Console.WriteLine(res.date + " " + res.Scrip);
                Console.WriteLine(res.High + " " + res.Low);
                Console.WriteLine("");
            }

            // A StreamWriter opened with only a path overwrites the file on each run.
            using (var w = new StreamWriter(@"C:\Users\someuser\Documents\Visual Studio 2015\Projects\WEBAPI\WebProject\netflix-stock-price.csv"))
            {
                int x = 0;
                foreach (var res in NarrowDays) {
                    if (res.Open > 100) {
                        // Dates in the file are today plus x, and x grows only for written rows,
                        // so the first line gets today and the next gets tomorrow; they are not
                        // the candidate's own date.
                        string start = DateTime.Today.AddDays(x).ToString("yyyy-M-d");

                        var line = string.Format("{0},{1},{2},{3},{4},{5}", start, res.Open, res.High, res.Low, res.Close, res.Scrip);
                        w.WriteLine(line);
                        w.Flush();
                        x++;
                        
                    }
                    
                }
            }
        }

        public void GetValuesForEachScrips(string scrips)
        {
            DateTime dateTime = DateTime.Now;
            string StartDate = dateTime.AddDays(Daystominus).ToString("yyyy-M-d");
            string EndDate = dateTime.ToString("yyyy-M-d");
            string ApiPath = string.Format(Program.QuandlUrl + "/api/v3/datasets/NSE/{0}.json?api_key=YOUR_API_KEY&start_date={1}&end_date={2}", scrips, StartDate, EndDate);
            WebRequest request = WebRequest.Create(ApiPath);
            using WebResponse response = request.GetResponse();
            using StreamReader sr = new StreamReader(response.GetResponseStream());
            string responseText = sr.ReadToEnd();
            ProcessData(responseText);


        }

        public void ProcessData(string responseText)
        {
            // First.First is the value of the root object's first property; each data row is an
            // array with 0 date, 1 open, 2 high, 3 low and 5 close.
            JToken results = JsonConvert.DeserializeObject<JObject>(responseText).First.First;
            JToken stocks = results["data"];
            List<decimal> ListOfDiff = new List<decimal>();
            decimal diff = 0;
            bool isFirstrecord = true;
            decimal Open=0, High=0, Low=0, Close=0;

            string dates = "";

            foreach (JToken stock in stocks)
            {
                string date = Convert.ToDateTime(stock[0]).ToString("MMMM dd, yyyy");
                decimal open = Convert.ToDecimal(stock[1]);
                decimal high = Convert.ToDecimal(stock[2]);
                decimal low = Convert.ToDecimal(stock[3]);
                decimal close = Convert.ToDecimal(stock[5]);
                diff = high - low;
                ListOfDiff.Add(diff);
                Console.WriteLine(date + " " + Scrips + " " + diff);


                // Only the first row's prices and date are kept for the candidate; later rows only
                // add their range to ListOfDiff.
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

            // An empty data array makes IndexOfMin throw. Example: ranges [1.5, 2, 1.8] give 0 and
            // a candidate, while [2, 1.5, 1.8] give 1 and none.
            int result = IndexOfMin(ListOfDiff);
            if (result == 0)
            {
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
        /// Returns the position of the smallest value; the strict &lt; keeps the earliest one on
        /// ties, so [3, 5, 3] returns 0 and [5, 3, 3] returns 1.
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
    }
}
