/*
 * Runs a startup self-updater form that checks, downloads and installs the program's own files.
 * When the form loads, a background task fetches a map of relative file paths to MD5 hashes from
 * the update server and compares each entry with the local copy. Changed or missing files are
 * downloaded into an "Update" subfolder and hash-checked, and a staged "updateprocess.exe_"
 * replaces UpdateProcess.exe. The form then either closes with OK or starts UpdateProcess.exe and
 * exits. All status text reaches the label through the Log setter, which marshals onto the UI
 * thread.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace UpdatePanel
{
    public class frmUpdate : Form
    {
        public frmUpdate()
        {
            InitializeComponent();
        }

        private void frmUpdate_Load(object sender, EventArgs e)
        {
            // The whole update runs off the UI thread, so the form stays responsive and every
            // status change has to go through Log rather than touching lbText directly.
            Task.Factory.StartNew(() =>
            {
                Log = "正在连接升级服务器...";
                try
                {
                    bool upToDate = true;
                    using (WebClient client = new WebClient())
                    {
                        Directory.CreateDirectory(Path.Combine(Application.StartupPath, "Update"));
                        Dictionary<string, string> files = new Dictionary<string, string>();
                        int tries = 0;
                        // Only exceptions count as failed attempts. After one-second pauses, the
                        // fifth exception is rethrown to the outer catch. A literal "{}" reply
                        // leaves files empty, so the update loop does nothing and the program is
                        // treated as up to date.
                        while (true)
                        {
                            try
                            {
                                Log = "正在获取服务器升级列表...";
                                string json = client.DownloadString(string.Format("http://update.example/update.ashx?softid={0}",SoftId));
                                if (json == "{}")
                                {
                                    break;
                                }
                                files = JsonConvert.DeserializeObject<Dictionary<string, string>>(json);
                                if (files.Any())
                                {
                                    break;
                                }
                            }
                            catch
                            {
                                if (++tries == 5)
                                {
                                    throw;
                                }
                                Thread.Sleep(1000);
                            }
                        }
                        foreach (var file in files)
                        {
                            string fname = Path.Combine(Application.StartupPath, file.Key);
                            // Rejects any key whose resolved path escapes the program directory,
                            // such as "..\x.dll". The added separator also stops a sibling folder
                            // whose name merely starts with the directory name from passing.
                            if (!Path.GetFullPath(fname).StartsWith(Path.GetFullPath(Application.StartupPath) + Path.DirectorySeparatorChar))
                            {
                                throw new InvalidDataException(string.Format("文件不在程序目录内:{0}", file.Key));
                            }
                            // Keys ending in ".exe_" are compared against the installed name
                            // without the trailing underscore, so "UpdateProcess.exe_" is checked
                            // against "UpdateProcess.exe".
                            bool notexist = !File.Exists(fname.ToLower().EndsWith(".exe_")? fname.Substring(0,fname.Length-1) : fname);
                            string md5 = GetFileMd5(fname.ToLower().EndsWith(".exe_") ? fname.Substring(0, fname.Length - 1) : fname);
                            // GetFileMd5 returns an empty string for a missing file, so it always
                            // differs here. The comparison is case-sensitive, so server hashes
                            // must be uppercase hex to match.
                            bool differs = md5 != file.Value;
                            if (notexist || differs)
                            {
                                upToDate = false;
                                Log = string.Format("正在升级文件:{0}...", file.Key);
                                string downloadUrl = string.Format("http://files.example/WeChat/App{0}/{1}",SoftId,file.Key);
                                Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(Application.StartupPath, "Update", file.Key)));
                                // The download goes to the Update subfolder, not over the live
                                // file, so running binaries are never overwritten in place.
                                fname = Path.Combine(Application.StartupPath, "Update", file.Key);
                                // The retry counter is reset for each file, giving every download
                                // its own five attempts.
                                tries = 0;
                                while (true)
                                {
                                    try
                                    {
                                        client.DownloadFile(downloadUrl, fname);
                                        md5 = GetFileMd5(fname);
                                        if (md5 == file.Value)
                                        {
                                            Log = string.Format("文件Hash:{0}校验成功...", file.Key);
                                        }
                                        else
                                        {
                                            // A bad download is deleted and thrown as an
                                            // exception, so the catch below counts a hash mismatch
                                            // as a failed attempt, just like a network error.
                                            File.Delete(fname);
                                            throw new InvalidDataException(string.Format("文件Hash:{0}校验失败{1}:{2}...", file.Key, md5, file.Value));
                                        }
                                        break;
                                    }
                                    catch
                                    {
                                        if (++tries == 5)
                                        {
                                            throw;
                                        }
                                        Thread.Sleep(1000);
                                    }
                                }
                            }
                        }
                        // Only the top level of the Update folder is scanned, so a staged updater
                        // in a subfolder is not installed here.
                        foreach(var f in Directory.GetFiles(Path.Combine(Application.StartupPath, "Update")))
                        {
                            if (f.ToLower().EndsWith("updateprocess.exe_"))
                            {
                                try
                                {
                                    // Any running process whose name contains "updateprocess" is
                                    // killed first, so that the copy below can overwrite
                                    // UpdateProcess.exe.
                                    foreach (var p in Process.GetProcesses())
                                    {
                                        if (p.ProcessName.ToLower().Contains("updateprocess"))
                                        {
                                            p.Kill();
                                        }
                                        p.Dispose();
                                    }
                                    new FileInfo(f).CopyTo(Path.Combine(Application.StartupPath, "UpdateProcess.exe"), true);
                                }
                                catch
                                {
                                    // A failed kill or copy does not stop the update. The message
                                    // stays visible for five seconds, then the loop continues.
                                    Log = "结束UpdateProcess失败,请手工结束...";
                                    Thread.Sleep(5000);
                                }
                            }
                        }
                    }

                    if (upToDate)
                    {
                        Log = "软件是最新版本,正在启动软件...";
                        Thread.Sleep(2000);
                        // Setting DialogResult on the UI thread closes the form when it is shown
                        // modally, letting the caller go on to start the program.
                        this.Invoke(new EventHandler((ad, g) => 
                        {
                            this.DialogResult = System.Windows.Forms.DialogResult.OK;
                        }));
                    }
                    else
                    {
                        Log = "软件升级完毕,正在重启软件..";
                        Thread.Sleep(2000);

                        //启动自己版本的UpdateProcess重启软件
                        string updateProcess = Path.Combine(Application.StartupPath, "UpdateProcess.exe");
                        if (File.Exists(updateProcess))
                        {
                            Process p = new Process();
                            p.StartInfo = new ProcessStartInfo()
                            {
                                CreateNoWindow = true,
                                UseShellExecute = false,
                                FileName= updateProcess,
                                Arguments = Process.GetCurrentProcess().ProcessName
                            };
                            // The current process name is passed as the argument to
                            // UpdateProcess.exe.
                            p.Start();
                        }
                        else
                        {
                            Log = "未找到升级文件...";
                            Thread.Sleep(3000);
                        }
                        // The program exits whether or not UpdateProcess.exe was found and
                        // started.
                        Environment.Exit(0);
                    }
                }
                catch(Exception ex)
                {
                    // After an error the form stays open showing the message. The Close button,
                    // whose DialogResult is Cancel, is then the way out.
                    this.Log = "升级出错:"+ex.Message;
                    Thread.Sleep(3000);
                }
            });
        }

        /// <summary>
        /// Returns the file's MD5 as uppercase hex, for example a byte 0x0A becomes "0A". Any read
        /// failure, including a missing file, yields an empty string instead of throwing.
        /// </summary>
        private static string GetFileMd5(string input)
        {
            try
            {
                byte[] file = File.ReadAllBytes(input);
                byte[] md5_out = MD5.Create().ComputeHash(file);
                StringBuilder sb = new StringBuilder();
                foreach (byte b in md5_out)
                    sb.Append(b.ToString("x2"));
                return sb.ToString().ToUpper();
            }
            catch
            {
                return "";
            }
        }
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Write-only and blocking: Invoke waits until the UI thread has set the label, so calling
        /// it before the form's handle exists would throw.
        /// </summary>
        public string Log
        {
            set 
            {
                this.Invoke(new EventHandler((e, g) => 
                {
                    this.lbText.Text = value;
                }));
            }
        }
        /// <summary>
        /// Used in both the list request and the download URL, so it selects which product's file
        /// set is fetched.
        /// </summary>
        public string SoftId = "10002";

        private System.Windows.Forms.Button btnClose;
        private System.Windows.Forms.Label lbText;

        /// <summary>
        /// Disposes designer components only when called from Dispose(), not from a finalizer.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The Load handler is attached here, so the update task starts only after the controls
        /// exist and the form is first shown.
        /// </summary>
        private void InitializeComponent()
        {
            this.btnClose = new System.Windows.Forms.Button();
            this.lbText = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // btnClose
            // 
            this.btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnClose.Location = new System.Drawing.Point(220, 99);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(75, 23);
            this.btnClose.TabIndex = 8;
            this.btnClose.Text = "关闭";
            this.btnClose.UseVisualStyleBackColor = true;
            // 
            // lbText
            // 
            this.lbText.Dock = System.Windows.Forms.DockStyle.Top;
            this.lbText.Location = new System.Drawing.Point(10, 0);
            this.lbText.Name = "lbText";
            this.lbText.Padding = new System.Windows.Forms.Padding(0, 0, 0, 20);
            this.lbText.Size = new System.Drawing.Size(501, 88);
            this.lbText.TabIndex = 6;
            this.lbText.Text = "...";
            this.lbText.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            // 
            // frmUpdate
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(521, 147);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.lbText);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmUpdate";
            this.Padding = new System.Windows.Forms.Padding(10, 0, 10, 0);
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "系统初始化";
            this.Load += new System.EventHandler(this.frmUpdate_Load);
            this.ResumeLayout(false);
        }
    }
}
