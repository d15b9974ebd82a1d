/*
 * Shows the found cites in a window beside the open Word document and lets the user jump to each
 * one. The constructor builds the controls, fills them through fileList and shows the form without
 * blocking. The ReadOrder tab lists every cite in list order, and the By Type tab groups the cites
 * under one parent node per pattern. Picking a list entry selects the cite's span in Word and
 * writes its fields into the details box.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Office.Interop.Word;


using SimpleFormFramework;

namespace CitrusFunctionality
{
	public partial class CiteListDisplay : Form
	{
		/// <summary>
		/// Kept in the same order as the list box items, so a list index maps straight to a cite.
		/// </summary>
		List<FindDocumentCites.DocToolsCite> citeList;
		/// <summary>
		/// Word document whose story ranges are selected when a cite is picked.
		/// </summary>
		Document oDoc;

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.GroupBox groupBox2;
		private System.Windows.Forms.TextBox txtDetails;
		private System.Windows.Forms.SplitContainer splitContainer1;
		private System.Windows.Forms.TabControl tabControl;
		private System.Windows.Forms.TabPage tabPage1;
		private System.Windows.Forms.ListBox lstCites;
		private System.Windows.Forms.TabPage tabPage2;
		private System.Windows.Forms.TreeView treeView1;

		/// <summary>
		/// InitializeComponent must run before fileList, since fileList adds to controls it
		/// creates; the title shows the seconds value passed in.
		/// </summary>
		public CiteListDisplay(List<FindDocumentCites.DocToolsCite> cl, Document wd, int seconds)
		{
			citeList = cl; oDoc = wd;
			InitializeComponent();
			Text = "CiteListDisplay - Elapsed Time : " + seconds.ToString() + " seconds";
			fileList();
			Show();
		}
		public void fileList()
		{
			foreach (FindDocumentCites.DocToolsCite item in citeList)
			{
				lstCites.Items.Add(item.fullText);
				//used to capture the different type of cites

				if (treeView1.Nodes.ContainsKey(item.pattern))
				{
					// Group nodes are found by Name, which holds the pattern. The count shown is
					// the child count plus the one being added, so a third cite of pattern P turns
					// the text into P(3).
					myTreeNode parent = (myTreeNode)treeView1.Nodes[item.pattern];
					parent.Text = parent.Name + "(" + (parent.Nodes.Count + 1).ToString() + ")";
					myTreeNode node = new myTreeNode(item);
					node.Name = item.fullText;
					node.Text = item.fullText; ;
					node.cite = item;
					parent.Nodes.Add(node);

				}
				else
				{
					// The first cite of a pattern makes the group node; its cite is cleared so
					// only leaf nodes carry a cite.
					myTreeNode parent = new myTreeNode(item);
					parent.Name = item.pattern;
					parent.Text = item.pattern + "(" + 1 + ")";
					parent.cite = null;
					treeView1.Nodes.Add(parent);
					myTreeNode node = new myTreeNode(item);
					node.Name = item.fullText;
					node.Text = item.fullText; ;
					node.cite = item;
					parent.Nodes.Add(node);
				}

			}
		}

		private void lstCites_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (lstCites.SelectedIndex == -1)
				return;
			FindDocumentCites.DocToolsCite c = citeList[lstCites.SelectedIndex];
			// Starts from the whole story the cite lives in and narrows it to the cite's stored
			// offsets, so selecting it moves Word's selection onto the cite.
			Range tRange = oDoc.StoryRanges[c.story];
			tRange.Start = Convert.ToInt32(c.start);
			tRange.End = Convert.ToInt32(c.end);
			tRange.Select();

			txtDetails.Text = "Full Text      : " + c.fullText + System.Environment.NewLine;
			txtDetails.Text += "Short Text     : " + c.shortText + System.Environment.NewLine;
			txtDetails.Text += "isParallel     : " + c.isParallel + System.Environment.NewLine;
			txtDetails.Text += "Parallel       : " + c.parallel + System.Environment.NewLine;
			txtDetails.Text += "Start          : " + c.start.ToString() + System.Environment.NewLine;
			txtDetails.Text += "End            : " + c.end.ToString() + System.Environment.NewLine;
			txtDetails.Text += "Pattern        : " + c.pattern + System.Environment.NewLine;
			txtDetails.Text += "ReadOrderIndex : " + c.readOrderIndex.ToString() + System.Environment.NewLine;
			txtDetails.Text += "Index          : " + c.index.ToString() + System.Environment.NewLine;
			string citeType = "CiteType       : " + c.citeType.ToString();
			// Only culprit cites get the finder appended in parentheses.
			if (c.citeType == FindDocumentCites.CiteType.culprit)
				citeType += " (" + c.foundBy + ")";
			txtDetails.Text += citeType + System.Environment.NewLine;
			txtDetails.Text += "StoryType      : " + c.story.ToString() + System.Environment.NewLine;

			txtDetails.Text += "PinPage        : " + c.PinPage + System.Environment.NewLine;
			txtDetails.Text += "Bookmark Name  : " + c.name + System.Environment.NewLine;
		}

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
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.txtDetails = new System.Windows.Forms.TextBox();
			this.splitContainer1 = new System.Windows.Forms.SplitContainer();
			this.tabControl = new System.Windows.Forms.TabControl();
			this.tabPage1 = new System.Windows.Forms.TabPage();
			this.tabPage2 = new System.Windows.Forms.TabPage();
			this.lstCites = new System.Windows.Forms.ListBox();
			this.treeView1 = new System.Windows.Forms.TreeView();
			this.groupBox1.SuspendLayout();
			this.groupBox2.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
			this.splitContainer1.Panel1.SuspendLayout();
			this.splitContainer1.Panel2.SuspendLayout();
			this.splitContainer1.SuspendLayout();
			this.tabControl.SuspendLayout();
			this.tabPage1.SuspendLayout();
			this.tabPage2.SuspendLayout();
			this.SuspendLayout();
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.tabControl);
			this.groupBox1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.groupBox1.Location = new System.Drawing.Point(0, 0);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(542, 239);
			this.groupBox1.TabIndex = 0;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Cites";
			// 
			// groupBox2
			// 
			this.groupBox2.Controls.Add(this.txtDetails);
			this.groupBox2.Dock = System.Windows.Forms.DockStyle.Fill;
			this.groupBox2.Location = new System.Drawing.Point(0, 0);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.Size = new System.Drawing.Size(542, 238);
			this.groupBox2.TabIndex = 1;
			this.groupBox2.TabStop = false;
			this.groupBox2.Text = "Details";
			// 
			// txtDetails
			// 
			this.txtDetails.Dock = System.Windows.Forms.DockStyle.Fill;
			this.txtDetails.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.txtDetails.Location = new System.Drawing.Point(3, 16);
			this.txtDetails.Multiline = true;
			this.txtDetails.Name = "txtDetails";
			this.txtDetails.ScrollBars = System.Windows.Forms.ScrollBars.Both;
			this.txtDetails.Size = new System.Drawing.Size(536, 219);
			this.txtDetails.TabIndex = 0;
			// 
			// splitContainer1
			// 
			this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.splitContainer1.Location = new System.Drawing.Point(0, 0);
			this.splitContainer1.Name = "splitContainer1";
			this.splitContainer1.Orientation = System.Windows.Forms.Orientation.Horizontal;
			this.splitContainer1.Panel1.Controls.Add(this.groupBox1);
			this.splitContainer1.Panel2.Controls.Add(this.groupBox2);
			this.splitContainer1.Size = new System.Drawing.Size(542, 481);
			this.splitContainer1.SplitterDistance = 239;
			this.splitContainer1.TabIndex = 2;
			// 
			// tabControl
			// 
			this.tabControl.Controls.Add(this.tabPage1);
			this.tabControl.Controls.Add(this.tabPage2);
			this.tabControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tabControl.Location = new System.Drawing.Point(3, 16);
			this.tabControl.Name = "tabControl";
			this.tabControl.SelectedIndex = 0;
			this.tabControl.Size = new System.Drawing.Size(536, 220);
			this.tabControl.TabIndex = 0;
			// 
			// tabPage1
			// 
			this.tabPage1.Controls.Add(this.lstCites);
			this.tabPage1.Location = new System.Drawing.Point(4, 22);
			this.tabPage1.Name = "tabPage1";
			this.tabPage1.Padding = new System.Windows.Forms.Padding(3);
			this.tabPage1.Size = new System.Drawing.Size(528, 194);
			this.tabPage1.TabIndex = 0;
			this.tabPage1.Text = "ReadOrder";
			this.tabPage1.UseVisualStyleBackColor = true;
			// 
			// tabPage2
			// 
			this.tabPage2.Controls.Add(this.treeView1);
			this.tabPage2.Location = new System.Drawing.Point(4, 22);
			this.tabPage2.Name = "tabPage2";
			this.tabPage2.Padding = new System.Windows.Forms.Padding(3);
			this.tabPage2.Size = new System.Drawing.Size(528, 194);
			this.tabPage2.TabIndex = 1;
			this.tabPage2.Text = "By Type";
			this.tabPage2.UseVisualStyleBackColor = true;
			// 
			// lstCites
			// 
			this.lstCites.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lstCites.FormattingEnabled = true;
			this.lstCites.Location = new System.Drawing.Point(3, 3);
			this.lstCites.Name = "lstCites";
			this.lstCites.Size = new System.Drawing.Size(522, 188);
			this.lstCites.TabIndex = 0;
			this.lstCites.SelectedIndexChanged += new System.EventHandler(this.lstCites_SelectedIndexChanged);
			// 
			// treeView1
			// 
			this.treeView1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.treeView1.Location = new System.Drawing.Point(3, 3);
			this.treeView1.Name = "treeView1";
			this.treeView1.Size = new System.Drawing.Size(522, 188);
			this.treeView1.TabIndex = 0;
			this.treeView1.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeView1_AfterSelect);
			// 
			// CiteListDisplay
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(542, 481);
			this.Controls.Add(this.splitContainer1);
			this.Name = "CiteListDisplay";
			this.Text = "CiteListDisplay";
			this.groupBox1.ResumeLayout(false);
			this.groupBox2.ResumeLayout(false);
			this.groupBox2.PerformLayout();
			this.splitContainer1.Panel1.ResumeLayout(false);
			this.splitContainer1.Panel2.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
			this.splitContainer1.ResumeLayout(false);
			this.tabControl.ResumeLayout(false);
			this.tabPage1.ResumeLayout(false);
			this.tabPage2.ResumeLayout(false);
			this.ResumeLayout(false);
		}

        class myTreeNode : TreeNode
        {
            public FindDocumentCites.DocToolsCite cite;
            public myTreeNode(FindDocumentCites.DocToolsCite c)
            {
                cite = c;
            }
        }
	}
}
