/*
 * Creates a chart object from an indicator key by matching the key against fixed strings in a
 * switch. Several keys are aliases for the same chart class. Any key that is not listed gives
 * null, so callers must check the result before they call InitParameter or Compute on it.
 */
namespace MatchTrader.Frame.Core.Klines
{
    /// <summary>
    /// Maps an indicator key to a new chart instance; each call returns a fresh object.
    /// </summary>
    public class ChartFactory
    {
        /// <summary>
        /// 获取图形
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public static ChartBase ProduceChart(string name)
        {
            // Stays null unless one of the cases below matches.
            ChartBase chart = null;
            // String matching is exact and case-sensitive, so for example "macd" finds no case. A
            // null name also falls through to the default branch.
            switch (name)
            {
                case "Minute":
                    chart = new Charts.MinuteChart();
                    break;
                case "KChart":
                    chart = new Charts.KChart();
                    break;
                case "MA": chart = new Charts.MAChart(); break;
                case "ADX": chart = new Charts.ADXChart(); break;
                // Bands and BOLL are two keys for the same BandChart class, so both give an
                // identical chart.
                case "Bands":
                case "BOLL": chart = new Charts.BandChart(); break;
                case "StdDev": chart = new Charts.StdDevChart(); break;
                case "SAR": chart = new Charts.SARChart(); break;
                case "Env": chart = new Charts.EnvChart(); break;
                case "ASI": chart = new Charts.ASIChart(); break;
                case "MassIndex": chart = new Charts.MassIndexChart(); break;
                case "W_AD": chart = new Charts.W_ADChart(); break;
                case "ATR": chart = new Charts.ATRChart(); break;
                case "CHV": chart = new Charts.CHVChart(); break;
                // Both spellings of the key build a DemChart.
                case "Dem":
                case "DEM": chart = new Charts.DemChart(); break;
                case "DPO": chart = new Charts.DPOChart(); break;
                case "Bars": chart = new Charts.BarsChart(); break;
                case "Bulls": chart = new Charts.BullsChart(); break;
                case "Momentum": chart = new Charts.MomentumChart(); break;
                case "MACD": chart = new Charts.MACDChart(); break;
                case "OsMA": chart = new Charts.OsMAChart(); break;
                case "ROC": chart = new Charts.ROCChart(); break;
                case "RSI": chart = new Charts.RSIChart(); break;
                case "RVI": chart = new Charts.RVIChart(); break;
                case "Stoch": chart = new Charts.StochChart(); break;
                case "WPR":chart = new Charts.WPRChart();break;
                case "CCI": chart = new Charts.CCIChart(); break;
                case "AC":chart = new Charts.ACChart();break;
                case "Alligator": chart = new Charts.AlligatorChart(); break;
                case "Awesome": chart = new Charts.AwesomeChart(); break;
                case "KDJ": chart = new Charts.KDJChart(); break;
                // Vol and VOL build the bar volume chart, while MVol below builds the separate
                // minute volume chart.
                case "Vol":
                case "VOL":
                    chart = new Charts.VolChart(); 
                    break;
                case "MVol":
                    chart = new Charts.MVolChart();
                    break;
                // Unknown names are not reported here; the null result is the only signal.
                default:
            		break;
            }
            // Each call builds a new object, so two calls with the same key return independent
            // charts that share no buffers or results.
            return chart;
        }
    }
}
