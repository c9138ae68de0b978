/*
 * Builds a fixed-size, screen-centred form holding a label and a text box for the exam player's
 * URL address; the constructor only lays out these two controls and attaches no event handlers.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Telderel.GameChanger.Exam.Presentation.Windows
{
    /// <summary>
    /// The exam player's URL address form, opened once the security check has passed.
    /// </summary>
    public class FormExamPlayerUrlAddress : Form
    {
        #region Fields

        private Label lblUrlAddress;
        private TextBox txtUrlAddress;

        #endregion

        #region Constructor

        public FormExamPlayerUrlAddress()
        {
            InitializeComponent();
        }

        #endregion

        #region Designer

        private void InitializeComponent()
        {
            this.lblUrlAddress = new Label();
            this.txtUrlAddress = new TextBox();
            this.SuspendLayout();
            // 
            // lblUrlAddress
            // 
            this.lblUrlAddress.AutoSize = true;
            this.lblUrlAddress.Location = new Point(12, 15);
            this.lblUrlAddress.Name = "lblUrlAddress";
            this.lblUrlAddress.Size = new Size(132, 13);
            this.lblUrlAddress.TabIndex = 0;
            this.lblUrlAddress.Text = "Exam Player URL Address";
            // 
            // txtUrlAddress
            // 
            this.txtUrlAddress.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            this.txtUrlAddress.Location = new Point(15, 35);
            this.txtUrlAddress.Name = "txtUrlAddress";
            this.txtUrlAddress.Size = new Size(351, 20);
            this.txtUrlAddress.TabIndex = 1;
            // 
            // FormExamPlayerUrlAddress
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.LightBlue;
            this.ClientSize = new Size(378, 70);
            this.Controls.Add(this.txtUrlAddress);
            this.Controls.Add(this.lblUrlAddress);
            this.Name = "FormExamPlayerUrlAddress";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Exam Player URL Address";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
