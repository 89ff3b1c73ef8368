/*
 * Draws a 310 by 50 black strip holding a progress bar, a close button that hides the panel, and a
 * label. Callers update Bar and TitleLabel. If setup fails, the control is disposed and the error
 * is rethrown.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Resources;
using System.Reflection;

internal class ProgressPanel : Control
{
    ProgressBar myBar;
    Button close;
    Label titleLabel;
    ResourceManager resources;

    internal ProgressPanel()
    {
        try
        {
            InitializeComponent();
        }
        catch
        {
            base.Dispose(true);
            throw;
        }
    }

    void button_Click(object sender, EventArgs e)
    {
        Hide();
    }

    internal ProgressBar Bar
    {
        get { return myBar; }
    }

    internal Label TitleLabel
    {
        get { return titleLabel; }
    }

    /// <summary>
    /// Positions derive from Height. With 50, the bar sits at y 14 and the button at y 12. The
    /// label's top is 26, which is the bar's bottom of 24 plus 2.
    /// </summary>
    void InitializeComponent()
    {
        this.Size = new Size(310, 50);
        this.BackColor = Color.Black;

        resources = new ResourceManager("ceTe.BelleTor.Viewer.ViewerForNET", Assembly.GetExecutingAssembly());

        myBar = new ProgressBar();
        myBar.Size = new Size(270, 10);
        myBar.BackColor = Color.FromArgb(67, 67, 67);
        myBar.ForeColor = Color.FromArgb(141,209,255);
        myBar.Style = ProgressBarStyle.Continuous;

        myBar.Location = new Point(4, Height / 4 + 2);

        close = new Button();
        close.Size = new Size(20, 20);
        close.FlatStyle = FlatStyle.Popup;
        close.Location = new Point(myBar.Right + 10, Height / 4);
        close.Click += new EventHandler(button_Click);

        close.Image = (System.Drawing.Image)resources.GetObject("CloseBar");

        titleLabel = new Label();
        titleLabel.AutoSize = true;
        titleLabel.Location = new Point(4, myBar.Bottom +2);
        titleLabel.ForeColor = Color.White;

        this.Controls.Add(myBar);
        this.Controls.Add(close);
        this.Controls.Add(titleLabel);
    }
}
