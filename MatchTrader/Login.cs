/*
 * Borderless login window that hosts the login control and can be dragged by its background.
 */
using MatchTrader.Frame;
using System;
using System.Windows.Forms;

namespace MatchTrader
{
    public partial class Login : Form
    {
        public Login()
        {
            SysConfig.Init();
            InitializeComponent();            
            // Must follow InitializeComponent, which creates loginControl1 and sets its MainForm
            // to null.
            loginControl1.MainForm = new MainForm();            
            UIHelper.SetIcon(this);
        }
        bool isDown = false;
        int oldX;
        int oldY;

        /// <summary>
        /// Mouse coordinates are relative to the moving form, so the press point stays fixed. For
        /// example, pressing at (10,10) and moving to (15,12) shifts the form 5 right and 2 down.
        /// </summary>
        void Drag(int x, int y)
        {
            if (isDown)
            {
                this.Left += x - oldX;
                this.Top += y - oldY;
            }
        }

        private void Login_MouseUp(object sender, MouseEventArgs e)
        {
            isDown = false;
        }

        private void Login_MouseMove(object sender, MouseEventArgs e)
        {
            Drag(e.X, e.Y);
        }

        private void Login_MouseDown(object sender, MouseEventArgs e)
        {
            isDown = true;
            oldX = e.X;
            oldY = e.Y;
        }

        private void Login_Shown(object sender, EventArgs e)
        {
            this.BringToFront();
        }
    }    
}
