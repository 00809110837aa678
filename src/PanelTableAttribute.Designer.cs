namespace StructReport {
    partial class PanelTableAttribute {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region 组件设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要修改
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent() {
            this.lblTableId = new System.Windows.Forms.Label();
            this.txtTableId = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // lblTableId
            // 
            this.lblTableId.AutoSize = true;
            this.lblTableId.Location = new System.Drawing.Point(20, 68);
            this.lblTableId.Name = "lblTableId";
            this.lblTableId.Size = new System.Drawing.Size(53, 12);
            this.lblTableId.TabIndex = 0;
            this.lblTableId.Text = "TableID:";
            // 
            // txtTableId
            // 
            this.txtTableId.Location = new System.Drawing.Point(89, 65);
            this.txtTableId.Name = "txtTableId";
            this.txtTableId.Size = new System.Drawing.Size(100, 21);
            this.txtTableId.TabIndex = 1;
            // 
            // PanelTableAttribute
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.txtTableId);
            this.Controls.Add(this.lblTableId);
            this.Name = "PanelTableAttribute";
            this.Size = new System.Drawing.Size(216, 433);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label lblTableId;
        private System.Windows.Forms.TextBox txtTableId;

    }
}
