/*
 * Declares Analyze, whose Calculate method has an empty body, and AccountAnalyze, a holder for six
 * settable decimal price levels.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace WEBAPI
{
    class Analyze
    {
        public void Calculate() {



        }
    }

    public class AccountAnalyze {
        public decimal TradingHigh { get; set; }
        public decimal TradingLow { get; set; }
        public decimal ProbableHigh { get; set; }
        public decimal ProbableLow { get; set; }
        public decimal BullsHigh { get; set; }
        public decimal BearsLow { get; set; }
    }
}
