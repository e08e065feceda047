using System.Windows.Forms;
namespace BRITETO.Printer.FunctionTest
{
    partial class FormPrinterStatus
    {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose( bool disposing )
        {
            if ( disposing && ( components != null ) )
            {
                components.Dispose( );
            }
            base.Dispose( disposing );
        }

        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent( )
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormPrinterStatus));
            this.btnFreshPrinterStatus = new System.Windows.Forms.Button( );
            this.txtBoxPrinterStatus = new System.Windows.Forms.TextBox( );
            this.btnClose = new System.Windows.Forms.Button( );
            this.groupBoxPrinterStatus = new System.Windows.Forms.GroupBox( );
            this.groupBoxPrinterStatus.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnFreshPrinterStatus
            // 
            resources.ApplyResources(this.btnFreshPrinterStatus, "btnFreshPrinterStatus");
            this.btnFreshPrinterStatus.Name = "btnFreshPrinterStatus";
            this.btnFreshPrinterStatus.UseVisualStyleBackColor = true;
            this.btnFreshPrinterStatus.Click += new System.EventHandler(this.btnFreshPrinterStatus_Click);
            // 
            // txtBoxPrinterStatus
            // 
            resources.ApplyResources(this.txtBoxPrinterStatus, "txtBoxPrinterStatus");
            this.txtBoxPrinterStatus.Name = "txtBoxPrinterStatus";
            // 
            // btnClose
            // 
            resources.ApplyResources(this.btnClose, "btnClose");
            this.btnClose.Name = "btnClose";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // groupBoxPrinterStatus
            // 
            resources.ApplyResources(this.groupBoxPrinterStatus, "groupBoxPrinterStatus");
            this.groupBoxPrinterStatus.Controls.Add(this.txtBoxPrinterStatus);
            this.groupBoxPrinterStatus.Name = "groupBoxPrinterStatus";
            this.groupBoxPrinterStatus.TabStop = false;
            // 
            // FormPrinterStatus
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBoxPrinterStatus);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.btnFreshPrinterStatus);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormPrinterStatus";
            this.Load += new System.EventHandler(this.FormPrinterStatus_Load);
            this.groupBoxPrinterStatus.ResumeLayout(false);
            this.groupBoxPrinterStatus.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Button btnFreshPrinterStatus;
        private System.Windows.Forms.TextBox txtBoxPrinterStatus;
        private System.Windows.Forms.Button btnClose;
        private System.Windows.Forms.GroupBox groupBoxPrinterStatus;
    }
}
