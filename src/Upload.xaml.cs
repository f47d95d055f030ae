/*
 * Uploads one local file in chunks and then posts a share entry. The upload button checks that
 * title and content are filled in, then UpLoadFile reads the whole file into memory as
 * 1,024,000-byte chunks. A background thread hands each chunk to Post one second apart. Post sends
 * each chunk on its own thread with an asynchronous WebClient, and every completion lands in
 * w_UploadDataCompleted. That handler counts finished chunks against max through the static
 * counters and, after the last one, posts the entry if no chunk failed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Net;
using System.IO;
using System.Diagnostics;
using System.Threading;
namespace PrivaZo
{
    /// <summary>
    /// Upload.xaml 的交互逻辑
    /// </summary>
    public partial class Upload : Window
    {
        private string path = "";

        private int pid;

        private string vt = "";

        private string vc="";

        /// <summary>
        /// max and finished are static, so every Upload window shares them; UpLoadFile resets them
        /// before it reads the file.
        /// </summary>
        private static int max;

        private static int finished;

        /// <summary>
        /// Set when a chunk upload fails; the entry is then not posted.
        /// </summary>
        private static bool failed;

        /// <summary>
        /// Times the span from the first chunk sent to the last completion; the elapsed
        /// milliseconds go to the console.
        /// </summary>
        private Stopwatch sw = new Stopwatch();
        private string filename = "";
        public Upload(string _path)
        {
            InitializeComponent();
            path = _path;
            btnupload.MouseLeftButtonDown += new MouseButtonEventHandler(btnupload_MouseLeftButtonDown);
            btncancel.MouseLeftButtonDown +=new MouseButtonEventHandler(btncancel_MouseLeftButtonDown);
        }

        private void btncancel_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.Close();
        }

        private void btnupload_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (string.IsNullOrEmpty(vtitle.Text))
            {
                MessageBox.Show("请输入标题");
                return;
            }
            if (string.IsNullOrEmpty(vcontent.Text))
            {
                MessageBox.Show("请输入内容");
                return;
            }
            vt = vtitle.Text;
            vc = vcontent.Text;
            this.UpLoadFile(path);
        }

        public void UpLoadFile(string filepath)
        {
            // The name is the text after the last backslash, so C:\v\a.mp4 gives a.mp4; it names
            // every chunk on the server and goes into the media tag.
            var arrfile = filepath.Split('\\');
            filename = arrfile[arrfile.Length - 1];
            max = 0;
            finished = 0;
            failed = false;
            // A process-wide limit on concurrent connections per host, so many chunk requests can
            // be open at once.
            ServicePointManager.DefaultConnectionLimit = 512;//设置最大socket连接数为512
            FileStream fs = new FileStream(filepath, FileMode.Open);
            List<byte[]> libyte = new List<byte[]>();
            while (true)
            {
                var size = 1024000;
                var bf = new byte[size];
                var r = fs.Read(bf, 0, bf.Length);
                // An empty file yields no chunks and max stays 0, so no completion runs and
                // nothing is posted.
                if (r == 0)
                    break;

                // Only the last chunk can be short, and it is trimmed to the bytes read. For
                // example, a 2,500,000-byte file gives chunks of 1,024,000, 1,024,000 and 452,000
                // bytes, and max is 3.
                if (r != bf.Length)
                {
                    var tbf = bf.ToList();
                    while (tbf.Count != r)
                    {
                        tbf.RemoveAt(tbf.Count - 1);
                    }
                    bf = tbf.ToArray();
                }

                libyte.Add(bf);
                max++;
            }
            pload.Visibility = Visibility.Visible;
            this.pload.Maximum = libyte.Count;
            sw.Restart();
            // Chunks are started in order with a one-second pause. Each Post returns at once, so
            // several uploads can overlap and complete out of order.
            new Thread(delegate() {
                for (int i = 0; i < libyte.Count; i++)
                {
                    Post(libyte[i], i, this.filename);
                    Thread.Sleep(1000);
                }
            }).Start();
            // All the data is already held in libyte, so closing the stream here doesn't affect
            // the sending thread.
            fs.Close();
        }

        public void Post(byte[] bf,int postion,string filename1)
        {
            new Thread(delegate() {
                WebClient client = new WebClient();
                client.UploadProgressChanged += new UploadProgressChangedEventHandler(w_UploadProgressChanged);
                client.UploadDataCompleted += new UploadDataCompletedEventHandler(w_UploadDataCompleted);
                // The chunk index goes in the postion query value, next to the escaped file name.
                client.UploadDataAsync(new Uri(Common.serverurl + "/upfile?filename=" + Uri.EscapeDataString(filename1) + "&postion=" + postion), bf);
            }).Start();

        }

        private void w_UploadProgressChanged(object sender, UploadProgressChangedEventArgs e)
        {

        }

        /// <summary>
        /// Runs once per chunk on a completion thread, on errors too; several can run at once, so
        /// the count is taken with Interlocked.
        /// </summary>
        private void w_UploadDataCompleted(object sender, UploadDataCompletedEventArgs e)
        {
            // A failed chunk is logged and still counted, so the final check below is still
            // reached.
            if (e.Error != null)
            {
                failed = true;
                Data.LogData.SaveLog("上传出错:" + e.Error.Message);
            }
            int done = Interlocked.Increment(ref finished);

            this.Dispatcher.Invoke(new Action(()=>{
                // Reads the shared count when the UI thread runs, so it may already include later
                // chunks; done holds this chunk's own count.
                pload.Value = finished;
            }));

            Console.WriteLine(max+" "+finished);
            // When every chunk has completed and none failed, the entry is posted with a media tag
            // that embeds the file name.
            if (done == max)
            {
                Console.WriteLine(sw.ElapsedMilliseconds);
                sw.Stop();
                // failed short-circuits the expression, so Webapi.Post isn't called after any
                // chunk error. Post gets the content first and the title plus the media tag
                // second.
                bool posted = !failed && Data.Webapi.Post(vc, vt + "[media=mp4,500,375]http://down.videoshare.example/video/" + filename + "[/media]");
                this.Dispatcher.Invoke(new Action(() => {
                    if (!posted)
                    {
                        MessageBox.Show("上传分享失败");
                        return;
                    }
                    MessageBox.Show("上传分享成功");
                    this.Close();
                }));
            }
        }
    }
}
