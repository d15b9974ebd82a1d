namespace CitrusFunctionality
{
    partial class CiteListItem
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblMain = new System.Windows.Forms.Label();
            this.citeIcon = new System.Windows.Forms.PictureBox();
            this.lblhighlight = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.citeIcon)).BeginInit();
            this.SuspendLayout();
            // 
            // lblMain
            // 
            this.lblMain.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.lblMain.AutoEllipsis = true;
            this.lblMain.BackColor = System.Drawing.Color.Transparent;
            this.lblMain.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.lblMain.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblMain.Location = new System.Drawing.Point(34, 0);
            this.lblMain.MinimumSize = new System.Drawing.Size(615, 16);
            this.lblMain.Name = "lblMain";
            this.lblMain.Size = new System.Drawing.Size(615, 16);
            this.lblMain.TabIndex = 1;
            this.lblMain.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblMain.UseMnemonic = false;
            // 
            // citeIcon
            // 
            this.citeIcon.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left)));
            this.citeIcon.BackColor = System.Drawing.Color.Transparent;
            this.citeIcon.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.citeIcon.ErrorImage = null;
            this.citeIcon.InitialImage = null;
            this.citeIcon.Location = new System.Drawing.Point(17, 0);
            this.citeIcon.Name = "citeIcon";
            this.citeIcon.Size = new System.Drawing.Size(16, 16);
            this.citeIcon.TabIndex = 2;
            this.citeIcon.TabStop = false;
            // 
            // lblhighlight
            // 
            this.lblhighlight.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.lblhighlight.BackColor = System.Drawing.Color.Transparent;
            this.lblhighlight.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.lblhighlight.Location = new System.Drawing.Point(15, 0);
            this.lblhighlight.MinimumSize = new System.Drawing.Size(640, 16);
            this.lblhighlight.Name = "lblhighlight";
            this.lblhighlight.Size = new System.Drawing.Size(640, 16);
            this.lblhighlight.TabIndex = 3;
            // 
            // CiteListItem
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.Controls.Add(this.citeIcon);
            this.Controls.Add(this.lblMain);
            this.Controls.Add(this.lblhighlight);
            this.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.Name = "CiteListItem";
            this.Size = new System.Drawing.Size(720, 25);
            ((System.ComponentModel.ISupportInitialize)(this.citeIcon)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Label lblMain;
        private System.Windows.Forms.PictureBox citeIcon;
        private System.Windows.Forms.Label lblhighlight;
    }
}
