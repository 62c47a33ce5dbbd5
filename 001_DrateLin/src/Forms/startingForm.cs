using System.Windows.Forms;

namespace DrateLin.Forms
{
    /// <summary>
    /// Splash window shown while the game starts: a plain borderless box in the screen's centre.
    /// </summary>
    public class startingForm : Form
    {
        public startingForm()
        {
            Text = "Flyn";
            FormBorderStyle = FormBorderStyle.None;
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new System.Drawing.Size(480, 270);
            ShowInTaskbar = false;
        }
    }
}
