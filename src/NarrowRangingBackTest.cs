/*
 * Back-tests the narrow-range check over a fixed historical date window for a longer scrip list.
 * FirstStep adds the scrips, fetches each one through GetValuesForEachScrips and prints the
 * collected candidates. ProcessData treats the first row as the trigger day and keeps its high and
 * low; the rows after it form the comparison set, and the scrip becomes a candidate when the first
 * of those rows has the narrowest range. Each candidate carries that row's high, low and date plus
 * the trigger-day high and low.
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
    class NarrowRangingBackTest
    {
        /// <summary>
        /// Set by Iterate before each fetch; ProcessData copies it into the candidate's Scrip.
        /// </summary>
        public string Scrips;
        public int Daystominus = -12;

        public List<string> ScripList = new List<string>();
        public List<Data.Account> NarrowDays = new List<Data.Account>();
        public void FirstStep()
        {
            Console.WriteLine("Good Morning.!!!");
            AddScrips();
            Iterate();
            Result();            
            // Waits for Enter; no completion message is printed here.
            Console.ReadLine();
        }

        public void AddScrips()
        {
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
            ScripList.Add("TORNTPOWER");
            ScripList.Add("TATAGLOBAL");
            ScripList.Add("APOLLOTYRE");
            ScripList.Add("HINDPETRO");
            ScripList.Add("TATAMOTORS");
            ScripList.Add("HINDZINC");
            ScripList.Add("WIPRO");
            ScripList.Add("INFRATEL");
            ScripList.Add("COALINDIA");
            ScripList.Add("IGL");
            ScripList.Add("KPIT");
            ScripList.Add("CANBK");
            ScripList.Add("EXIDEIND"); 
            ScripList.Add("JETAIRWAYS");
            ScripList.Add("CHENNPETRO");
            ScripList.Add("SBIN");
            ScripList.Add("ITC");
            ScripList.Add("MOTHERSUMI");
            ScripList.Add("CANFINHOME");
            ScripList.Add("BERGEPAINT");
            ScripList.Add("ICICIBANK");
            ScripList.Add("JSWSTEEL");
            ScripList.Add("INDIANB");
            ScripList.Add("UJJIVAN");
            ScripList.Add("MARICO");
            ScripList.Add("BHARTIARTL");
            ScripList.Add("BPCL");
            ScripList.Add("ADANIPORTS");
            ScripList.Add("CADILAHC");
            ScripList.Add("GAIL");
            ScripList.Add("ICICIPRULI");
            ScripList.Add("YESBANK");
            ScripList.Add("MUTHOOTFIN");
            ScripList.Add("ARVIND");
            ScripList.Add("KAJARIACER");
            ScripList.Add("RELINFRA");
            ScripList.Add("RELCAPITAL");
        }

        public void Iterate()
        {
            foreach (string scrips in ScripList)
            {
                Scrips = scrips;
                GetValuesForEachScrips(scrips);
            }
        }

        /// <summary>
        /// Prints each candidate as three lines and a blank line: date and scrip, compared-day high
        /// and low, then trigger-day high and low.
        /// </summary>
        public void Result()
        {

            foreach (var res in NarrowDays)
            {
                Console.WriteLine(res.date + " " + res.Scrip);
                Console.WriteLine(res.High + " " + res.Low);
                Console.WriteLine(res.TrgHigh + " " + res.TrgLow);
                Console.WriteLine("");
            }
        }

        public void GetValuesForEachScrips(string scrips)
        {
            // Fixed dates, so every run requests the same window no matter when it runs.
            string StartDate = "2018-8-9";
            string EndDate = "2018-8-22";
            string ApiPath = string.Format(Program.QuandlUrl + "/api/v3/datasets/NSE/{0}.json?api_key=YOUR_API_KEY&start_date={1}&end_date={2}", scrips, StartDate, EndDate);
            WebRequest request = WebRequest.Create(ApiPath);
            using WebResponse response = request.GetResponse();
            using StreamReader sr = new StreamReader(response.GetResponseStream());
            string responseText = sr.ReadToEnd();
            ProcessData(responseText);


        }


        public void ProcessData(string responseText)
        {
            // Each data row is an array with the date at 0, high at 2 and low at 3; open and close
            // are not read.
            JToken results = JsonConvert.DeserializeObject<JObject>(responseText).First.First;
            JToken stocks = results["data"];
            List<decimal> ListOfDiff = new List<decimal>();
            decimal High = 0, Low = 0, diff = 0;
            // pastTriggerDay becomes true after the first row. candidateSaved becomes true once
            // the first compared row has been saved.
            bool pastTriggerDay = false,candidateSaved = false;
            decimal TrgHigh=0, TrgLow = 0;

            string dates = "";
            decimal finalHigh=0, finalLow=0;
            string finalDate="";

            foreach (JToken stock in stocks)
            {
                // dates, High and Low are overwritten on every row; the values that are kept live
                // in finalHigh, finalLow and finalDate.
                dates = Convert.ToDateTime(stock[0]).ToString("MMMM dd, yyyy");
                High = Convert.ToDecimal(stock[2]);
                Low = Convert.ToDecimal(stock[3]);
                diff = High - Low;

                if (pastTriggerDay)
                {
                    // The trigger day's range never enters ListOfDiff, so index 0 is the second
                    // row.
                    ListOfDiff.Add(diff);
                    // Only the first compared row is saved; later rows leave the saved values
                    // alone.
                    if (!candidateSaved) {
                        finalHigh = High;
                        finalLow = Low;
                        finalDate = dates;
                    }
                    candidateSaved = true;
                }
                else
                {
                    // This branch runs only for the first row, because pastTriggerDay is set to true
                    // immediately after.
                    TrgHigh = High;
                    TrgLow = Low;                    
                }

                pastTriggerDay = true;
                
            }

            // Fewer than two rows leave ListOfDiff empty, and IndexOfMin throws. Example: ranges 4
            // (trigger), 2, 3, 5 give the list [2, 3, 5] and index 0, so the scrip is added.
            int result = IndexOfMin(ListOfDiff);
            if (result == 0)
            {
                // diff is the compared day's range, not the trigger day's.
                NarrowDays.Add(new Data.Account
                {
                    High = finalHigh,
                    Low = finalLow,
                    diff = finalHigh - finalLow,
                    Scrip = Scrips,
                    date = finalDate,
                    TrgHigh = TrgHigh,
                    TrgLow = TrgLow
                });

            }

        }


        /// <summary>
        /// Returns the earliest position of the smallest value; [2, 3, 2] returns 0.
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
