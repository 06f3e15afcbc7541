using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Windows.Forms;
using Lanverio.LibCloud;

namespace Lanverio.LibCommon {
    /// <summary>
    /// The cloud's folders, and files unless ShowFolderOnly, under the root node (Name "/"). A folder's
    /// children are listed from the cloud the first time it opens; only files can be checked.
    /// </summary>
    public class DriveTreeView : TreeView {
        public string AddinName { get; set; }
        public CultureInfo UICulture { get; set; }
        public Func<Drive> GetDriveInstance { get; set; }
        public Action<string> StatusLabelTextDel { get; set; }
        public bool ShowFolderOnly { get; set; }
        public List<HBFileInfo> CheckedFileNames { get; } = new List<HBFileInfo>();
        public event EventHandler CheckedFileNamesChanged;

        /// <summary>
        /// Shows the cloud's root, titled AddinName, opened; checked files are dropped.
        /// </summary>
        public void ListRootDir() {
            Nodes.Clear();
            if (CheckedFileNames.Count > 0) {
                CheckedFileNames.Clear();
                CheckedFileNamesChanged?.Invoke(this, EventArgs.Empty);
            }
            Run(() => {
                TreeNode root = CreateNode((HBFileInfo)GetDriveInstance().GetFolderInfo("/").Data);
                root.Text = AddinName ?? root.Name;
                Nodes.Add(root);
                ListDir(root);
                root.Expand();
                SelectedNode = root;
            });
        }

        /// <summary>
        /// Lists the tree again, then opens the folders that were open and selects the node that was
        /// selected, where they still exist.
        /// </summary>
        public void RefreshRootDir() {
            List<string> expanded = new List<string>();
            CollectExpanded(Nodes, expanded);
            string selected = SelectedNode?.Name;
            ListRootDir();
            // Parents come before their children in the list, so each one is found once listed.
            foreach (string name in expanded) {
                TreeNode[] found = Nodes.Find(name, true);
                if (found.Length > 0)
                    found[0].Expand();
            }
            if (selected != null) {
                TreeNode[] found = Nodes.Find(selected, true);
                if (found.Length > 0)
                    SelectedNode = found[0];
            }
        }

        protected override void OnBeforeExpand(TreeViewCancelEventArgs e) {
            base.OnBeforeExpand(e);
            NodeTag tag = e.Node.Tag as NodeTag;
            if (tag != null && !tag.IsListed && !Run(() => ListDir(e.Node)))
                e.Cancel = true;
        }

        protected override void OnBeforeCheck(TreeViewCancelEventArgs e) {
            base.OnBeforeCheck(e);
            NodeTag tag = e.Node.Tag as NodeTag;
            if (tag == null || tag.FileInfo.IsDirectory)
                e.Cancel = true;
        }

        protected override void OnAfterCheck(TreeViewEventArgs e) {
            base.OnAfterCheck(e);
            HBFileInfo fileInfo = ((NodeTag)e.Node.Tag).FileInfo;
            if (e.Node.Checked)
                CheckedFileNames.Add(fileInfo);
            else
                CheckedFileNames.Remove(fileInfo);
            CheckedFileNamesChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Adds the children that the node lacks (a new folder added by a form is kept) in place of
        /// the empty node that let it open.
        /// </summary>
        private void ListDir(TreeNode node) {
            List<HBFileInfo> list = (List<HBFileInfo>)GetDriveInstance().List(node.Name).Data;
            HashSet<string> names = new HashSet<string>();
            for (int i = node.Nodes.Count - 1; i >= 0; i--) {
                if (node.Nodes[i].Tag == null)
                    node.Nodes.RemoveAt(i);
                else
                    names.Add(node.Nodes[i].Name);
            }
            foreach (HBFileInfo fileInfo in list) {
                if ((fileInfo.IsDirectory || !ShowFolderOnly) && names.Add(fileInfo.FullPath))
                    node.Nodes.Add(CreateNode(fileInfo));
            }
            ((NodeTag)node.Tag).IsListed = true;
        }

        private TreeNode CreateNode(HBFileInfo fileInfo) {
            TreeNode node = new TreeNode(fileInfo.Name);
            node.Name = fileInfo.FullPath;
            node.Tag = new NodeTag(fileInfo, !fileInfo.IsDirectory);
            String tooltipText = String.Format("{0}: {1}\n", GetText("Size"), Util.GetFileSizeString(fileInfo.Length));
            tooltipText += String.Format("{0}: {1}\n", GetText("Modified"), fileInfo.LastModified);
            node.ToolTipText = tooltipText;
            if (fileInfo.IsDirectory) {
                node.ImageIndex = 1;
                node.SelectedImageIndex = 1;
                node.Nodes.Add(new TreeNode());
            }
            return node;
        }

        /// <summary>
        /// Runs a cloud call, telling the status label it is loading, then ready or the error.
        /// </summary>
        private bool Run(Action action) {
            StatusLabelTextDel?.Invoke(GetText("LoadingMessage"));
            Cursor cursor = Cursor;
            Cursor = Cursors.WaitCursor;
            try {
                action();
                StatusLabelTextDel?.Invoke(GetText("ReadyMessage"));
                return true;
            }
            catch (Exception ex) {
                Trace.WriteLine(ex.Message + Environment.NewLine + ex.StackTrace);
                StatusLabelTextDel?.Invoke(ex.Message);
                return false;
            }
            finally {
                Cursor = cursor;
            }
        }

        private string GetText(string name) {
            return TextResource.ResourceManager.GetString(name, UICulture);
        }

        private static void CollectExpanded(TreeNodeCollection nodes, List<string> names) {
            foreach (TreeNode node in nodes) {
                if (node.IsExpanded) {
                    names.Add(node.Name);
                    CollectExpanded(node.Nodes, names);
                }
            }
        }
    }
}
