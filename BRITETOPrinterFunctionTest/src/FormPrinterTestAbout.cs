/*
 * About box whose constructor appends the running assembly's version to lblVersion, then chooses
 * texts and layout by the exact UI culture name. Only zh-CN keeps the designer layout and a
 * visible link. The pt-BR, es and fallback branches stack label1, lblVersion, label3 and label4 in
 * one column and hide label5 and label6. Clicking the link opens its stored LinkData in a browser.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Threading;




namespace BRITETO.Printer.FunctionTest
{
	/// <summary>
	/// about 的摘要说明。
	/// </summary>
	public class FormPrinterTestAbout : System.Windows.Forms.Form
	{
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.Button button1;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label lblVersion;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.LinkLabel label6;

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#region Windows 窗体设计器生成的代码
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器 
		/// 修改此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormPrinterTestAbout));
			this.button1 = new System.Windows.Forms.Button();
			this.label5 = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.lblVersion = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.label6 = new System.Windows.Forms.LinkLabel();
			this.SuspendLayout();
			// 
			// button1
			// 
			resources.ApplyResources(this.button1, "button1");
			this.button1.Name = "button1";
			this.button1.UseVisualStyleBackColor = true;
			this.button1.Click += new System.EventHandler(this.button1_Click);
			// 
			// label5
			// 
			resources.ApplyResources(this.label5, "label5");
			this.label5.Name = "label5";
			// 
			// label4
			// 
			resources.ApplyResources(this.label4, "label4");
			this.label4.Name = "label4";
			// 
			// label3
			// 
			resources.ApplyResources(this.label3, "label3");
			this.label3.Name = "label3";
			// 
			// lblVersion
			// 
			resources.ApplyResources(this.lblVersion, "lblVersion");
			this.lblVersion.Name = "lblVersion";
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// label6
			// 
			resources.ApplyResources(this.label6, "label6");
			this.label6.Name = "label6";
			this.label6.TabStop = true;
			this.label6.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.label6_LinkClicked);
			// 
			// FormPrinterTestAbout
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.label6);
			this.Controls.Add(this.button1);
			this.Controls.Add(this.label5);
			this.Controls.Add(this.label4);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.lblVersion);
			this.Controls.Add(this.label1);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FormPrinterTestAbout";
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		public FormPrinterTestAbout()
		{
			//
			// Windows 窗体设计器支持所必需的
			//
			InitializeComponent();
			
			// The version is appended to the designer text, but the pt-BR, es and fallback
			// branches later overwrite lblVersion.Text, so only zh-CN shows it.
			lblVersion.Text += System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();
			// Culture names are compared exactly, so a name such as es-MX or en-US matches none of
			// the explicit cases and takes the last branch.
			string strCurLang = Thread.CurrentThread.CurrentUICulture.Name;
			
			if (strCurLang == "zh-CN")
			{
				this.label4.Text = "得实集团保留所有权利";
				label6.Text = "http://www.vendor.example/";
				label6.Links[0].LinkData = "http://www.vendor.example/";
			}
			else if (strCurLang == "pt-BR") //Brazil
			{
				this.label1.Text = "Tally Weltanex DT Series";
				// Each label goes 40 pixels below the previous one, left-aligned with label1, so
				// lblVersion, label3 and label4 sit at label1.Top + 40, + 80 and + 120.
				this.lblVersion.Top = this.label1.Top + 40;
				this.lblVersion.Left = this.label1.Left;
				this.lblVersion.Text = "Aplicativo de configuração da impressoras V1.1.1.6";
				this.label3.Top = this.lblVersion.Top + 40;
				this.label3.Left = this.label1.Left;
				this.label3.Text = "Direito de cópia: © 2015";
				this.label4.Top = this.label3.Top + 40;
				this.label4.Left = this.label1.Left;
				this.label4.Text = "Weltanex Holdings.,Ltd";
				this.label5.Visible = false;
				this.label6.Visible = false;
			}
			else if (strCurLang == "es") //Mexico
			{
				this.label1.Text = "Tally Weltanex DT Series";
				this.lblVersion.Top = this.label1.Top + 40;
				this.lblVersion.Left = this.label1.Left;
				this.lblVersion.Text = "Herramienta de Utilidad de Impresora V1.1.1.6";
				this.label3.Top = this.lblVersion.Top + 40;
				this.label3.Left = this.label1.Left;
				this.label3.Text = "Derechos de Autor: © 2015";
				this.label4.Top = this.label3.Top + 40;
				this.label4.Left = this.label1.Left;
				this.label4.Text = "Weltanex Holdings.,Ltd";
				this.label5.Visible = false;
				this.label6.Visible = false;
			}
			else
			{
				this.label1.Text = "Tally Weltanex DT Series";
				this.lblVersion.Top = this.label1.Top + 40;
				this.lblVersion.Left = this.label1.Left;
				this.lblVersion.Text = "Printer Utility Tool V1.1.1.6";
				this.label3.Top = this.lblVersion.Top + 40;
				this.label3.Left = this.label1.Left;
				this.label3.Text = "Copyright © 2015";
				this.label4.Top = this.label3.Top + 40;
				this.label4.Left = this.label1.Left;
				this.label4.Text = "Weltanex Holdings.,Ltd";
				this.label5.Visible = false;
				this.label6.Visible = false;
			}

		}

		private void button1_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}

		private void label6_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			// LinkData is set only in the zh-CN branch, and the other branches hide label6, so
			// this handler can only be reached by a click under zh-CN.
			Process.Start("iexplore.exe", e.Link.LinkData.ToString());
			label6.VisitedLinkColor = Color.Red;
		}
	}
}
