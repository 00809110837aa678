namespace StructReport
{
    partial class PanelAttribute
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.ComboBox cmbAttribute;
        private PanelFieldAttribute pnlFieldAttribute;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.cmbAttribute = new System.Windows.Forms.ComboBox();
            this.pnlFieldAttribute = new StructReport.PanelFieldAttribute();
            this.SuspendLayout();
            // 
            // cmbAttribute
            // 
            this.cmbAttribute.Dock = System.Windows.Forms.DockStyle.Top;
            this.cmbAttribute.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbAttribute.FormattingEnabled = true;
            this.cmbAttribute.Location = new System.Drawing.Point(0, 0);
            this.cmbAttribute.Name = "cmbAttribute";
            this.cmbAttribute.Size = new System.Drawing.Size(298, 20);
            this.cmbAttribute.TabIndex = 0;
            this.cmbAttribute.SelectedIndexChanged += new System.EventHandler(this.cmbAttributes_SelectedIndexChanged);
            // 
            // pnlFieldAttribute
            // 
            this.pnlFieldAttribute.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlFieldAttribute.Location = new System.Drawing.Point(0, 20);
            this.pnlFieldAttribute.Name = "pnlFieldAttribute";
            this.pnlFieldAttribute.Size = new System.Drawing.Size(298, 649);
            this.pnlFieldAttribute.TabIndex = 1;
            // 
            // PanelAttribute
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.pnlFieldAttribute);
            this.Controls.Add(this.cmbAttribute);
            this.Name = "PanelAttribute";
            this.Size = new System.Drawing.Size(298, 669);
            this.ResumeLayout(false);
        }
    }
}
