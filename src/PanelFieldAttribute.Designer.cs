namespace StructReport
{
    partial class PanelFieldAttribute
    {
        private System.ComponentModel.IContainer components = null;
        internal System.Windows.Forms.DataGridView dgvField;
        private System.Windows.Forms.DataGridViewTextBoxColumn colName;
        private System.Windows.Forms.DataGridViewTextBoxColumn colValue;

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
            System.Windows.Forms.DataGridViewCellStyle nameCellStyle = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle valueCellStyle = new System.Windows.Forms.DataGridViewCellStyle();
            this.dgvField = new System.Windows.Forms.DataGridView();
            this.colName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colValue = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ((System.ComponentModel.ISupportInitialize)(this.dgvField)).BeginInit();
            this.SuspendLayout();
            // 
            // dgvField
            // 
            this.dgvField.AllowUserToAddRows = false;
            this.dgvField.AllowUserToDeleteRows = false;
            this.dgvField.AllowUserToResizeRows = false;
            this.dgvField.BackgroundColor = System.Drawing.Color.White;
            this.dgvField.ColumnHeadersHeight = 25;
            this.dgvField.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.dgvField.ColumnHeadersVisible = false;
            this.dgvField.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colName,
            this.colValue});
            this.dgvField.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgvField.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnEnter;
            this.dgvField.Location = new System.Drawing.Point(0, 0);
            this.dgvField.MultiSelect = false;
            this.dgvField.Name = "dgvField";
            this.dgvField.RowHeadersVisible = false;
            this.dgvField.RowTemplate.Height = 23;
            this.dgvField.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.CellSelect;
            this.dgvField.Size = new System.Drawing.Size(292, 494);
            this.dgvField.TabIndex = 5;
            this.dgvField.CellBeginEdit += new System.Windows.Forms.DataGridViewCellCancelEventHandler(this.dgvField_CellBeginEdit);
            this.dgvField.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvField_CellValueChanged);
            this.dgvField.EditingControlShowing += new System.Windows.Forms.DataGridViewEditingControlShowingEventHandler(this.dgvField_EditingControlShowing);
            // 
            // colName
            // 
            nameCellStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            this.colName.DefaultCellStyle = nameCellStyle;
            this.colName.HeaderText = "参数名称";
            this.colName.Name = "colName";
            this.colName.ReadOnly = true;
            this.colName.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.colName.Width = 150;
            // 
            // colValue
            // 
            valueCellStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            this.colValue.DefaultCellStyle = valueCellStyle;
            this.colValue.HeaderText = "参数值";
            this.colValue.Name = "colValue";
            this.colValue.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.colValue.Width = 120;
            // 
            // PanelFieldAttribute
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.dgvField);
            this.Name = "PanelFieldAttribute";
            this.Size = new System.Drawing.Size(292, 494);
            ((System.ComponentModel.ISupportInitialize)(this.dgvField)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
