namespace MatchTrader.Frame
{
    partial class BankSignDetailForm2
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.comboBox_type = new System.Windows.Forms.ComboBox();
            this.label2 = new System.Windows.Forms.Label();
            this.comboBox_bank = new System.Windows.Forms.ComboBox();
            this.label3 = new System.Windows.Forms.Label();
            this.label_BankUserName = new System.Windows.Forms.Label();
            this.label_phone = new System.Windows.Forms.Label();
            this.textBox_bankNo = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.button_do = new System.Windows.Forms.Button();
            this.button_cancel = new System.Windows.Forms.Button();
            this.textBox_pwd = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.label_phoneContent = new System.Windows.Forms.Label();
            this.comboBox_city = new System.Windows.Forms.ComboBox();
            this.comboBox_province = new System.Windows.Forms.ComboBox();
            this.label_bankDetail = new System.Windows.Forms.Label();
            this.textBox_BankDetail = new System.Windows.Forms.TextBox();
            this.label7 = new System.Windows.Forms.Label();
            this.button_tip = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(15, 13);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(65, 12);
            this.label1.TabIndex = 3;
            this.label1.Text = "签约类型：";
            // 
            // comboBox_type
            // 
            this.comboBox_type.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBox_type.FormattingEnabled = true;
            this.comboBox_type.Location = new System.Drawing.Point(93, 9);
            this.comboBox_type.Name = "comboBox_type";
            this.comboBox_type.Size = new System.Drawing.Size(149, 20);
            this.comboBox_type.TabIndex = 4;
            this.comboBox_type.SelectedIndexChanged += new System.EventHandler(this.comboBox_type_SelectedIndexChanged);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(15, 45);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(65, 12);
            this.label2.TabIndex = 5;
            this.label2.Text = "选择银行：";
            // 
            // comboBox_bank
            // 
            this.comboBox_bank.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBox_bank.FormattingEnabled = true;
            this.comboBox_bank.Location = new System.Drawing.Point(93, 41);
            this.comboBox_bank.Name = "comboBox_bank";
            this.comboBox_bank.Size = new System.Drawing.Size(149, 20);
            this.comboBox_bank.TabIndex = 6;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(15, 109);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(65, 12);
            this.label3.TabIndex = 7;
            this.label3.Text = "户主姓名：";
            // 
            // label_BankUserName
            // 
            this.label_BankUserName.AutoSize = true;
            this.label_BankUserName.Location = new System.Drawing.Point(93, 109);
            this.label_BankUserName.Name = "label_BankUserName";
            this.label_BankUserName.Size = new System.Drawing.Size(11, 12);
            this.label_BankUserName.TabIndex = 8;
            this.label_BankUserName.Text = "-";
            // 
            // label_phone
            // 
            this.label_phone.AutoSize = true;
            this.label_phone.Location = new System.Drawing.Point(15, 141);
            this.label_phone.Name = "label_phone";
            this.label_phone.Size = new System.Drawing.Size(65, 12);
            this.label_phone.TabIndex = 9;
            this.label_phone.Text = "手机号码：";
            // 
            // textBox_bankNo
            // 
            this.textBox_bankNo.Location = new System.Drawing.Point(93, 73);
            this.textBox_bankNo.Name = "textBox_bankNo";
            this.textBox_bankNo.Size = new System.Drawing.Size(149, 21);
            this.textBox_bankNo.TabIndex = 7;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(15, 77);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(65, 12);
            this.label4.TabIndex = 11;
            this.label4.Text = "银行卡号：";
            // 
            // button_do
            // 
            this.button_do.Location = new System.Drawing.Point(58, 265);
            this.button_do.Name = "button_do";
            this.button_do.Size = new System.Drawing.Size(75, 23);
            this.button_do.TabIndex = 13;
            this.button_do.Text = "签约";
            this.button_do.UseVisualStyleBackColor = true;
            this.button_do.Click += new System.EventHandler(this.button_do_Click);
            // 
            // button_cancel
            // 
            this.button_cancel.Location = new System.Drawing.Point(156, 265);
            this.button_cancel.Name = "button_cancel";
            this.button_cancel.Size = new System.Drawing.Size(75, 23);
            this.button_cancel.TabIndex = 14;
            this.button_cancel.Text = "取消";
            this.button_cancel.UseVisualStyleBackColor = true;
            this.button_cancel.Click += new System.EventHandler(this.button_cancel_Click);
            // 
            // textBox_pwd
            // 
            this.textBox_pwd.Location = new System.Drawing.Point(93, 234);
            this.textBox_pwd.Name = "textBox_pwd";
            this.textBox_pwd.PasswordChar = '*';
            this.textBox_pwd.Size = new System.Drawing.Size(149, 21);
            this.textBox_pwd.TabIndex = 9;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(15, 238);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(65, 12);
            this.label5.TabIndex = 15;
            this.label5.Text = "登录密码：";
            // 
            // label_phoneContent
            // 
            this.label_phoneContent.AutoSize = true;
            this.label_phoneContent.Location = new System.Drawing.Point(93, 141);
            this.label_phoneContent.Name = "label_phoneContent";
            this.label_phoneContent.Size = new System.Drawing.Size(11, 12);
            this.label_phoneContent.TabIndex = 16;
            this.label_phoneContent.Text = "-";
            // 
            // comboBox_city
            // 
            this.comboBox_city.FormattingEnabled = true;
            this.comboBox_city.Location = new System.Drawing.Point(189, 169);
            this.comboBox_city.Name = "comboBox_city";
            this.comboBox_city.Size = new System.Drawing.Size(81, 20);
            this.comboBox_city.TabIndex = 23;
            // 
            // comboBox_province
            // 
            this.comboBox_province.FormattingEnabled = true;
            this.comboBox_province.Location = new System.Drawing.Point(93, 169);
            this.comboBox_province.Name = "comboBox_province";
            this.comboBox_province.Size = new System.Drawing.Size(89, 20);
            this.comboBox_province.TabIndex = 22;
            this.comboBox_province.SelectedIndexChanged += new System.EventHandler(this.comboBox_province_SelectedIndexChanged);
            // 
            // label_bankDetail
            // 
            this.label_bankDetail.AutoSize = true;
            this.label_bankDetail.Location = new System.Drawing.Point(15, 173);
            this.label_bankDetail.Name = "label_bankDetail";
            this.label_bankDetail.Size = new System.Drawing.Size(83, 12);
            this.label_bankDetail.TabIndex = 21;
            this.label_bankDetail.Text = "开户行省/市：";
            // 
            // textBox_BankDetail
            // 
            this.textBox_BankDetail.Location = new System.Drawing.Point(93, 202);
            this.textBox_BankDetail.Name = "textBox_BankDetail";
            this.textBox_BankDetail.Size = new System.Drawing.Size(149, 21);
            this.textBox_BankDetail.TabIndex = 26;
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(15, 206);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(65, 12);
            this.label7.TabIndex = 27;
            this.label7.Text = "支行信息：";
            // 
            // button_tip
            // 
            this.button_tip.Location = new System.Drawing.Point(249, 203);
            this.button_tip.Name = "button_tip";
            this.button_tip.Size = new System.Drawing.Size(38, 21);
            this.button_tip.TabIndex = 28;
            this.button_tip.Text = "提示";
            this.button_tip.UseVisualStyleBackColor = true;
            this.button_tip.Click += new System.EventHandler(this.button_tip_Click);
            // 
            // BankSignDetailForm2
            // 
            this.AcceptButton = this.button_do;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(295, 298);
            this.Controls.Add(this.button_tip);
            this.Controls.Add(this.textBox_BankDetail);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.comboBox_city);
            this.Controls.Add(this.comboBox_province);
            this.Controls.Add(this.label_bankDetail);
            this.Controls.Add(this.label_phoneContent);
            this.Controls.Add(this.textBox_pwd);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.button_cancel);
            this.Controls.Add(this.button_do);
            this.Controls.Add(this.textBox_bankNo);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label_phone);
            this.Controls.Add(this.label_BankUserName);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.comboBox_bank);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.comboBox_type);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Margin = new System.Windows.Forms.Padding(6);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "BankSignDetailForm2";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "银行签约";
            this.Load += new System.EventHandler(this.BankSignDetailForm_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ComboBox comboBox_type;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.ComboBox comboBox_bank;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label_BankUserName;
        private System.Windows.Forms.Label label_phone;
        private System.Windows.Forms.TextBox textBox_bankNo;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Button button_do;
        private System.Windows.Forms.Button button_cancel;
        private System.Windows.Forms.TextBox textBox_pwd;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label_phoneContent;
        private System.Windows.Forms.ComboBox comboBox_city;
        private System.Windows.Forms.ComboBox comboBox_province;
        private System.Windows.Forms.Label label_bankDetail;
        private System.Windows.Forms.TextBox textBox_BankDetail;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Button button_tip;
    }
}
