/*
 * The wait form ilWaitMessageFrm's splash-screen manager shows: a caption over a description,
 * changed through SetWaitFormCaption / SetWaitFormDescription.
 */
using System.Drawing;
using DevExpress.XtraEditors;

namespace EvroLia
{
    public class WaitMessageFrm : DevExpress.XtraWaitForm.WaitForm
    {
        private LabelControl lblCaption;
        private LabelControl lblDescription;

        public WaitMessageFrm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The base call keeps the wait form's own caption, and the label shows the same text;
        /// SetDescription does the same for the second label.
        /// </summary>
        public override void SetCaption(string caption)
        {
            base.SetCaption(caption);
            lblCaption.Text = caption;
        }

        public override void SetDescription(string description)
        {
            base.SetDescription(description);
            lblDescription.Text = description;
        }

        /// <summary>
        /// The labels start as "Please wait" and "Loading ..." and keep those texts until the
        /// splash-screen manager sends new ones.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblCaption = new LabelControl();
            this.lblDescription = new LabelControl();
            this.SuspendLayout();
            this.lblCaption.Font = new Font("Tahoma", 9.75F, FontStyle.Bold);
            this.lblCaption.Location = new Point(12, 10);
            this.lblCaption.Name = "lblCaption";
            this.lblCaption.Text = "Please wait";
            this.lblDescription.Location = new Point(12, 32);
            this.lblDescription.Name = "lblDescription";
            this.lblDescription.Text = "Loading ...";
            this.ClientSize = new Size(260, 58);
            this.Controls.Add(this.lblCaption);
            this.Controls.Add(this.lblDescription);
            this.Name = "WaitMessageFrm";
            this.ResumeLayout(false);
        }
    }
}
