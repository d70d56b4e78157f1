using System;
using System.Collections.Generic;
using System.Collections;
using System.Net;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace WEBAPI
{
    /// <summary>
    /// Same narrow-range test over a fixed date window. The first returned row is kept aside as the
    /// trigger day and excluded from the comparison.
    /// </summary>
    class NarrowRangingBackTest
    {
        public string Scrips;
        /// <summary>
        /// Unused here, because GetValuesForEachScrips uses hard-coded start and end dates.
        /// </summary>
        public int Daystominus = -12;

        public List<string> Obj = new List<string>();
        public List<Data.Account> Ob = new List<Data.Account>();
        public void FirstStep()
        {
            Console.WriteLine("Good Morning.!!!");
            AddScrips();
            Iterate();
            Result();            
            Console.ReadLine();
        }

        public void AddScrips()
        {
            Obj.Add("JINDALSTEL");
            Obj.Add("OIL");
            Obj.Add("ADANIENT");
            Obj.Add("INFIBEAM");
            Obj.Add("VGUARD");
            Obj.Add("DLF");
            Obj.Add("VEDL");
            Obj.Add("PETRONET");
            Obj.Add("HINDALCO");
            Obj.Add("AMBUJACEM");
            Obj.Add("TORNTPOWER");
            Obj.Add("TATAGLOBAL");
            Obj.Add("APOLLOTYRE");
            Obj.Add("HINDPETRO");
            Obj.Add("TATAMOTORS");
            Obj.Add("HINDZINC");
            Obj.Add("WIPRO");
            Obj.Add("INFRATEL");
            Obj.Add("COALINDIA");
            Obj.Add("IGL");
            Obj.Add("KPIT");
            Obj.Add("CANBK");
            Obj.Add("EXIDEIND"); 
            Obj.Add("JETAIRWAYS");
            Obj.Add("CHENNPETRO");
            Obj.Add("SBIN");
            Obj.Add("ITC");
            Obj.Add("MOTHERSUMI");
            Obj.Add("CANFINHOME");
            Obj.Add("BERGEPAINT");
            Obj.Add("ICICIBANK");
            Obj.Add("JSWSTEEL");
            Obj.Add("INDIANB");
            Obj.Add("UJJIVAN");
            Obj.Add("MARICO");
            Obj.Add("BHARTIARTL");
            Obj.Add("BPCL");
            Obj.Add("ADANIPORTS");
            Obj.Add("CADILAHC");
            Obj.Add("GAIL");
            Obj.Add("ICICIPRULI");
            Obj.Add("YESBANK");
            Obj.Add("MUTHOOTFIN");
            Obj.Add("ARVIND");
            Obj.Add("KAJARIACER");
            Obj.Add("RELINFRA");
            Obj.Add("RELCAPITAL");
        }

        public void Iterate()
        {
            foreach (string scrips in Obj)
            {
                Scrips = scrips;
                GetValuesForEachScrips(scrips);
            }
        }

        public void Result()
        {

            foreach (var res in Ob)
            {
                Console.WriteLine(res.date + " " + res.Scrip);
                Console.WriteLine(res.High + " " + res.Low);
                Console.WriteLine(res.TrgHigh + " " + res.TrgLow);
                Console.WriteLine("");
            }
        }

        public void GetValuesForEachScrips(string scrips)
        {
            // A fixed window makes every run query the same historical period regardless of
            // today's date.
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
            JToken results = JsonConvert.DeserializeObject<JObject>(responseText).First.First;
            JToken stocks = results["data"];
            List<decimal> ListOfDiff = new List<decimal>();
            decimal High = 0, Low = 0, diff = 0;
            // injectdata becomes true after the first row. isFirstrecord, despite its name,
            // becomes true once the first compared row has been saved.
            bool injectdata = false,isFirstrecord = false;
            decimal TrgHigh=0, TrgLow = 0;

            string dates = "";
            decimal finalHigh=0, finalLow=0;
            string finalDate="";

            foreach (JToken stock in stocks)
            {
                dates = Convert.ToDateTime(stock[0]).ToString("MMMM dd, yyyy");
                High = Convert.ToDecimal(stock[2]);
                Low = Convert.ToDecimal(stock[3]);
                diff = High - Low;

                // Row 0 supplies TrgHigh and TrgLow only. Rows 1 onward are ranged, and row 1 is
                // the candidate narrow day.
                if (injectdata)
                {
                    ListOfDiff.Add(diff);
                    if (!isFirstrecord) {
                        finalHigh = High;
                        finalLow = Low;
                        finalDate = dates;
                    }
                    isFirstrecord = true;
                }
                else
                {
                    // This branch runs only for the first row, because injectdata is set to true
                    // immediately after.
                    TrgHigh = High;
                    TrgLow = Low;                    
                }

                injectdata = true;
                
            }

            // With one row or none, ListOfDiff is empty and IndexOfMin throws.
            int result = IndexOfMin(ListOfDiff);
            // Index 0 means the second returned row, the first one after the trigger day, had the
            // narrowest range.
            if (result == 0)
            {
                Ob.Add(new Data.Account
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
