/*
 * Records the default capture device to a WAV file through NAudio's WASAPI capture and can convert
 * the result to MP3 with an external encoder. One shared instance from Intance holds the device,
 * capture and writer; StartRecording checks the device, starts capture and waits until it runs,
 * capture_DataAvailable then writes buffers while the status is Recording, and StopAndSave asks
 * the capture to stop, after which capture_RecordingStopped closes the file and releases the
 * capture. Pause and ResumeRecording only switch the status, so audio that arrives while paused is
 * dropped rather than written.
 */
using NAudio.Wave;
using System;
using System.Linq;
using NAudio.CoreAudioApi;
using System.Threading;
using System.Diagnostics;
using System.Windows;
using System.IO;


namespace FenroVia.SyvaNo.Helpers
{
    public class WAVRecorder
    {
        static WAVRecorder _intance;
        static object lockobj = new object();
        MMDevice SelectedDevice;
        WasapiCapture capture;
        WaveFileWriter writer;
        /// <summary>
        /// Taken from the thread that first reads Intance; UpdatePeakMeter posts to it, so that
        /// thread needs a synchronization context.
        /// </summary>
        readonly SynchronizationContext synchronizationContext;
        float peak;

        public RecordStatusEnum RecordStatus
        {
            get { return recordStatus; }
            set { recordStatus = value; }
        }
        RecordStatusEnum recordStatus = RecordStatusEnum.NoStart;

        WAVRecorder()
        {
            synchronizationContext = SynchronizationContext.Current;
        }

        public static WAVRecorder Intance
        {
            get
            {
                // Double-checked lock: the inner test stops two threads that both saw null from
                // each creating an instance.
                if (_intance == null)
                {
                    lock (lockobj)
                    {
                        if (_intance == null)
                        {
                            _intance = new WAVRecorder();
                        }
                    }
                }
                return _intance;
            }
        }

        string wavFileName;
        /// <summary>
        /// 当前录制时间长度，单位毫秒
        /// </summary>
        public int CurRecordingTimeLength { get; set; }

        public string StartRecording(string filename)
        {
            // An empty string means success; any other value is a message for the user.
            string result = string.Empty;
            bool hasDevice = CheckRecordDevice();
            if (!hasDevice)
            {
                result = "请先插入录音设备！";
                return result;
            }
            if (writer != null)
            {
                //上一段录音的停止事件还未到达，先关闭它的文件
                writer.Dispose();
                writer = null;
            }
            wavFileName = filename;
            // Uses SelectedDevice, which CheckRecordDevice has just set.
            capture = new WasapiCapture(SelectedDevice);
            capture.StartRecording();
            capture.RecordingStopped += capture_RecordingStopped;
            capture.DataAvailable += capture_DataAvailable;
            // Polls up to 40 times at 50 ms intervals, so it waits at most 2 seconds for the
            // Capturing state before returning the device message.
            for (int i = 0; i < 40; i++)
            {
                Thread.Sleep(50);
                if (capture.CaptureState == CaptureState.Capturing)
                {
                    recordStatus = RecordStatusEnum.Recording;
                    break;
                }
            }
            Debug.WriteLine("[wkx]:capture.CaptureState:" + capture.CaptureState);
            if (recordStatus != RecordStatusEnum.Recording)
            {
                result = "请检查录音设备是否已经接好，或者没有接入到对应的录音输入插孔！";
                return result;
            }
            Debug.WriteLine("[wkx]:StartRecording:" + filename);
            CurRecordingTimeLength = 0;
            return result;
        }

        void capture_DataAvailable(object sender, WaveInEventArgs e)
        {
            if (recordStatus == RecordStatusEnum.Recording)
            {
                // The file and any missing folder are created lazily on the first buffer, using
                // the capture's own wave format.
                if (writer == null)
                {
                    string dir = System.IO.Path.GetDirectoryName(wavFileName);
                    if (!string.IsNullOrEmpty(dir) && !Directory.Exists(dir))
                    {
                        Directory.CreateDirectory(dir);
                    }
                    writer = new WaveFileWriter(wavFileName, capture.WaveFormat);
                }

                writer.Write(e.Buffer, 0, e.BytesRecorded);

                // Milliseconds written so far are the file length over bytes per second, rounded
                // to three places; at 384000 bytes per second, 192000 bytes give 0.5 and so 500.
                decimal res = Math.Round(writer.Length / decimal.Parse(writer.WaveFormat.AverageBytesPerSecond.ToString()), 3) * 1000;
                CurRecordingTimeLength = Convert.ToInt32(res);
                Debug.WriteLine("[wkx]NAudio时长：" + res + "===" + writer.WaveFormat.AverageBytesPerSecond + "__毫秒：" + CurRecordingTimeLength);
            }
            else
            {

                Debug.WriteLine("[wkx]:recordStatus:" + recordStatus);
            }
        }

