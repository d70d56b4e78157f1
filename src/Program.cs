using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;


namespace WEBAPI
{
    class Program
    {
        /// <summary>
        /// The address before /api/v3/... of every request: QUANDL_URL, else Quandl's own.
        /// </summary>
        public static string QuandlUrl => Environment.GetEnvironmentVariable("QUANDL_URL") ?? "https://www.quandl.com";

        /// <summary>
        /// No argument runs NewNarrow; NarrowRanging, NarrowRangingBackTest or Data [days] (-11 when
        /// left out) runs that class.
        /// </summary>
        static void Main(string[] args)
        {
            if (args.Length == 0)
            {
                new NewNarrow().FirstStep();
            }
            else if (args[0] == "NarrowRanging") new NarrowRanging().FirstStep();
            else if (args[0] == "NarrowRangingBackTest") new NarrowRangingBackTest().FirstStep();
            else if (args[0] == "Data") new Data().getDatafromAPI(args.Length > 1 ? int.Parse(args[1]) : -11);
        }
    }
}
