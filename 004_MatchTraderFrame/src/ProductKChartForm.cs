using System.Drawing;
using System.Windows.Forms;

namespace MatchTrader.Frame
{
    /// <summary>
    /// K线图视图（图表内容待实现，暂为空视图）
    /// </summary>
    public class ProductKChartForm : FormFrame
    {
        public ProductKChartForm()
        {
            this.AutoScaleMode = AutoScaleMode.None;
            this.BackColor = Color.Black;
            this.ClientSize = new Size(600, 400);
            this.Name = "ProductKChartForm";
            this.Text = "K线图";
        }

        public bool IsActive
        {
            get;
            set;
        }

        public override void Fresh()
        {
        }
    }
}