        void UpdatePeakMeter()
        {
            // Marshal back onto the UI thread:
            synchronizationContext.Post(new SendOrPostCallback(
                delegate { peak = SelectedDevice.AudioMeterInformation.MasterPeakValue; }), null);
        }

        void capture_RecordingStopped(object sender, StoppedEventArgs e)
        {
            Debug.WriteLine("wkx:capture_RecordingStopped");
            if (sender != capture)
            {
                //已开始新的录音，只释放停止的旧录音
                ((WasapiCapture)sender).Dispose();
                return;
            }
            // Disposing the writer completes the WAV file; the next StartRecording then creates a
            // fresh one.
            if (writer != null)
            {
                writer.Dispose();
                writer = null;
            }

            if (capture != null)
            {
                capture.Dispose();
                capture = null;
            }
        }

        /// <summary>
        /// 暂停录音
        /// </summary>
        public void Pause()
        {
            Debug.WriteLine("wkx:Pause");
            recordStatus = RecordStatusEnum.Pause;
        }

        /// <summary>
        /// 暂停恢复开始录音
        /// </summary>
        public void ResumeRecording()
        {
            Debug.WriteLine("wkx:ResumeRecording");
            recordStatus = RecordStatusEnum.Recording;
        }

        /// <summary>
        /// 停止录音
        /// </summary>
        public void StopAndSave()
        {
            Debug.WriteLine("wkx:StopAndSave");
            if (capture != null)
            {
                // Stopping is asynchronous, and the file is closed later in
                // capture_RecordingStopped; setting NoStart at once makes any buffers still
                // arriving be ignored.
                capture.StopRecording();
            }
            recordStatus = RecordStatusEnum.NoStart;
        }

        void Open()
        {
        }

        public void WavToMp3(string filePath, string newPath)
        {
            ProcessStartInfo processStartInfo = new ProcessStartInfo();
            // lame.exe must sit in the process's current directory, which is not necessarily the
            // application folder.
            processStartInfo.FileName = Environment.CurrentDirectory + "\\lame.exe";
            // Builds "-b80 --resample 16 -m j" followed by the quoted input and output paths.
            processStartInfo.Arguments = "-b" + 80 + " --resample " + 16 + " -m j \"" + filePath + "\" \"" + newPath + "\"";
            //为了隐藏LAME的黑窗体  
            processStartInfo.WindowStyle = ProcessWindowStyle.Hidden;
            using (Process process = Process.Start(processStartInfo))
            {
                process.WaitForExit();  //等待转换完成
            }
        }

        /// <summary>
        /// 检查录音设备
        /// </summary>
        public bool CheckRecordDevice()
        {
            var enumerator = new MMDeviceEnumerator();
            // Only active capture endpoints count; if there are none, the method returns false
            // before the default endpoint is asked for.
            var devicesArr = enumerator.EnumerateAudioEndPoints(DataFlow.Capture, DeviceState.Active).ToArray();
            if (devicesArr.Length == 0)
            {
                return false;
            }
            var defaultDevice = enumerator.GetDefaultAudioEndpoint(DataFlow.Capture, NAudio.CoreAudioApi.Role.Console);
            // The default console capture endpoint is matched by ID against the active list;
            // SelectedDevice stays null if it isn't there.
            SelectedDevice = devicesArr.FirstOrDefault(c => c.ID == defaultDevice.ID);
            if (SelectedDevice != null)
            {
                // Side effect: the chosen device's master recording level is raised to full
                // (scalar 1.0) on every check.
                SelectedDevice.AudioEndpointVolume.MasterVolumeLevelScalar = (float)1;//调节系统录音音量
            }
            return SelectedDevice != null && devicesArr.Length > 0;
        }
    }
}
