/*
 * Page that lists add-ons by category and lets the user install, update, delete or inspect each
 * one from a right-click menu. The category menu and the add-on cards are fetched on worker
 * threads and built on the UI thread through the Dispatcher. Each card is a Grid whose Tag holds
 * its addonslist item; the menu handlers walk from the clicked label back to that Grid, act on the
 * item, then rebuild the card from its new InstallState. Installing downloads the zip into a local
 * down folder, shows progress on the card's overlay and installs it when the download completes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Navigation;
using PrivaZo.Data;
using PrivaZo.Modes;
using System.Threading;
using System.Net;
using System.Diagnostics;
using System.IO;
namespace PrivaZo
{
    /// <summary>
    /// PageAddons.xaml 的交互逻辑
    /// </summary>
    public partial class PageAddons : PageFunction<string>
    {
        public PageAddons()
        {
            InitializeComponent();
            // Returns at once; the menu fills in later, when the worker thread posts its result to
            // the Dispatcher.
            LoadMenu();
           Common. GetSetting();
        } 
        public void LoadMenu() 
        {
            // Fetching the categories runs off the UI thread, and only the element building is
            // posted back, because WPF controls must be touched from the thread that owns them.
            Thread th = new Thread(() => 
            {
                List<AddonsTypeMode> typelist = AddonsData.GetAddonsType();
                this.Dispatcher.BeginInvoke(new Action(() => 
                {
                    AddonsTypeList.Children.Clear();
                    int i = 0;
                    foreach (var item in typelist) 
                    {
                        i++;
                        TextBlock tbl = new TextBlock();
                        tbl.Style = this.FindResource("AddonsMenuHover") as Style;
                        // The category id is kept in Tag and parsed back to an int in
                        // AddonsTypeClick.
                        tbl.Tag = item.id;
                        tbl.MouseLeftButtonDown += AddonsTypeClick;                       
                        tbl.Text = item.TypeName;
                        AddonsTypeList.Children.Add(tbl);
                        // The first category is selected as soon as it is added, which also loads
                        // its add-ons; with an empty category list nothing is selected.
                        if (i==1) 
                        {
                            AddonsTypeClick(tbl, null);
                        }
                    }
                }));
            });
            th.Start();
        }
        /// <summary>
        /// Resets every category entry to the hover style, marks the clicked one as selected and
        /// loads that category's add-ons. It is also called with a null event argument for the
        /// initial selection, which works because e is never read.
        /// </summary>
        private void AddonsTypeClick(object sender, MouseButtonEventArgs e)
        {
            var tbox = sender as TextBlock;           
            foreach (TextBlock tr in AddonsTypeList.Children) 
            {
                tr.Style = this.FindResource("AddonsMenuHover") as Style;
            }
            tbox.Style = this.FindResource("AddonsMenuSelect") as Style;
            BindAddons(int.Parse(tbox.Tag.ToString()));
        }
        /// <summary>
        /// 插件绑定
        /// </summary>
        private void BindAddons(int typeid)
        {
            // The full list is fetched on each call and filtered in memory.
            Thread th = new Thread(delegate()
            {
                List<addonslist> alist = AddonsData.GetAddons();
                List<addonslist> taddons = alist.Where(x => x.TypeID == typeid).ToList();
                // Two ids replace the TypeID filter: -1 keeps add-ons whose InstallState is 1 or
                // 2, and -2 keeps the whole list.
                if (typeid==-1) 
                {//过滤已安装插件
                    taddons = alist.Where(x => x.InstallState == 1 || x.InstallState == 2).ToList();
                }
                if (typeid == -2) 
                {//全部
                    taddons = alist;
                }
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    // Clearing first means a later bind replaces the cards rather than appending
                    // to them.
                    AddonsList.Children.Clear();
                    foreach (addonslist item in taddons)
                    {
                        System.Windows.Controls.Grid aGrid = new System.Windows.Controls.Grid();                        
                        BindAddonsChildren(aGrid, item);
                        AddonsList.Children.Add(aGrid);
                    }
                }));
            });
            th.Start();
        }
        /// <summary>
        /// Fills a card for one add-on. It is also used to redraw an existing card after its
        /// InstallState changes, so callers must clear the Grid's children first. The Tag set here
        /// is how every menu handler finds the item again.
        /// </summary>
        private void BindAddonsChildren(Grid agrid,addonslist item) 
        {
            string showstyle = "Addonsinfo";
            agrid.Tag = item;
            ContextMenu cMenu = new ContextMenu();
            // InstallState picks the first menu entry: 0 offers install, 1 offers update (also
            // routed to InsertAddons), and 2 offers delete and switches to the AddonsinfoInsert
            // style. Any other value gets only the details entry.
            if (item.InstallState == 0) 
            {
                Label la = new Label();
                la.MouseLeftButtonDown +=InsertAddons;
                la.Content = "安装插件";
                cMenu.Items.Add(la);
            }
            if (item.InstallState == 1) 
            {
                Label la = new Label();
                la.MouseLeftButtonDown += InsertAddons;
                la.Content = "更新插件";
                cMenu.Items.Add(la);
                showstyle = "Addonsinfo";
            }
            if (item.InstallState == 2) 
            {
                Label la = new Label();
                la.MouseLeftButtonDown +=DeleteAddons;
                la.Content = "删除插件";
                cMenu.Items.Add(la);
                showstyle = "AddonsinfoInsert";
            }
            Label infola = new Label();
            infola.MouseLeftButtonDown += ShowAddonsInfo;
            infola.Content = "插件详情";
            cMenu.Items.Add(infola);
            agrid.ContextMenu = cMenu;
            agrid.ToolTip = "右键安装卸载";            
            agrid.Style = this.FindResource(showstyle) as Style;
            Label l = new Label();
            l.Width = 197;
            l.Height = 30;
            l.Margin = new Thickness(0,0,63,80);
            l.Content = item.AddonsName;
            Label l2 = new Label();
            // The small badge beside the name gets the AddonsUpdate style only when InstallState
            // is 1.
            if (item.InstallState == 1) 
            {
                l2.Style = this.FindResource("AddonsUpdate") as Style;
            }           
            l2.Margin = new Thickness(197, 0, 0, 80);
            l2.Width = 63;
            l2.Height = 30;           
            TextBlock l3 = new TextBlock();
            l3.TextWrapping = TextWrapping.Wrap;
            l3.Height = 65;
            l3.Width =240;
            l3.Margin = new Thickness(10,35,0,0);
            l3.Text = item.AddonsDesc;
            agrid.Children.Add(l);
            agrid.Children.Add(l2);
            agrid.Children.Add(l3);
            // Hidden overlay with a progress bar along its bottom edge. InsertAddons finds it as
            // the Grid's last child and the bar as its first child, so it must stay the last
            // element added.
            Grid downgrid = new Grid();           
            downgrid.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
            downgrid.Height = 110;
            downgrid.VerticalAlignment = System.Windows.VerticalAlignment.Top;
            downgrid.Width = 260;
            downgrid.Background = System.Windows.Media.Brushes.Black;
            downgrid.Opacity = 0.75d;
            downgrid.Visibility = Visibility.Hidden;             
            ProgressBar pbar = new ProgressBar();
            pbar.Height = 6;
            pbar.Margin = new Thickness(0,104,0,0);
            pbar.Width = 260;
            downgrid.Children.Add(pbar);
            agrid.Children.Add(downgrid);
        }
        /// <summary>
        /// 显示更新介绍
        /// </summary>
        private void ShowAddonsInfo(object sender, MouseButtonEventArgs e) 
        {
            // The clicked Label sits directly in the ContextMenu, whose PlacementTarget is the
            // card Grid; the Grid's Tag gives back the add-on item.
            Label l = e.Source as Label;
            ContextMenu cm = l.Parent as ContextMenu;
            Grid gr = cm.PlacementTarget as Grid;
            addonslist aItem = gr.Tag as addonslist;
            // Shows the item's VersionLog in a modal window.
            addonsinfo ainfo = new addonsinfo(aItem.VersionLog);
            ainfo.ShowInTaskbar = false;
            ainfo.ShowDialog();
        }
        /// <summary>
        /// 删除插件
        /// </summary>
        private void DeleteAddons(object sender, MouseButtonEventArgs e)
        {
            Label l = e.Source as Label;
            ContextMenu cm = l.Parent as ContextMenu;
            Grid gr = cm.PlacementTarget as Grid;
            addonslist aItem = gr.Tag as addonslist;
            // The package name is the zip name with ".zip" removed, so "foo.zip" becomes "foo".
            // The card is then redrawn in the not-installed state without refetching the list.
            AddonsData.DeleteAddons(aItem.zipname.Replace(".zip", ""));
            aItem.InstallState = 0;
            gr.Children.Clear();
            BindAddonsChildren(gr, aItem);
        }
        private void InsertAddons(object sender, MouseButtonEventArgs e) 
        {
            Label l = e.Source as Label;
            ContextMenu cm = l.Parent as ContextMenu;
            Grid gr = cm.PlacementTarget as Grid;
            addonslist aItem = gr.Tag as addonslist;
            // The folder path ends with a separator so that the prefix test below cannot match a
            // sibling folder whose name merely begins with down, such as downloads.
            string downdir = Path.GetFullPath(Path.Combine(Environment.CurrentDirectory, "down")) + Path.DirectorySeparatorChar;
            string savepath;
            try
            {
                // Resolving collapses any ".." in the zip name; if it throws, the error is logged
                // and nothing is downloaded.
                savepath = Path.GetFullPath(Path.Combine(downdir, aItem.zipname));
            }
            catch (Exception ec)
            {
                LogData.SaveLog("下载出错:" + ec.Message + ec.StackTrace);
                return;
            }
            // A name like "..\x.zip" resolves outside the down folder, fails this prefix test, and
            // is logged and skipped.
            if (!savepath.StartsWith(downdir, StringComparison.OrdinalIgnoreCase))
            {
                LogData.SaveLog("插件文件名无效:" + aItem.zipname);
                return;
            }
            // Reveals the progress overlay that BindAddonsChildren added last.
            Grid g = gr.Children[gr.Children.Count-1] as Grid;
            g.Visibility = Visibility.Visible;
            ProgressBar pbar = g.Children[0] as ProgressBar;
            WebClient client = new WebClient();
            try
            {//远程文件下载
                // The count request is synchronous and runs before the download starts. If it or
                // the download start throws, no file is fetched and the overlay is hidden again.
                client.DownloadString(Common.serverurl + "/Addons/UpdateCount/" + aItem.AddonsID);
                string downurl = Common.serverurl + "/addonsdown/" + aItem.zipname;
                client.DownloadFileAsync(new Uri(downurl), savepath);
            }
            catch (Exception ec)
            {
                LogData.SaveLog("下载出错:" + ec.Message+ec.StackTrace);
                client.Dispose();
                g.Visibility = Visibility.Hidden;
                return;
            }            
            // The bar's value follows the percentage that WebClient reports.
            client.DownloadProgressChanged += new DownloadProgressChangedEventHandler((sender1, downe) =>
            {                   
                pbar.Value = downe.ProgressPercentage;                
            });
            // On success the zip is installed into the AddonsPath from the settings, and the card
            // is redrawn as installed (state 2) only when InstallAddons returns true. Download and
            // install errors are logged and leave the card in its previous state.
            client.DownloadFileCompleted += new System.ComponentModel.AsyncCompletedEventHandler((sender1, downe) =>
            {
                client.Dispose();
                g.Visibility = Visibility.Hidden;
                if (downe.Error == null)
                {
                    try
                    {
                        if (Common.InstallAddons(savepath, Common.GetSetting().AddonsPath))
                        {
                            aItem.InstallState = 2;
                            gr.Children.Clear();
                            BindAddonsChildren(gr, aItem);
                        }
                    }
                    catch (Exception ex) 
                    {
                        LogData.SaveLog("安装插件出错:" + ex.Message + ex.StackTrace);
                    }                   
                }
                else
                {
                    LogData.SaveLog("下载出错:" + downe.Error.Message);
                }
            });
        }
    }
}
