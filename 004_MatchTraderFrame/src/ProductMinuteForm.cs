using System.Drawing;
using System.Windows.Forms;

namespace MatchTrader.Frame
{
    /// <summary>
    /// 分时图视图（图表内容待实现，暂为空视图）
    /// </summary>
    public class ProductMinuteForm : FormFrame
    {
        public ProductMinuteForm()
        {
            this.AutoScaleMode = AutoScaleMode.None;
            this.BackColor = Color.Black;
            this.ClientSize = new Size(600, 400);
            this.Name = "ProductMinuteForm";
            this.Text = "分时图";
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
