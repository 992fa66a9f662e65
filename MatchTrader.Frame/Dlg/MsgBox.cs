using System;
using System.Drawing;
using System.Windows.Forms;

namespace MatchTrader.Frame.Dlg
{
    /// <summary>
    /// 消息框：按 MsgBoxType 显示图标，确定按钮总是显示，取消按钮仅在 cancelText 非空时显示
    /// </summary>
    public static class MsgBox
    {
        /// <summary>
        /// Shows a modal dialog and returns OK or Cancel. The dialog form is named "MsgBox" and
        /// titled "提示" whatever the type, so it can be found in Application.OpenForms.
        /// </summary>
        public static DialogResult Show(string text, MsgBoxType type, string okText, string cancelText)
        {
            using (MsgBoxForm form = new MsgBoxForm(text, type, okText, cancelText))
            {
                return form.ShowDialog();
            }
        }

        private class MsgBoxForm : Form
        {
            public MsgBoxForm(string text, MsgBoxType type, string okText, string cancelText)
            {
                bool hasCancel = !string.IsNullOrEmpty(cancelText);

                this.Name = "MsgBox";
                this.Text = "提示";
                this.FormBorderStyle = FormBorderStyle.FixedDialog;
                this.StartPosition = FormStartPosition.CenterScreen;
                this.MaximizeBox = false;
                this.MinimizeBox = false;
                this.ShowInTaskbar = false;
                this.ShowIcon = false;
                this.AutoScaleMode = AutoScaleMode.None;

                PictureBox pictureBox_icon = new PictureBox();
                pictureBox_icon.Name = "pictureBox_icon";
                pictureBox_icon.Location = new Point(16, 16);
                pictureBox_icon.Size = new Size(32, 32);
                pictureBox_icon.SizeMode = PictureBoxSizeMode.CenterImage;
                pictureBox_icon.Image = GetIcon(type).ToBitmap();

                Label label_text = new Label();
                label_text.Name = "label_text";
                label_text.AutoSize = true;
                label_text.MaximumSize = new Size(320, 0);
                label_text.Location = new Point(60, 20);
                label_text.Text = text ?? "";

                Button button_ok = new Button();
                button_ok.Name = "button_ok";
                button_ok.Text = string.IsNullOrEmpty(okText) ? "确定" : okText;
                button_ok.Size = new Size(75, 23);
                button_ok.DialogResult = DialogResult.OK;

                Button button_cancel = null;
                if (hasCancel)
                {
                    button_cancel = new Button();
                    button_cancel.Name = "button_cancel";
                    button_cancel.Text = cancelText;
                    button_cancel.Size = new Size(75, 23);
                    button_cancel.DialogResult = DialogResult.Cancel;
                }

                this.Controls.Add(pictureBox_icon);
                this.Controls.Add(label_text);
                this.Controls.Add(button_ok);
                if (button_cancel != null)
                {
                    this.Controls.Add(button_cancel);
                }

                // Size the dialog around the text, with the buttons right-aligned below it.
                Size textSize = label_text.GetPreferredSize(new Size(320, 0));
                int contentBottom = Math.Max(pictureBox_icon.Bottom, label_text.Top + textSize.Height);
                int buttonsWidth = hasCancel ? 75 * 2 + 8 : 75;
                int width = Math.Max(Math.Max(60 + textSize.Width + 16, buttonsWidth + 32), 240);
                int buttonTop = contentBottom + 16;

                if (button_cancel != null)
                {
                    button_cancel.Location = new Point(width - 16 - 75, buttonTop);
                    button_ok.Location = new Point(button_cancel.Left - 8 - 75, buttonTop);
                }
                else
                {
                    button_ok.Location = new Point(width - 16 - 75, buttonTop);
                }

                this.ClientSize = new Size(width, buttonTop + 23 + 12);
                this.AcceptButton = button_ok;
                // Esc closes with Cancel, or with OK when there is no cancel button.
                this.CancelButton = button_cancel != null ? button_cancel : button_ok;
            }

            private static Icon GetIcon(MsgBoxType type)
            {
                switch (type)
                {
                    case MsgBoxType.Error:
                        return SystemIcons.Error;
                    case MsgBoxType.Warning:
                        return SystemIcons.Warning;
                    case MsgBoxType.Question:
                        return SystemIcons.Question;
                    default:
                        return SystemIcons.Information;
                }
            }
        }
    }
}
