/*
 * Shows one KDS send-history record in a detail window and lets the user retry or ignore it. The
 * constructor reformats the record's JSON content for display and picks a caption from the operate
 * type. RetryCommand builds a new KdsTask from the record and hands it to the print service.
 * IgnoreCommand sets the record's status to Ignore and saves it through the repository. Both
 * commands show alerts parented to PrintHistoryDetailWindow and, on success, close that window
 * with an OK result, so the creator should set that field before either command can run.
 */
using System.IO;
using Newtonsoft.Json;
using PeltaLin.Core;
using PeltaLin.Core.Json;
using PeltaLin.POSExternalDeviceServiceFramework.Printer;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.Kds;
using PeltaLin.MessageCenterModule.Models;
using PosTouch;
using PeltaLin.UIKit.Controls;
using PeltaLin.Infrastructure;

namespace PeltaLin.MessageCenterModule.ViewModels.PrintHistory
{
    public class KdsDetailViewModel : Bindable
    {
        /// <summary>
        /// Set from outside after construction. It parents the alerts and is closed on success.
        /// When it is null the commands still act on the record, but the closing step is skipped.
        /// </summary>
        public WindowEx PrintHistoryDetailWindow;
        private KdsHistory history;
        public KdsDetailViewModel(PrintHistoryOperateType printHistoryOperateType, KdsHistory history)
        {
            // Kept for the commands, which either build a new task from it or change and save its
            // status.
            this.history = history;

            // JsonFormat hands back the input unchanged when it cannot be read as a
            // KitchenViewOrder, so plain text content still displays.
            string printContent = JsonFormat(history.Content);
            // Bare \n is turned into Environment.NewLine. An existing "\r\n" first becomes
            // "\r\r\n", and the second Replace collapses the "\r\r" back, so a CRLF stays one line
            // break. Null or empty content gets a localized placeholder instead.
            if (!string.IsNullOrEmpty(printContent))
                printContent = printContent.Replace("\n", System.Environment.NewLine).Replace("\r\r", "\r");
            else
                printContent = "无打印内容！".Localize();
            PrintContent = printContent;

            operateType = printHistoryOperateType;
            // Only Retry gets the retry caption; any other operate type falls to the ignore
            // caption.
            Caption = this.operateType == PrintHistoryOperateType.Retry ?  "重试".Localize() : "忽略".Localize();
        }

        private string printContent;
        public string PrintContent
        {
            get
            {
                return printContent;
            }
            set
            {
                this.printContent = value;
                RaiseNotifyPropertyChanged("PrintContent");
            }
        }

        /// <summary>
        /// Re-indents the JSON by parsing it as a KitchenViewOrder with the default settings and
        /// writing it back with four-space indentation. Null input returns null. A JsonException or
        /// a null entity (for example the text "null") returns the original text.
        /// </summary>
        private string JsonFormat(string json)
        {
            var jsonSerializer = JsonSerializer.Create(JsonHelper.GetDefualtJsonSerializerSettings());
            jsonSerializer.Formatting = Newtonsoft.Json.Formatting.Indented;

            if (json == null)
                return json;
            TextReader tr = new StringReader(json);
            JsonTextReader reader = new JsonTextReader(tr);
            //反序列化
            KitchenViewOrder entity;
            try
            {
                entity = jsonSerializer.Deserialize<KitchenViewOrder>(reader);
            }
            catch (JsonException)
            {
                return json;
            }
            if (entity != null)
            {
                TextWriter tw = new StringWriter();
                JsonTextWriter writer = new JsonTextWriter(tw)
                {
                    Formatting = Newtonsoft.Json.Formatting.Indented,
                    Indentation = 4,
                    IndentChar = ' '
                };
                //序列化过程，用4个空格替代缩进
                jsonSerializer.Serialize(writer, entity);
                // Concatenating with "" calls StringWriter.ToString, which yields the indented
                // JSON written above.
                return tw + "";
            }
            return json;
        }

        private PrintHistoryOperateType operateType
        {
            get;
            set;
        }

        public string Caption
        {
            get;
            set;
        }

        public bool IsShowIgnoreBtn
        {
            get
            {
                return this.operateType == PrintHistoryOperateType.Ignore;
            }
        }

        public bool IsShowRetryBtn
        {
            get
            {
                return this.operateType == PrintHistoryOperateType.Retry;
            }
        }

        public IViewCommand RetryCommand
        {
            get
            {
                return new ActionCommand(
                    obj =>
                    {
                        // Resolved on every execution. SetOwner makes the alerts belong to the
                        // detail window.
                        var messageController = InstanceFactory.Current.GetInstance<IMessageController>(null, false, null);
                        messageController.SetOwner(this.PrintHistoryDetailWindow);

                        if (this.history == null)
                        {
                            messageController.Alert("打印内容不存在，请确认！".Localize());

                        }
                        else
                        {
                            IPrintService printService = PrintServiceFactory.Create();
                            KdsTask task = new KdsTask(history);
                            // Queues a new task built from the stored record on a freshly created
                            // print service. The success alert below follows as soon as AddKdsTask
                            // returns, and no result is checked.
                            printService.AddKdsTask(task, 9100);

                            messageController.Alert("发起打印重试成功！".Localize());
                            if (this.PrintHistoryDetailWindow != null)
                            {
                                this.PrintHistoryDetailWindow.DialogResultEx = MessageBoxResult.OK;
                                this.PrintHistoryDetailWindow.Close();
                            }
                        }
                    });
            }
        }

        public IViewCommand IgnoreCommand
        {
            get
            {
                return new ActionCommand(
                    obj =>
                    {
                        var messageController = InstanceFactory.Current.GetInstance<IMessageController>(null, false, null);
                        messageController.SetOwner(this.PrintHistoryDetailWindow);

                        if (this.history == null)
                        {
                            messageController.Alert("打印内容不存在，请确认！".Localize());

                        }
                        else
                        {
                            // The status changes on the in-memory record before saving, so the
                            // object holds Ignore even when SaveHistory returns false.
                            history.Status = KdsSendState.Ignore;

                            var repository = ObjectsContainer.GetObject<IKdsHistoryRepository>();
                            if(repository.SaveHistory(history))
                            {
                                messageController.Alert("异常打印记录忽略成功！".Localize());
                                if (this.PrintHistoryDetailWindow != null)
                                {
                                    // Refreshes the shared print-error state. This step runs only
                                    // when the window reference is set.
                                    PrintFailedNotice.RefreshPrintErrorState();
                                    this.PrintHistoryDetailWindow.DialogResultEx = MessageBoxResult.OK;
                                    this.PrintHistoryDetailWindow.Close();
                                }
                            }
                            else
                            {
                                messageController.Alert("异常打印记录忽略失败！".Localize() );
                            }
                        }
                    });
            }
        }
    }
}
