/*
 * Plays the kiosk's voice prompts and background music through the Windows winmm PlaySound
 * function. The enum overload first clears whatever is playing. It then maps the SoundTypeEnum
 * value to a WAV file under selfmode\sound in the application base directory and, if that file
 * exists, starts it asynchronously. Only 背景音乐 loops. Because every call clears playback first, a
 * prompt ends the background music, which resumes only when 背景音乐 is requested again.
 */
using System;
using System.Runtime.InteropServices;
using System.IO;


namespace PeltaLin.SelfHelpModeUtils
{
    public static class SoundUtil
    {
        /// <summary>
        ///  异步(以动态联接方式调用函数PlaySound)
        /// </summary>
        private const int SND_ASYNC = 0x0001;
        /// <summary>
        ///  循环播放（与标志SND_ASNYC联合使用）
        /// </summary>
        private const int SND_LOOP = 0x0008;

        /// <summary>
        /// 停止所有当前播放的声音
        /// </summary>
        private const int SND_PURGE = 0x0040;
        /// <summary>
        /// 指示由参数pszSound指向的值是WAV文件名
        /// </summary>
        private const int SND_FILENAME = 0x00020000;

        /// <summary>
        /// 播放指定的声音文件。
        /// </summary>
        /// <param name="Filename">声音文件的路径。若取值为null，则停止所有当前播放的声音。</param>
        /// <param name="Mod">播放模式。取值SND_ASYNC是以动态联接方式调用函数PlaySound(播放异步),SND_LOOP(循环播放)，SND_PURGE(停止)。</param>
        /// <param name="Flags">播放模式取值。</param>
        [DllImport("winmm.dll", EntryPoint = "PlaySound")]
        public static extern bool PlaySound(string Filename, int Mod, int Flags);

        /// <summary>
        /// 播放提示音
        /// </summary>
        /// <param name="soundType">声音类型</param>
        public static void PlaySound(SoundTypeEnum soundType)
        {
            //停止正在播放的音乐
            PlaySound(null, 0, SoundUtil.SND_PURGE);

            // Stays empty for an enum value with no case below, so such a value only stops current
            // playback and plays nothing.
            var prompTone = string.Empty;
            switch (soundType)
            {
                // The path is BaseDirectory joined directly to a relative name. A missing file is
                // skipped silently, after playback has already been stopped.
                case SoundTypeEnum.背景音乐:
                    prompTone = string.Format("{0}{1}", AppDomain.CurrentDomain.BaseDirectory, "selfmode\\sound\\背景音乐.wav");
                    if (File.Exists(prompTone))
                    {
                        // SND_LOOP repeats the file until another PlaySound call replaces or stops
                        // it; SND_ASYNC returns at once instead of blocking the caller until
                        // playback ends.
                        PlaySound(prompTone, 0, SoundUtil.SND_FILENAME | SoundUtil.SND_LOOP | SoundUtil.SND_ASYNC);
                    }
                    break;
                // The remaining cases differ only in file name, and each plays once without
                // SND_LOOP.
                case SoundTypeEnum.您的订单已超时:
                    prompTone = string.Format("{0}{1}", AppDomain.CurrentDomain.BaseDirectory, "selfmode\\sound\\您的订单已超时.wav");
                    if (File.Exists(prompTone))
                    {
                        PlaySound(prompTone, 0, SoundUtil.SND_FILENAME | SoundUtil.SND_ASYNC);
                    }
                    break;
                case SoundTypeEnum.请将付款码对准扫码窗:
                    prompTone = string.Format("{0}{1}", AppDomain.CurrentDomain.BaseDirectory, "selfmode\\sound\\请将付款码对准扫码窗.wav");
                    if (File.Exists(prompTone))
                    {
                        PlaySound(prompTone, 0, SoundUtil.SND_FILENAME | SoundUtil.SND_ASYNC);
                    }
                    break;
                case SoundTypeEnum.请确认支付:
                    prompTone = string.Format("{0}{1}", AppDomain.CurrentDomain.BaseDirectory, "selfmode\\sound\\请确认支付.wav");
                    if (File.Exists(prompTone))
                    {
                        PlaySound(prompTone, 0, SoundUtil.SND_FILENAME | SoundUtil.SND_ASYNC);
                    }
                    break;
                case SoundTypeEnum.请扫码完成支付:
                    prompTone = string.Format("{0}{1}", AppDomain.CurrentDomain.BaseDirectory, "selfmode\\sound\\请扫码完成支付.wav");
                    if (File.Exists(prompTone))
                    {
                        PlaySound(prompTone, 0, SoundUtil.SND_FILENAME | SoundUtil.SND_ASYNC);
                    }
                    break;
                case SoundTypeEnum.请输入手机号后四位验证身份:
                    prompTone = string.Format("{0}{1}", AppDomain.CurrentDomain.BaseDirectory, "selfmode\\sound\\请输入手机号后四位验证身份.wav");  
                    if (File.Exists(prompTone))
                    {
                        PlaySound(prompTone, 0, SoundUtil.SND_FILENAME | SoundUtil.SND_ASYNC);
                    }
                    break;
                case SoundTypeEnum.支付完成:
                    prompTone = string.Format("{0}{1}", AppDomain.CurrentDomain.BaseDirectory, "selfmode\\sound\\支付完成.wav");  
                    if (File.Exists(prompTone))
                    {
                        PlaySound(prompTone, 0, SoundUtil.SND_FILENAME | SoundUtil.SND_ASYNC);
                    }
                    break;
            }
        }
    }
}
