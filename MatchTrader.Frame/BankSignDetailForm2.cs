/*
 * Lets the user bind a bank account to a signing type, or cancel an existing binding, after
 * loading the current binding from the server. The form's Load event starts a
 * BankSignInfoDetailLoader, and its success callback stores the result in model and then builds
 * the UI. InitUI fills the type and province combos, and their SelectedIndexChanged handlers then
 * fill the bank and city combos from model.SettingBankDict and the static areaDict. ToggleUI
 * switches the controls between signed (read-only) and unsigned (editable) states. The button's
 * caption decides whether Sign or UnSign runs, and both send a FuncCall whose callbacks re-enable
 * the button.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using Galnelix.Framework.WinFormMVC;
using MatchServer.Model;
using MatchTrader.Frame.Core;

namespace MatchTrader.Frame
{
    /// <summary>
    /// 签约的新界面,为了支持银行明细
    /// </summary>
    public partial class BankSignDetailForm2 : FormFrame
    {
        public BankSignDetailForm2()
        {
            InitializeComponent();
        }

        #region Frame1
        /// <summary>
        /// Keyed by province name, each holding the second-level names offered in the city combo;
        /// it is filled once in the static constructor and shared by every instance of the form.
        /// </summary>
        private static Dictionary<string, List<string>> areaDict = new Dictionary<string, List<string>>(); //存储省->市的字典
        /// <summary>
        /// The combo handlers and ToggleUI all read this, so it must be set before InitUI runs or
        /// any combo gets items.
        /// </summary>
        private BankSignInfoDetailModel_out model; //银行信息,在加载数据成功之后会设置此变量

        /// <summary>
        /// Stores the result first and then runs InitUI through Invoke, so the controls are built
        /// on the form's thread even if the loader raises this event from another thread.
        /// </summary>
        private void loader_LoadBankSignDetailSucc(BankSignInfoDetailModel_out model)
        {
            this.model = model;
            this.Invoke(new MethodInvoker(() =>
            {
                InitUI(model.SignedSettingName, model.SignedBankName);
            }));
        }

        /// <summary>
        /// 初始化静态变量
        /// </summary>
        static BankSignDetailForm2()
        {
            // Runs once, before the class is first used, so every form sees the same area data.
            InitAreaInfo();
        }

        //从地区文件中加载地区信息dic,省对应市的集合
        private static void InitAreaInfo()
        {
            XmlDocument doc = new XmlDocument();
            try
            {
                doc.Load("area.xml");
            }
            catch (Exception)
            {
                MessageBox.Show("地区数据加载失败");
                Application.Exit();
                return;
            }
            // For these four municipalities, the city level repeats the municipality, so the list
            // takes the names of the country nodes under every city instead of the city names.
            List<string> specialProvinceStrs = new List<string>() { "北京市", "重庆市", "天津市", "上海市" };
            var ProvinceNodes = doc.SelectSingleNode("address").SelectNodes("province"); //省集合,没有"省"这个单词
            for (int i = 0; i < ProvinceNodes.Count; i++)
            {
                XmlNode ProvinceNode = ProvinceNodes[i]; //一个属性集合
                string p_name = ProvinceNode.Attributes["name"].Value;
                // Plain assignment, so a province name that appears twice keeps only the list
                // built for its last occurrence.
                areaDict[p_name] = new List<string>(); //新产生一个市级集合对象(注,始终没有加省,以使得方便使用)
                if (specialProvinceStrs.Contains(p_name))
                {
                    var cityNodes = ProvinceNode.SelectNodes("city");
                    for (int q = 0; q < cityNodes.Count; q++)//特殊省份下的"省市"
                    {
                        var countryNodes = cityNodes[q].SelectNodes("country");
                        for (int w = 0; w < countryNodes.Count; w++)//特殊市下的country
                        {
                            var name = countryNodes[w].Attributes["name"].Value;
                            areaDict[p_name].Add(name);
                        }
                    }
                }
                else
                {
                    var CityNodes = ProvinceNode.SelectNodes("city");
                    for (int j = 0; j < CityNodes.Count; j++)
                    {
                        string cityName = CityNodes[j].Attributes["name"].Value;
                        areaDict[p_name].Add(cityName);
                    }
                }
            }
        }
                
        /// <summary>
        /// 初始化界面
        /// </summary>
        /// <param name="signedSettingName">签约的类型名称,如中金</param>
        /// <param name="signedBankName">签约的银行名称</param>
        private void InitUI(string signedSettingName = null, string signedBankName = null)
        {
            comboBox_type.Items.Clear();
            comboBox_bank.Items.Clear();
            foreach (var type in model.SettingBankDict.Keys)
            {
                comboBox_type.Items.Add(type);
            }
            if (comboBox_type.Items.Count > 0)
            {
                if (signedSettingName != null)
                    comboBox_type.SelectedItem = signedSettingName;
                else
                    comboBox_type.SelectedIndex = 0;
            }
            //省市
            comboBox_province.Items.Clear();
            comboBox_city.Items.Clear();
            foreach (var kv in areaDict)
            {
                comboBox_province.Items.Add(kv.Key);
            }
            // A signed account restores its saved province. Otherwise the first province is
            // selected, so the city combo is never left empty.
            if (model.IsSigned)
            {
                comboBox_province.SelectedItem = model.Province;
            }
            else if (comboBox_province.Items.Count > 0)
            {
                comboBox_province.SelectedIndex = 0;
            }
            ToggleUI(model.IsSigned);
        }
        /// <summary>
        /// 因为有签约和解约两种状态,所以需要有UI切换功能
        /// </summary>
        /// <param name="isSigned">是否已经签约,true切换为已签约UI,false切换为未签约UI</param>
        private void ToggleUI(bool isSigned = true)
        {
            button_do.Text = isSigned ? "解约" : "签约";
            comboBox_bank.Enabled = !isSigned;
            comboBox_type.Enabled = !isSigned;
            comboBox_province.Enabled = !isSigned;
            comboBox_city.Enabled = !isSigned;
            textBox_bankNo.Enabled = !isSigned;
            textBox_BankDetail.Enabled = !isSigned;
            if (model.SignedPhone != null)
                label_phoneContent.Text = model.SignedPhone;
            textBox_pwd.Enabled = !isSigned;
            if (model.RealName != null)
                label_BankUserName.Text = model.RealName;
            if (model.SignedBankNo != null)
                textBox_bankNo.Text = model.SignedBankNo;
            if (model.BankDetail != null)
                textBox_BankDetail.Text = model.BankDetail;
            label_phoneContent.Text = model.SignedPhone;

            label5.Visible = !isSigned;
            textBox_pwd.Visible = !isSigned;
        }

        /// <summary>
        /// 取消
        /// </summary>
        private void button_cancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }
        /// <summary>
        /// 签约
        /// </summary>
        private void Sign()
        {
            if (comboBox_type.SelectedIndex >= 0 && comboBox_bank.SelectedIndex >= 0)
            {
                if (string.IsNullOrEmpty(textBox_bankNo.Text))
                {
                    MessageBox.Show("银行卡号不能为空");
                    return;
                }
                else if (!Util.IsPureNumber(textBox_bankNo.Text.Trim()))
                {
                    MessageBox.Show("银行卡号不能包含全角字符和非数字字符");
                    return;
                }
                else if (textBox_bankNo.Text.Contains(" ") || textBox_bankNo.Text.Contains("　"))
                {
                    MessageBox.Show("银行卡号不能包含空格");
                    return;
                }
                else if (string.IsNullOrEmpty(comboBox_city.SelectedItem as string) || string.IsNullOrEmpty(comboBox_province.SelectedItem as string))
                {
                    MessageBox.Show("开户行省市不能为空");
                    return;
                }
                else if (string.IsNullOrEmpty(textBox_BankDetail.Text.Trim()))
                {
                    MessageBox.Show("支行信息不能为空");
                    return;
                }
                else if (Util.MD5(textBox_pwd.Text.Trim()) != GlobalSingleton.CreateInstance().PasswordMD5)
                {
                    MessageBox.Show("系统密码不正确");
                    return;
                }
                // SelectedItem as string is used for city and province because those combos allow
                // typed text. The checks above have already rejected a null selection for either.
                BankSignDetailModel_in model_in = new BankSignDetailModel_in()
                {
                    BankName = comboBox_bank.SelectedItem.ToString(),
                    BankNo = textBox_bankNo.Text.Trim(),
                    SettingName = comboBox_type.SelectedItem.ToString(),
                    City = comboBox_city.SelectedItem as string,
                    Province = comboBox_province.SelectedItem as string,
                    BankDetail =  textBox_BankDetail.Text.Trim(),
                };
                FuncCall<BankSignDetailModel_in, ResultModel_out> signFunc = new FuncCall<BankSignDetailModel_in, ResultModel_out>();
                signFunc.FuncError += new FuncErrorHandler(signFunc_FuncError);
                signFunc.FuncResult += new FuncResultHandler<ResultModel_out>(signFunc_FuncResult);
                Dictionary<string, string> errDict;
                // Call reports problems through errDict, and AlertFuncFail shows them. The button
                // is disabled only when errDict is empty, so no second request can start while
                // this one is pending. The callbacks below re-enable it, except after a successful
                // sign.
                signFunc.Call("SignDetail", model_in, out errDict);
                UIHelper.AlertFuncFail(this, errDict, model_in);
                button_do.Enabled = errDict.Count > 0;
            }
        }
        /// <summary>
        /// A successful sign leaves the button disabled. A failed one enables it again so the user
        /// can correct the input and retry.
        /// </summary>
        private void signFunc_FuncResult(ResultModel_out result)
        {
            UIHelper.AlertFuncResult(this, result, true);
            if (!result.IsSucc)
            {
                // Routes the change through UIHelper.UIMethod, as every FuncCall callback here
                // does, instead of touching the button directly from the callback.
                UIHelper.UIMethod(this, new MethodInvoker(() =>
                {
                    button_do.Enabled = true;
                }));
            }
        }

        private void signFunc_FuncError(ErrorModel_out error)
        {
            UIHelper.AlertFuncErr(this, error);
            UIHelper.UIMethod(this, new MethodInvoker(() =>
            {
                button_do.Enabled = true;
            }));
        }
        /// <summary>
        /// 解约
        /// </summary>
        private void UnSign()
        {
            FuncCall<ModelInBase, ResultModel_out> unSignFunc = new FuncCall<ModelInBase, ResultModel_out>();
            unSignFunc.FuncError += new FuncErrorHandler(unSignFunc_FuncError);
            unSignFunc.FuncResult += new FuncResultHandler<ResultModel_out>(unSignFunc_FuncResult);
            Dictionary<string, string> errDict;
            unSignFunc.Call("UnSign", new ModelInBase(), out errDict);
            button_do.Enabled = false;
        }
        /// <summary>
        /// On success, switches the form back to unsigned mode, which turns the button into "签约".
        /// The button is re-enabled whether or not the request succeeded.
        /// </summary>
        private void unSignFunc_FuncResult(ResultModel_out result)
        {
            UIHelper.AlertFuncResult(this, result, false);
            if (result.IsSucc)
            {
                UIHelper.UIMethod(this, new MethodInvoker(() =>
                {
                    ToggleUI(false);
                }));
            }
            UIHelper.UIMethod(this, new MethodInvoker(() =>
            {
                button_do.Enabled = true;
            }));
        }

        private void unSignFunc_FuncError(ErrorModel_out error)
        {
            UIHelper.AlertFuncErr(this, error);
            UIHelper.UIMethod(this, new MethodInvoker(() =>
            {
                button_do.Enabled = true;
            }));
        }
        /// <summary>
        /// 签约解约按钮
        /// </summary>
        private void button_do_Click(object sender, EventArgs e)
        {
            if (!GlobalSingleton.CreateInstance().IsOnLine)
            {
                MessageBox.Show("您的系统已经断开连接，请等待自动连接或者退出重新登录!", "提醒", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }

            if (button_do.Text == "签约")
            {
                Sign();
            }
            else if (button_do.Text == "解约")
            {
                DialogResult res = MessageBox.Show("确认要解约吗？", "提示", MessageBoxButtons.OKCancel);
                if (res == DialogResult.OK)
                {
                    UnSign();
                }
            }
        }

        /// <summary>
        /// 签约类型选择变化时源UI自动变化
        /// </summary>
        private void comboBox_type_SelectedIndexChanged(object sender, EventArgs e)
        {
            comboBox_bank.Items.Clear();
            foreach (var bank in model.SettingBankDict[comboBox_type.SelectedItem.ToString()])
            {
                comboBox_bank.Items.Add(bank);
            }
            if (comboBox_bank.Items.Count > 0)
            {
                if (model.SignedBankName != null)
                    comboBox_bank.SelectedItem = model.SignedBankName;
                else
                    comboBox_bank.SelectedIndex = 0;
            }
        }
        /// <summary>
        /// 读取已经签约的银行信息
        /// </summary>
        private void BankSignDetailForm_Load(object sender, EventArgs e)
        {
            BankSignInfoDetailLoader loader = new BankSignInfoDetailLoader();
            loader.LoadBankSignDetailSucc += new LoadBankSignDetailSuccHandler(loader_LoadBankSignDetailSucc);
            loader.LoadSignInfo();
        }

        /// <summary>
        /// 省变化更新市
        /// </summary>
        private void comboBox_province_SelectedIndexChanged(object sender, EventArgs e)
        {
            comboBox_city.Items.Clear();
            var province = comboBox_province.SelectedItem as string;
            for (int i = 0; i < areaDict[province].Count; i++)
            {
                var city = areaDict[province][i];
                comboBox_city.Items.Add(city);
            }
            if (areaDict[province].Contains(model.City))
            {
                comboBox_city.SelectedItem = model.City;
            }
            else
            {
                comboBox_city.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Shows a fixed example of how the branch name should be written.
        /// </summary>
        private void button_tip_Click(object sender, EventArgs e)
        {
            MessageBox.Show("请填写准确的支行名称，如：中国建设银行怀化天星路支行营业室");
        }

        #endregion
    }
}
