using Newtonsoft.Json;
using Newtonsoft.Json.Linq;


namespace WEBAPI
{
    class Program
    {
        /// <summary>
        /// Only NewNarrow runs; the other analysis classes are not started from here.
        /// </summary>
        static void Main(string[] args)
        {
            NewNarrow dd = new NewNarrow();
            dd.FirstStep();
        }
    }
}
