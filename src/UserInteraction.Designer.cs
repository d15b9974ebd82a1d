namespace CitrusFunctionality
{
    partial class UserInteraction
    {
        private System.ComponentModel.IContainer components;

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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UserInteraction));
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.btnNotACitation = new System.Windows.Forms.Button();
            this.btnApply = new System.Windows.Forms.Button();
            this.lblCloseIcon = new System.Windows.Forms.Label();
            this.rdBtnEditLexis = new System.Windows.Forms.RadioButton();
            this.rdBtnEditMy = new System.Windows.Forms.RadioButton();
            this.rdBtnEditCiteBoundary = new System.Windows.Forms.RadioButton();
            this.rdBtnLexisSuggestion = new System.Windows.Forms.RadioButton();
            this.lblCiteFullText = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.btnUseThis = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this.lblCiteStatus = new System.Windows.Forms.Label();
            this.lblGetSuggestedDoc = new System.Windows.Forms.Label();
            this.lblSearchLexis = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.lblIdReference = new System.Windows.Forms.Label();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.txtCitation = new System.Windows.Forms.TextBox();
            this.txtSuggestion = new System.Windows.Forms.TextBox();
            this.panel1.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "IconGreenCheck.png");
            this.imageList1.Images.SetKeyName(1, "IconExclamationPoint.png");
            this.imageList1.Images.SetKeyName(2, "IconApply.png");
            this.imageList1.Images.SetKeyName(3, "non-cite.png");
            this.imageList1.Images.SetKeyName(4, "UnconfirmedCite.png");
            this.imageList1.Images.SetKeyName(5, "IconCloseX.PNG");
            // 
            // btnNotACitation
            // 
            this.btnNotACitation.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnNotACitation.BackColor = System.Drawing.Color.Transparent;
            this.btnNotACitation.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.btnNotACitation.Location = new System.Drawing.Point(619, 77);
            this.btnNotACitation.Name = "btnNotACitation";
            this.btnNotACitation.Size = new System.Drawing.Size(105, 23);
            this.btnNotACitation.TabIndex = 4;
            this.btnNotACitation.Text = "Not a Citation";
            this.toolTip1.SetToolTip(this.btnNotACitation, "Do not mark as citation and exclude from TOA");
            this.btnNotACitation.UseVisualStyleBackColor = false;
            this.btnNotACitation.Click += new System.EventHandler(this.btnNotACitation_Click);
            // 
            // btnApply
            // 
            this.btnApply.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.btnApply.BackColor = System.Drawing.Color.Transparent;
            this.btnApply.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.btnApply.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnApply.ImageIndex = 2;
            this.btnApply.ImageList = this.imageList1;
            this.btnApply.Location = new System.Drawing.Point(619, 149);
            this.btnApply.Name = "btnApply";
            this.btnApply.Size = new System.Drawing.Size(105, 23);
            this.btnApply.TabIndex = 10;
            this.btnApply.Text = "Apply";
            this.toolTip1.SetToolTip(this.btnApply, "Apply changes in box to the left to my citation\r\nabove (and recheck its format)");
            this.btnApply.UseVisualStyleBackColor = false;
            this.btnApply.Click += new System.EventHandler(this.btnApply_Click);
            // 
            // lblCloseIcon
            // 
            this.lblCloseIcon.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblCloseIcon.AutoSize = true;
            this.lblCloseIcon.ImageIndex = 5;
            this.lblCloseIcon.ImageList = this.imageList1;
            this.lblCloseIcon.Location = new System.Drawing.Point(707, 7);
            this.lblCloseIcon.Name = "lblCloseIcon";
            this.lblCloseIcon.Size = new System.Drawing.Size(19, 14);
            this.lblCloseIcon.TabIndex = 17;
            this.lblCloseIcon.Text = "   ";
            this.toolTip1.SetToolTip(this.lblCloseIcon, "Hide the options for the current citation");
            this.lblCloseIcon.Click += new System.EventHandler(this.lblCloseIcon_Click);
            // 
            // rdBtnEditLexis
            // 
            this.rdBtnEditLexis.AutoSize = true;
            this.rdBtnEditLexis.BackColor = System.Drawing.Color.Transparent;
            this.rdBtnEditLexis.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.rdBtnEditLexis.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.rdBtnEditLexis.ForeColor = System.Drawing.Color.FromArgb(51, 51, 51);
            this.rdBtnEditLexis.Location = new System.Drawing.Point(136, 79);
            this.rdBtnEditLexis.Name = "rdBtnEditLexis";
            this.rdBtnEditLexis.Size = new System.Drawing.Size(135, 18);
            this.rdBtnEditLexis.TabIndex = 3;
            this.rdBtnEditLexis.TabStop = true;
            this.rdBtnEditLexis.Text = "Edit suggestion";
            this.toolTip1.SetToolTip(this.rdBtnEditLexis, "Manually edit the citation, using the suggestion from\r\nLexisNexis® as a starting point");
            this.rdBtnEditLexis.UseVisualStyleBackColor = false;
            this.rdBtnEditLexis.CheckedChanged += new System.EventHandler(this.anyRadioButton_CheckChanged);
            this.rdBtnEditLexis.Click += new System.EventHandler(this.rdBtnEditLexis_Click);
            // 
            // rdBtnEditMy
            // 
            this.rdBtnEditMy.AutoSize = true;
            this.rdBtnEditMy.BackColor = System.Drawing.Color.Transparent;
            this.rdBtnEditMy.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.rdBtnEditMy.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.rdBtnEditMy.ForeColor = System.Drawing.Color.FromArgb(51, 51, 51);
            this.rdBtnEditMy.Location = new System.Drawing.Point(277, 79);
            this.rdBtnEditMy.Name = "rdBtnEditMy";
            this.rdBtnEditMy.Size = new System.Drawing.Size(124, 18);
            this.rdBtnEditMy.TabIndex = 4;
            this.rdBtnEditMy.TabStop = true;
            this.rdBtnEditMy.Text = "Edit my original";
            this.toolTip1.SetToolTip(this.rdBtnEditMy, "Manually edit the citation, using my original text as a\r\nstarting point");
            this.rdBtnEditMy.UseVisualStyleBackColor = false;
            this.rdBtnEditMy.CheckedChanged += new System.EventHandler(this.anyRadioButton_CheckChanged);
            this.rdBtnEditMy.Click += new System.EventHandler(this.rdBtnEditMy_Click);
            // 
            // rdBtnEditCiteBoundary
            // 
            this.rdBtnEditCiteBoundary.AutoSize = true;
            this.rdBtnEditCiteBoundary.BackColor = System.Drawing.Color.Transparent;
            this.rdBtnEditCiteBoundary.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.rdBtnEditCiteBoundary.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.rdBtnEditCiteBoundary.ForeColor = System.Drawing.Color.FromArgb(51, 51, 51);
            this.rdBtnEditCiteBoundary.Location = new System.Drawing.Point(407, 79);
            this.rdBtnEditCiteBoundary.Name = "rdBtnEditCiteBoundary";
            this.rdBtnEditCiteBoundary.Size = new System.Drawing.Size(151, 18);
            this.rdBtnEditCiteBoundary.TabIndex = 5;
            this.rdBtnEditCiteBoundary.TabStop = true;
            this.rdBtnEditCiteBoundary.Text = "Edit cite boundaries";
            this.toolTip1.SetToolTip(this.rdBtnEditCiteBoundary, "Change (by highlighting) the point at which my\r\ncitation begins and ends, then get updated\r\nsuggestions");
            this.rdBtnEditCiteBoundary.UseVisualStyleBackColor = false;
            this.rdBtnEditCiteBoundary.CheckedChanged += new System.EventHandler(this.anyRadioButton_CheckChanged);
            this.rdBtnEditCiteBoundary.Click += new System.EventHandler(this.rdBtnEditCiteBoundary_Click);
            // 
            // rdBtnLexisSuggestion
            // 
            this.rdBtnLexisSuggestion.AutoSize = true;
            this.rdBtnLexisSuggestion.BackColor = System.Drawing.Color.Transparent;
            this.rdBtnLexisSuggestion.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.rdBtnLexisSuggestion.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.rdBtnLexisSuggestion.ForeColor = System.Drawing.Color.FromArgb(51, 51, 51);
            this.rdBtnLexisSuggestion.Location = new System.Drawing.Point(3, 79);
            this.rdBtnLexisSuggestion.Name = "rdBtnLexisSuggestion";
            this.rdBtnLexisSuggestion.Size = new System.Drawing.Size(127, 18);
            this.rdBtnLexisSuggestion.TabIndex = 2;
            this.rdBtnLexisSuggestion.TabStop = true;
            this.rdBtnLexisSuggestion.Text = "Suggestions";
            this.toolTip1.SetToolTip(this.rdBtnLexisSuggestion, "Review suggestions from LexisNexis®");
            this.rdBtnLexisSuggestion.UseVisualStyleBackColor = false;
            this.rdBtnLexisSuggestion.CheckedChanged += new System.EventHandler(this.anyRadioButton_CheckChanged);
            this.rdBtnLexisSuggestion.Click += new System.EventHandler(this.rdBtnLexisSuggestion_Click);
            // 
            // lblCiteFullText
            // 
            this.lblCiteFullText.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.lblCiteFullText.AutoEllipsis = true;
            this.lblCiteFullText.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.lblCiteFullText.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblCiteFullText.Location = new System.Drawing.Point(3, 1);
            this.lblCiteFullText.Name = "lblCiteFullText";
            this.lblCiteFullText.Size = new System.Drawing.Size(630, 16);
            this.lblCiteFullText.TabIndex = 0;
            this.lblCiteFullText.UseMnemonic = false;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.label1.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.label1.Location = new System.Drawing.Point(17, 30);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(44, 13);
            this.label1.TabIndex = 1;
            this.label1.Text = "Citation";
            // 
            // btnUseThis
            // 
            this.btnUseThis.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnUseThis.BackColor = System.Drawing.Color.Transparent;
            this.btnUseThis.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.btnUseThis.Location = new System.Drawing.Point(619, 46);
            this.btnUseThis.Name = "btnUseThis";
            this.btnUseThis.Size = new System.Drawing.Size(105, 23);
            this.btnUseThis.TabIndex = 3;
            this.btnUseThis.Text = "Use This";
            this.btnUseThis.UseVisualStyleBackColor = false;
            this.btnUseThis.Click += new System.EventHandler(this.btnUseThis_Click);
            // 
            // label2
            // 
            this.label2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(194, 217);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(12, 14);
            this.label2.TabIndex = 12;
            this.label2.Text = "|";
            // 
            // lblCiteStatus
            // 
            this.lblCiteStatus.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblCiteStatus.AutoSize = true;
            this.lblCiteStatus.ImageList = this.imageList1;
            this.lblCiteStatus.Location = new System.Drawing.Point(599, 50);
            this.lblCiteStatus.Name = "lblCiteStatus";
            this.lblCiteStatus.Size = new System.Drawing.Size(15, 14);
            this.lblCiteStatus.TabIndex = 14;
            this.lblCiteStatus.Text = "  ";
            // 
            // lblGetSuggestedDoc
            // 
            this.lblGetSuggestedDoc.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lblGetSuggestedDoc.AutoSize = true;
            this.lblGetSuggestedDoc.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lblGetSuggestedDoc.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.lblGetSuggestedDoc.Location = new System.Drawing.Point(17, 217);
            this.lblGetSuggestedDoc.Name = "lblGetSuggestedDoc";
            this.lblGetSuggestedDoc.Size = new System.Drawing.Size(171, 14);
            this.lblGetSuggestedDoc.TabIndex = 15;
            this.lblGetSuggestedDoc.Text = "Get the suggested document";
            this.lblGetSuggestedDoc.Click += new System.EventHandler(this.lblGetSuggestedDoc_Click);
            this.lblGetSuggestedDoc.MouseEnter += new System.EventHandler(this.underlineLabelOn_MouseEnter);
            this.lblGetSuggestedDoc.MouseLeave += new System.EventHandler(this.regularFontLabelOn_MouseLeave);
            // 
            // lblSearchLexis
            // 
            this.lblSearchLexis.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lblSearchLexis.AutoSize = true;
            this.lblSearchLexis.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lblSearchLexis.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.lblSearchLexis.Location = new System.Drawing.Point(212, 217);
            this.lblSearchLexis.Name = "lblSearchLexis";
            this.lblSearchLexis.Size = new System.Drawing.Size(151, 14);
            this.lblSearchLexis.TabIndex = 16;
            this.lblSearchLexis.Text = "Search Lexis® on my own";
            this.lblSearchLexis.Click += new System.EventHandler(this.lblSearchLexis_Click);
            this.lblSearchLexis.MouseEnter += new System.EventHandler(this.underlineLabelOn_MouseEnter);
            this.lblSearchLexis.MouseLeave += new System.EventHandler(this.regularFontLabelOn_MouseLeave);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.tableLayoutPanel2);
            this.panel1.Controls.Add(this.lblIdReference);
            this.panel1.Controls.Add(this.tableLayoutPanel1);
            this.panel1.Controls.Add(this.lblCloseIcon);
            this.panel1.Controls.Add(this.lblSearchLexis);
            this.panel1.Controls.Add(this.lblGetSuggestedDoc);
            this.panel1.Controls.Add(this.lblCiteStatus);
            this.panel1.Controls.Add(this.label2);
            this.panel1.Controls.Add(this.btnApply);
            this.panel1.Controls.Add(this.btnNotACitation);
            this.panel1.Controls.Add(this.btnUseThis);
            this.panel1.Controls.Add(this.label1);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(733, 239);
            this.panel1.TabIndex = 15;
            // 
            // tableLayoutPanel2
            // 
            this.tableLayoutPanel2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tableLayoutPanel2.BackColor = System.Drawing.Color.Transparent;
            this.tableLayoutPanel2.ColumnCount = 1;
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel2.Controls.Add(this.lblCiteFullText, 0, 0);
            this.tableLayoutPanel2.Location = new System.Drawing.Point(14, 10);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            this.tableLayoutPanel2.RowCount = 1;
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel2.Size = new System.Drawing.Size(636, 18);
            this.tableLayoutPanel2.TabIndex = 20;
            // 
            // lblIdReference
            // 
            this.lblIdReference.AutoSize = true;
            this.lblIdReference.Location = new System.Drawing.Point(115, 29);
            this.lblIdReference.Name = "lblIdReference";
            this.lblIdReference.Size = new System.Drawing.Size(0, 14);
            this.lblIdReference.TabIndex = 19;
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tableLayoutPanel1.ColumnCount = 4;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 23.70766F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25.13369F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 23.1729F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 27.80749F));
            this.tableLayoutPanel1.Controls.Add(this.txtCitation, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.txtSuggestion, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.rdBtnEditLexis, 1, 1);
            this.tableLayoutPanel1.Controls.Add(this.rdBtnEditMy, 2, 1);
            this.tableLayoutPanel1.Controls.Add(this.rdBtnEditCiteBoundary, 3, 1);
            this.tableLayoutPanel1.Controls.Add(this.rdBtnLexisSuggestion, 0, 1);
            this.tableLayoutPanel1.Location = new System.Drawing.Point(16, 46);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 3;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 36F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(561, 165);
            this.tableLayoutPanel1.TabIndex = 18;
            // 
            // txtCitation
            // 
            this.txtCitation.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.tableLayoutPanel1.SetColumnSpan(this.txtCitation, 4);
            this.txtCitation.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtCitation.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.txtCitation.Location = new System.Drawing.Point(3, 3);
            this.txtCitation.Multiline = true;
            this.txtCitation.Name = "txtCitation";
            this.txtCitation.ReadOnly = true;
            this.txtCitation.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.txtCitation.Size = new System.Drawing.Size(555, 58);
            this.txtCitation.TabIndex = 0;
            // 
            // txtSuggestion
            // 
            this.tableLayoutPanel1.SetColumnSpan(this.txtSuggestion, 4);
            this.txtSuggestion.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtSuggestion.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.txtSuggestion.Location = new System.Drawing.Point(3, 103);
            this.txtSuggestion.Multiline = true;
            this.txtSuggestion.Name = "txtSuggestion";
            this.txtSuggestion.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.txtSuggestion.Size = new System.Drawing.Size(555, 59);
            this.txtSuggestion.TabIndex = 1;
            this.txtSuggestion.MouseUp += new System.Windows.Forms.MouseEventHandler(this.txtSuggestion_MouseUp);
            // 
            // UserInteraction
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.ControlLight;
            this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.Controls.Add(this.panel1);
            this.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Margin = new System.Windows.Forms.Padding(0);
            this.MinimumSize = new System.Drawing.Size(733, 239);
            this.Name = "UserInteraction";
            this.Size = new System.Drawing.Size(733, 239);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.tableLayoutPanel2.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.ImageList imageList1;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.Label lblCiteFullText;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button btnUseThis;
        private System.Windows.Forms.Button btnNotACitation;
        private System.Windows.Forms.Button btnApply;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label lblCiteStatus;
        private System.Windows.Forms.Label lblGetSuggestedDoc;
        private System.Windows.Forms.Label lblSearchLexis;
        private System.Windows.Forms.Label lblCloseIcon;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.TextBox txtCitation;
        private System.Windows.Forms.TextBox txtSuggestion;
        private System.Windows.Forms.RadioButton rdBtnEditLexis;
        private System.Windows.Forms.RadioButton rdBtnEditMy;
        private System.Windows.Forms.RadioButton rdBtnEditCiteBoundary;
        private System.Windows.Forms.RadioButton rdBtnLexisSuggestion;
        private System.Windows.Forms.Label lblIdReference;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
    }
}
