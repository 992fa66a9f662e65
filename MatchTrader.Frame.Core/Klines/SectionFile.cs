/*
 * Holds one main list of strings plus any number of further string lists.
 */
using System.Collections.Generic;

namespace MatchTrader.Frame.Core.Klines
{
    public class SectionFile
    {
        public List<string> MainSection { get; set; }

        public List<List<string>> OtherSections { get; set; }


    }
}
