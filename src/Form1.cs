using System;
using System.Windows.Forms;

namespace Loaded
{
    /// <summary>
    /// Main window: takes the key, drives the ticks and shows the status that Load reports.
    /// </summary>
    public partial class Form1 : Form
    {
        public Form1()
        {
            InitializeComponent();
            EventsApp.UpdateInfo = info => infoLabel.Text = info;
        }

        private void okButton_Click(object sender, EventArgs e)
        {
            EventsApp.ClickOk(keyTextBox.Text);
        }

        private void okButton_MouseDown(object sender, MouseEventArgs e)
        {
            okButton.Image = Properties.Resources.ButtonB_Click;
        }

        private void okButton_MouseUp(object sender, MouseEventArgs e)
        {
            okButton.Image = Properties.Resources.ButtonB;
        }

        private void tickTimer_Tick(object sender, EventArgs e)
        {
            EventsApp.Tick();
        }
    }
}
