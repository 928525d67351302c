/*
 * Takes published messages from storage to screen and speech. Publish saves each message, then
 * either schedules it on a one-shot timer keyed by due time or queues it for display at once. When
 * the timer fires, due messages move into the same display path. Two background workers wait on
 * AutoResetEvents and drain priority queues, one for toasts and one for popups. Each worker
 * re-reads the stored state, speaks TTS, hands the message to the presenter on its own UI thread,
 * and marks it Notified. Only one popup is shown at a time: later ones wait in a FIFO queue and
 * replace it after a countdown, and failures are reported through the Error event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Timer = System.Threading.Timer;
using SystemTimer = System.Timers.Timer;
using DateTime = System.DateTime;
using TimeSpan = System.TimeSpan;
using PeltaLin.MsgFramework.Core.Interfaces;
using PeltaLin.MsgFramework.Core.Models;
using PeltaLin.MsgFramework.Infrastructure.Persistence;
using PeltaLin.MsgFramework.UI;
using PeltaLin.UIKit.Threading;

namespace PeltaLin.MsgFramework.Core.Services
{
    /// <summary>
    /// 消息通知服务实现：仓储/展示/TTS/调度解耦。
    /// </summary>
    public class NotificationService : INotificationService
    {
        private readonly HandlerRegistry _registry;
        private readonly IMessageRepository _repository;
        private readonly INotificationPresenter _presenter;
        private readonly ITtsService _tts;
        private readonly IDisplayTtsController _displayCtrl;
        private readonly object _scheduleLock = new object();
        private readonly object _popupLock = new object();
        private readonly PriorityMessageQueue<MessagePublishItem> _toastQueue;
        private readonly PriorityMessageQueue<MessagePublishItem> _popupQueue;
        /// <summary>
        /// Popups that arrived while one was already showing. They are served first-in first-out,
        /// not by priority.
        /// </summary>
        private readonly Queue<MessagePublishItem> _waitingPopup = new Queue<MessagePublishItem>();
        /// <summary>
        /// Scheduled messages keyed by their due time in UTC ticks. Messages due in the same tick
        /// share one list, and the first key is always the earliest.
        /// </summary>
        private readonly SortedList<long, List<MessagePublishItem>> _scheduled = new SortedList<long, List<MessagePublishItem>>();
        /// <summary>
        /// Maps a message id to its key in _scheduled, so rescheduling can find and remove the
        /// earlier entry.
        /// </summary>
        private readonly Dictionary<Guid, long> _scheduledIndex = new Dictionary<Guid, long>();
        private readonly AutoResetEvent _toastSignal;
        private readonly AutoResetEvent _popupSignal;
        private readonly UiThreadHost _toastUi;
        private readonly UiThreadHost _popupUi;
        private readonly Timer _timer;
        private IPopupView _activePopup;
        /// <summary>
        /// True between queuing the first popup's creation on the UI thread and its completion. It
        /// stops a second arrival from starting another creation before _activePopup is assigned.
        /// </summary>
        private bool _popupPending;
        private SystemTimer _popupCountdownTimer;
        /// <summary>
        /// Local-time moment (DateTime.Now) when the visible popup gives way to the next waiting
        /// one.
        /// </summary>
        private DateTime _popupDeadline;
        /// <summary>
        /// 0 or 1, swapped with Interlocked so that overlapping countdown ticks are dropped rather
        /// than run together.
        /// </summary>
        private int _popupHintBusy;

        /// <summary>
        /// Read again on every use, so replacing it affects later displays and schedules.
        /// </summary>
        public NotificationOptions Options { get; set; }
        public event EventHandler<NotificationErrorEventArgs> Error;

        /// <summary>
        /// Uses the SQLite repository and the default presenter.
        /// </summary>
        public static NotificationService Create(NotificationOptions options, ITtsService tts, IDisplayTtsController displayTtsController)
        {
            return new NotificationService(
                new SQLiteMessageRepository(),
                new DefaultNotificationPresenter(),
                tts,
                options,
                displayTtsController);
        }

        public static NotificationService Create(NotificationOptions options, IMessageRepository repository, INotificationPresenter presenter, ITtsService tts, IDisplayTtsController displayTtsController)
        {
            return new NotificationService(repository, presenter, tts, options, displayTtsController);
        }

        /// <summary>
        /// The timer, queues and signals must exist before RestoreScheduled runs last, because it
        /// calls AddSchedule, which arms the timer, and EnqueueDisplay, which uses the queues and
        /// signals.
        /// </summary>
        public NotificationService(
            IMessageRepository repository,
            INotificationPresenter presenter,
            ITtsService tts,
            NotificationOptions options,
            IDisplayTtsController displayTtsController)
        {
            _registry = new HandlerRegistry();
            _repository = repository;
            _presenter = presenter;
            _tts = tts;
            _displayCtrl = displayTtsController ?? new DisplayTtsController(new SQLiteMessageSettingRepository());
            Options = options ?? NotificationOptions.Default();
            _toastQueue = new PriorityMessageQueue<MessagePublishItem>();
            _popupQueue = new PriorityMessageQueue<MessagePublishItem>();
            _toastSignal = new AutoResetEvent(false);
            _popupSignal = new AutoResetEvent(false);
            // Starts disarmed (Infinite due and period). UpdateNextScheduleUnsafe arms it once
            // something is scheduled.
            _timer = new Timer(TimerTick, null, Timeout.Infinite, Timeout.Infinite);
            _toastUi = new UiThreadHost("ToastUIThread", OnUnhandledException);
            _popupUi = new UiThreadHost("PopupUIThread", OnUnhandledException);

            var toastWorker = new Thread(DisplayToastLoop) { IsBackground = true, Name = "ToastWorker" };
            var popupWorker = new Thread(DisplayPopupLoop) { IsBackground = true, Name = "PopupWorker" };
            toastWorker.Start();
            popupWorker.Start();

            RestoreScheduled();
        }

        /// <summary>
        /// Always sets Handled, so a failure on a toast or popup UI thread does not end that
        /// thread's dispatcher. An error is raised only when an exception object is present.
        /// </summary>
        private void OnUnhandledException(System.Windows.Threading.DispatcherUnhandledExceptionEventArgs args)
        {
            if (args.Exception != null)
            {
                OnError(new NotificationErrorEventArgs
                {
                    Exception = args.Exception,
                    Channel = "ui",
                    Phase = "unhandled"
                });
            }
            args.Handled = true;
        }

        public void RegisterHandler(string type, string subType, IMessageHandler handler)
        {
            _registry.Register(type, subType, handler);
        }

        public void UnregisterHandler(string type, string subType, IMessageHandler handler)
        {
            _registry.Unregister(type, subType, handler);
        }

        public bool HasHandler(string type, string subType)
        {
            // The throwaway message carries only Type and SubType for the registry lookup.
            // CanHandle is not consulted, so this reports registration only.
            var dummy = new Message { Type = type, SubType = subType };
            var list = _registry.GetHandlers(dummy);
            return list != null && list.Count > 0;
        }

        public void Publish(Message message, PublishOptions options)
        {
            // The state is set before Save so that the stored row already reads Scheduled or
            // Pending.
            message.State = message.DelayUntil != null ? MessageState.Scheduled : MessageState.Pending;
            if (message.CreatedAt == default(DateTimeOffset))
                message.CreatedAt = DateTimeOffset.UtcNow;

            // A null options argument becomes a default PublishOptions: popup and TTS on, toast
            // off. The same object is stored and used for display.
            var item = new MessageItem { Message = message, Options = options ?? new PublishOptions() };
            _repository.Save(item);

            // 客户端本地延迟处理（调度优先于展示）
            if (message.DelayUntil != null)
            {
                Schedule(message, item.Options);
            }
            else
            {
                EnqueueDisplay(message, item.Options);
            }
        }

        /// <summary>
        /// Changes only the stored state. Entries already queued or scheduled stay in memory and
        /// are dropped later, when EnqueueDisplay or a worker re-reads the state.
        /// </summary>
        public void Ignore(Guid id)
        {
            var item = _repository.GetById(id);
            if (item == null) return;
            item.Message.State = MessageState.Ignored;
            _repository.Update(item);
        }

        /// <summary>
        /// Runs every registered handler whose CanHandle accepts the message, then marks it
        /// Processed even when there are no handlers.
        /// </summary>
        public void Process(Guid id)
        {
            var item = _repository.GetById(id);
            if (item == null) return;
            var msg = item.Message;

            // 处理：调用注册的 handler
            var handlers = _registry.GetHandlers(msg);
            if (handlers.Count > 0)
            {
                foreach (var h in handlers.Where(h => h.CanHandle(msg)))
                {
                    // Handlers that are WinForms controls run on their owning thread through
                    // Invoke. Disposed or disposing controls are skipped. Other handlers run on
                    // the caller's thread, and an exception they throw leaves the state unchanged.
                    var ctrl = h as System.Windows.Forms.Control;
                    if (ctrl != null)
                    {
                        if (!ctrl.IsDisposed && !ctrl.Disposing)
                        {
                            try
                            {
                                if (ctrl.InvokeRequired)
                                {
                                    ctrl.Invoke(new Action(() => h.Handle(msg)));
                                }
                                else
                                {
                                    h.Handle(msg);
                                }
                            }
                            catch (ObjectDisposedException)
                            {
                                // Control may be disposed by the time Handle runs (async UI) — ignore silently
                            }
                            catch (InvalidOperationException)
                            {
                                // Control handle not ready — ignore
                            }
                        }
                    }
                    else
                    {
                        h.Handle(msg);
                    }
                }
            }
            msg.State = MessageState.Processed;
            _repository.Update(item);
        }

        /// <summary>
        /// Sets DelayUntil to now plus the delay and reschedules. If the stored item has no
        /// options, both toast and popup are shown when it comes due.
        /// </summary>
        public void Snooze(Guid id, TimeSpan delay)
        {
            var item = _repository.GetById(id);
            if (item == null) return;
            var msg = item.Message;
            msg.DelayUntil = DateTimeOffset.UtcNow.Add(delay);
            msg.State = MessageState.Scheduled;
            _repository.Update(item);
            Schedule(msg, item.Options ?? new PublishOptions { ShowToast = true, ShowPopup = true });
        }

        /// <summary>
        /// The delay comes from the item's SnoozeDelayMs when set, otherwise from
        /// Options.SnoozeDefaultDelayMs. With the defaults, a message snoozed at 12:00:00 UTC
        /// becomes due at 12:10:00.
        /// </summary>
        public void Snooze(Guid id)
        {
            var item = _repository.GetById(id);
            if (item == null) return;
            var msg = item.Message;
            int delayMs = item.Options != null && item.Options.SnoozeDelayMs != null
                ? item.Options.SnoozeDelayMs.Value
                : this.Options.SnoozeDefaultDelayMs;
            msg.DelayUntil = DateTimeOffset.UtcNow.AddMilliseconds(delayMs);
            msg.State = MessageState.Scheduled;
            _repository.Update(item);
            Schedule(msg, item.Options ?? new PublishOptions { ShowToast = true, ShowPopup = true, SnoozeDelayMs = delayMs });
        }

        private void Schedule(Message message, PublishOptions publishOptions)
        {
            AddSchedule(message, publishOptions);
        }

        /// <summary>
        /// A message can hold only one slot: any earlier entry found through _scheduledIndex is
        /// removed first, and its tick list is dropped once empty. For example, a message due at T1
        /// and then snoozed to T2 leaves T1 and joins T2's list. The timer is then re-armed for the
        /// earliest key.
        /// </summary>
        private void AddSchedule(Message message, PublishOptions publishOptions)
        {
            lock (_scheduleLock)
            {
                var due = message.DelayUntil.Value.ToUniversalTime();
                var key = due.UtcDateTime.Ticks;

                // 覆盖已存在的调度顺序
                long oldKey;
                if (_scheduledIndex.TryGetValue(message.Id, out oldKey))
                {
                    List<MessagePublishItem> oldList;
                    if (_scheduled.TryGetValue(oldKey, out oldList))
                    {
                        for (int i = 0; i < oldList.Count; i++)
                        {
                            if (oldList[i].Message.Id == message.Id)
                            {
                                oldList.RemoveAt(i);
                                break;
                            }
                        }
                        if (oldList.Count == 0)
                        {
                            _scheduled.Remove(oldKey);
                        }
                    }
                    _scheduledIndex.Remove(message.Id);
                }

                List<MessagePublishItem> list;
                if (!_scheduled.TryGetValue(key, out list))
                {
                    list = new List<MessagePublishItem>();
                    _scheduled.Add(key, list);
                }
                list.Add(new MessagePublishItem { Message = message, Options = publishOptions });
                _scheduledIndex[message.Id] = key;

                UpdateNextScheduleUnsafe();
            }
        }

        /// <summary>
        /// Caller must hold _scheduleLock. The wait is the time to the first key, limited to 0
        /// through int.MaxValue ms (about 24.8 days). For example, a key 15,000,000 ticks ahead
        /// gives 1,500 ms, and a past key gives 0, so the timer fires at once. If the wait was cut
        /// to the limit, the tick finds nothing due and simply re-arms.
        /// </summary>
        private void UpdateNextScheduleUnsafe()
        {
            if (_scheduled.Count == 0)
            {
                _timer.Change(Timeout.Infinite, Timeout.Infinite);
                return;
            }
            var now = DateTimeOffset.UtcNow.UtcDateTime.Ticks;
            var nextTicks = _scheduled.Keys[0];
            var dueMs = (long)Math.Max(0, TimeSpan.FromTicks(nextTicks - now).TotalMilliseconds);
            var waitMs = dueMs <= 0 ? 0 : (dueMs > int.MaxValue ? int.MaxValue : (int)dueMs);
            _timer.Change(waitMs, Timeout.Infinite);
        }

        /// <summary>
        /// Keys are gathered first because a SortedList cannot be changed while it is being
        /// enumerated. Enumeration runs in ascending key order, so it stops at the first future
        /// key. Due items are removed from both maps before the timer is re-armed, and they are
        /// handed to display while the lock is still held.
        /// </summary>
        private void TimerTick(object state)
        {
            try
            {
                lock (_scheduleLock)
                {
                    var now = DateTimeOffset.UtcNow.UtcDateTime.Ticks;
                    List<MessagePublishItem> due = new List<MessagePublishItem>();
                    var dueKeys = new List<long>();
                    foreach (var kv in _scheduled)
                    {
                        if (kv.Key > now) break;
                        due.AddRange(kv.Value);
                        dueKeys.Add(kv.Key);
                    }
                    foreach (var k in dueKeys)
                    {
                        foreach (var item in _scheduled[k])
                        {
                            _scheduledIndex.Remove(item.Message.Id);
                        }
                        _scheduled.Remove(k);
                    }
                    UpdateNextScheduleUnsafe();
                    foreach (var item in due)
                    {
                        EnqueueDisplay(item.Message, item.Options);
                    }
                }
            }
            catch (Exception e)
            {
                  // Timer callbacks run on the thread pool, so exceptions are reported here on the
                  // schedule channel rather than thrown.
                  OnError(new NotificationErrorEventArgs { Exception = e, Channel = "schedule", Phase = "timer" });
            }
        }

        /// <summary>
        /// Reloads persisted Scheduled messages when the service starts. If the repository cannot
        /// be read, nothing is restored. Messages with no DelayUntil, or with a DelayUntil already
        /// past, go straight to display; the rest are scheduled again.
        /// </summary>
        private void RestoreScheduled()
        {
            IList<MessageItem> scheduled = null;
            try
            {
                scheduled = _repository.GetByState(MessageState.Scheduled);
            }
            catch
            {
                // 持久化可能不可用（测试或无 DB），忽略
            }
            if (scheduled == null) return;
            foreach (var it in scheduled)
            {
                var msg = it.Message;
                var opts = it.Options ?? new PublishOptions();
                if (msg.DelayUntil == null)
                {
                    EnqueueDisplay(msg, opts);
                    continue;
                }
                if (msg.DelayUntil.Value.ToUniversalTime() <= DateTimeOffset.UtcNow)
                {
                    EnqueueDisplay(msg, opts);
                }
                else
                {
                    AddSchedule(msg, opts);
                }
            }
        }

        /// <summary>
        /// The stored state overrides the in-memory one, so a message ignored or processed after it
        /// was scheduled is dropped here.
        /// </summary>
        private void EnqueueDisplay(Message message, PublishOptions options)
        {
            // 确保展示时我们使用仓储中最新的持久化状态（避免内存中已改为 Ignored 的状态被旧对象覆盖）
            var latest = _repository.GetById(message.Id);
            if (latest != null)
            {
                message.State = latest.Message.State;
            }
            if (message.State == MessageState.Ignored || message.State == MessageState.Processed)
            {
                return;
            }

            bool ttsAssigned = false;
            // Each channel needs both the publish option and the display controller's rule for
            // this message.
            var doToast = options.ShowToast && _displayCtrl.ShouldShowToast(message);
            var doPopup = options.ShowPopup && _displayCtrl.ShouldShowPopup(message);

            if (doToast)
            {
                // Only the first channel queued with PlayTts on will speak. With both toast and
                // popup, the toast item gets the TTS and the popup item does not.
                EnqueueWithPriority(_toastQueue, message, options, isToast: true, ref ttsAssigned);
                _toastSignal.Set();
            }
            if (doPopup)
            {
                EnqueueWithPriority(_popupQueue, message, options, isToast: false, ref ttsAssigned);
                _popupSignal.Set();
            }
            // When neither channel shows the message, TTS is spoken here on the caller's thread,
            // and the message is marked Notified. The state is saved only if it was found in the
            // repository. If TTS is also off, the state stays as it was.
            if (!doToast && !doPopup)
            {
                if (options.PlayTts && Options.EnableTts && _tts != null && _displayCtrl.ShouldPlayTts(message))
                {
                    var text = ResolveTtsText(message);
                    var times = ResolveTtsTimes(message, options);
                    if (!string.IsNullOrEmpty(text))
                    {
                        for (int i = 0; i < times; i++)
                        {
                            _tts.Speak(text);
                        }
                    }
                    message.State = MessageState.Notified;
                    if (latest != null)
                    {
                        latest.Message = message;
                        _repository.Update(latest);
                    }
                    return;
                }
                // 既不显示也不播报，状态停留
            }
        }

        /// <summary>
        /// PlayTts is true only for the first queued item whose options allow TTS. After that, the
        /// ref flag turns it off for the other channel.
        /// </summary>
        private static void EnqueueWithPriority(PriorityMessageQueue<MessagePublishItem> queue, Message message, PublishOptions options, bool isToast, ref bool ttsAssigned)
        {
            var item = new MessagePublishItem
            {
                Message = message,
                Options = options,
                IsToast = isToast,
                PlayTts = options.PlayTts && !ttsAssigned
            };
            queue.Enqueue(item, message.Priority);
            if (options.PlayTts) ttsAssigned = true;
        }

        /// <summary>
        /// Looks through three sources in order: the publish options, then the display controller's
        /// per-message value, then Options.TtsPlayTimes (1 by default). For example, null options
        /// with a controller value of 3 give three plays. A zero or negative count speaks nothing.
        /// </summary>
        private int ResolveTtsTimes(Message message, PublishOptions options)
        {
            if (options != null && options.TtsPlayTimes != null) return options.TtsPlayTimes.Value;
            var msgTimes = _displayCtrl.GetTtsPlayTimes(message);
            return msgTimes != null ? msgTimes.Value : Options.TtsPlayTimes;
        }

        /// <summary>
        /// Each signal wakes the worker once, and the inner loop then drains the whole queue, so
        /// several Sets in a row collapse into one pass. A continue inside the try skips to the
        /// next item.
        /// </summary>
        private void DisplayToastLoop()
        {
            while (true)
            {
                _toastSignal.WaitOne();
                MessagePublishItem item;
                while (_toastQueue.TryDequeue(out item))
                {
                    try
                    {
                        var msg = item.Message;
                        var latest = _repository.GetById(msg.Id);
                        if (latest != null)
                        {
                            var st = latest.Message.State;
                            if (st == MessageState.Ignored || st == MessageState.Processed)
                            {
                                continue; // 已经被处理/忽略，不再展示
                            }
                            // The stored instance is shown and updated, so changes made elsewhere
                            // are not overwritten by the copy that was queued.
                            msg = latest.Message; // 使用持久化实例
                        }
                        if (item.PlayTts && Options.EnableTts && _tts != null && _displayCtrl.ShouldPlayTts(msg))
                        {
                            var text = ResolveTtsText(msg);
                            var times = ResolveTtsTimes(msg, item.Options);
                            if (!string.IsNullOrEmpty(text))
                            {
                                for (int i = 0; i < times; i++)
                                {
                                    _tts.Speak(text);
                                }
                            }
                        }
                        try
                        {
                            // Invoke waits until the presenter returns on the toast UI thread. If
                            // the presenter throws, the error is reported and the message is still
                            // marked Notified.
                            _toastUi.Invoke(() => _presenter.ShowToast(msg, item.Options, Options));
                        }
                        catch (Exception e)
                        {
                            OnError(new NotificationErrorEventArgs { Exception = e, Message = msg, Options = item.Options, Channel = "toast", Phase = "ui" });
                        }
                        msg.State = MessageState.Notified;
                        var msgItem = _repository.GetById(msg.Id);
                        if (msgItem != null)
                        {
                            msgItem.Message = msg;
                            _repository.Update(msgItem);
                        }
                    }
                    catch (Exception ex)
                    {
                        var msg2 = item != null ? item.Message : null;
                        var opts2 = item != null ? item.Options : null;
                        OnError(new NotificationErrorEventArgs { Exception = ex, Message = msg2, Options = opts2, Channel = "toast", Phase = "display" });
                    }
                }
            }
        }

        /// <summary>
        /// Works like the toast loop, but HandlePopupDisplay returns without waiting. A message is
        /// therefore marked Notified even when it has only joined _waitingPopup.
        /// </summary>
        private void DisplayPopupLoop()
        {
            while (true)
            {
                _popupSignal.WaitOne();
                MessagePublishItem item;
                while (_popupQueue.TryDequeue(out item))
                {
                    try
                    {
                        var msg = item.Message;
                        var latest = _repository.GetById(msg.Id);
                        if (latest != null)
                        {
                            var st = latest.Message.State;
                            if (st == MessageState.Ignored || st == MessageState.Processed)
                            {
                                continue;
                            }
                            msg = latest.Message;
                        }
                        if (item.PlayTts && Options.EnableTts && _tts != null && _displayCtrl.ShouldPlayTts(msg))
                        {
                            var text = ResolveTtsText(msg);
                            var times = ResolveTtsTimes(msg, item.Options);
                            if (!string.IsNullOrEmpty(text))
                            {
                                for (int i = 0; i < times; i++)
                                {
                                    _tts.Speak(text);
                                }
                            }
                        }
                        HandlePopupDisplay(msg, item.Options);
                        msg.State = MessageState.Notified;
                        var msgItem = _repository.GetById(msg.Id);
                        if (msgItem != null)
                        {
                            msgItem.Message = msg;
                            _repository.Update(msgItem);
                        }
                    }
                    catch (Exception ex)
                    {
                        var msg2 = item != null ? item.Message : null;
                        var opts2 = item != null ? item.Options : null;
                        OnError(new NotificationErrorEventArgs { Exception = ex, Message = msg2, Options = opts2, Channel = "popup", Phase = "display" });
                    }
                }
            }
        }

        /// <summary>
        /// If no popup is shown or being created, one is created on the popup UI thread. Otherwise
        /// the message waits with popup-only options and no TTS, since the worker has already
        /// spoken, and a countdown starts if none is running. The deadline is reset only when it
        /// has passed. For example, with B arriving at t=0 the deadline is t+5 s; C arriving at t=2
        /// only joins the queue and does not extend it.
        /// </summary>
        private void HandlePopupDisplay(Message message, PublishOptions publishOptions)
        {
            lock (_popupLock)
            {
                if (_activePopup == null && !_popupPending)
                {
                    _popupPending = true;
                    _popupUi.BeginInvoke(() =>
                    {
                        try
                        {
                            _activePopup = _presenter.CreatePopup(this, message, publishOptions, Options);
                            _activePopup.Show();
                        }
                        catch (Exception e)
                        {
                            OnError(new NotificationErrorEventArgs { Exception = e, Message = message, Options = publishOptions, Channel = "popup", Phase = "ui" });
                        }
                        finally
                        {
                            lock (_popupLock)
                            {
                                _popupPending = false;
                            }
                        }
                    });
                    return;
                }
                _waitingPopup.Enqueue(new MessagePublishItem
                {
                    Message = message,
                    Options = new PublishOptions { ShowPopup = true },
                    IsToast = false, PlayTts = false
                });
                int countdownMs = Options.PopupMinDisplayMsBeforeReplace;
                if (_popupCountdownTimer == null || !_popupCountdownTimer.Enabled)
                {
                    if (_popupDeadline <= DateTime.Now)
                    {
                        _popupDeadline = DateTime.Now.AddMilliseconds(countdownMs);
                    }
                    EnsurePopupCountdown();
                }
            }
        }

        /// <summary>
        /// Replaces any earlier timer with a new one that ticks every second on the thread pool. It
        /// also updates the hint at once, so the count appears without waiting for the first tick.
        /// </summary>
        private void EnsurePopupCountdown()
        {
            if (_popupCountdownTimer != null)
            {
                _popupCountdownTimer.Stop();
                _popupCountdownTimer.Dispose();
            }
            _popupCountdownTimer = new SystemTimer(1000);
            _popupCountdownTimer.AutoReset = true;
            _popupCountdownTimer.Elapsed += (s, e) => UpdatePopupHint();
            _popupCountdownTimer.Start();
            UpdatePopupHint();
        }

        /// <summary>
        /// Each tick shows the rounded-up number of seconds left, for example 4.2 s gives 5 and 0.3
        /// s gives 1. Once that reaches 0, the current popup is replaced.
        /// </summary>
        private void UpdatePopupHint()
        {
            if (Interlocked.Exchange(ref _popupHintBusy, 1) == 1)
            {
                return;
            }
            try
            {
                lock (_popupLock)
                {
                    if (_activePopup == null) return;
                    var remaining = _popupDeadline - DateTime.Now;
                    var sec = (int)Math.Ceiling(remaining.TotalSeconds);
                    if (sec <= 0)
                    {
                        _popupCountdownTimer.Stop();
                        // The next item and whether more remain are read under the lock, because
                        // the UI thread acts on them later.
                        bool hasNext = _waitingPopup.Count > 0;
                        MessagePublishItem next = null;
                        if (hasNext)
                        {
                            next = _waitingPopup.Dequeue();
                        }
                        bool moreAfterNext = _waitingPopup.Count > 0;
                        int countdownMs = Options.PopupMinDisplayMsBeforeReplace;
                        _popupUi.BeginInvoke(() =>
                        {
                            try
                            {
                                if (_activePopup != null)
                                {
                                    _activePopup.Close();
                                }
                                if (hasNext)
                                {
                                    _activePopup = _presenter.CreatePopup(
                                        this,
                                        next.Message,
                                        next.Options,
                                        Options);
                                    _activePopup.Show();
                                    // The countdown restarts only if more popups are still
                                    // waiting. Otherwise the new popup stays until it is closed,
                                    // and with nothing waiting _activePopup becomes null, so the
                                    // next arrival is created directly.
                                    if (moreAfterNext)
                                    {
                                        _popupDeadline = DateTime.Now.AddMilliseconds(countdownMs);
                                        EnsurePopupCountdown();
                                    }
                                }
                                else
                                {
                                    _activePopup = null;
                                }
                            }
                            catch (Exception e)
                            {
                                OnError(new NotificationErrorEventArgs { Exception = e, Message = next != null ? next.Message : null, Options = next != null ? next.Options : null, Channel = "popup", Phase = "replace" });
                            }
                        });
                        return;
                    }
                    _popupUi.BeginInvoke(() =>
                    {
                        try
                        {
                            _activePopup.SetHint("有新消息进入，" + sec + "秒后自动关闭");
                        }
                        catch (Exception e)
                        {
                            // The message for the error report comes from the popup, when it is a
                            // PopupView.
                            OnError(new NotificationErrorEventArgs { Exception = e, Message = _activePopup != null ? (_activePopup as PeltaLin.MsgFramework.UI.PopupView)?.Message : null, Channel = "popup", Phase = "hint" });
                        }
                    });
                }
            }
            finally
            {
                Interlocked.Exchange(ref _popupHintBusy, 0);
            }
        }

        /// <summary>
        /// The rules feed ShouldShowToast, ShouldShowPopup, ShouldPlayTts and GetTtsPlayTimes for
        /// later displays. Items already queued keep the channels chosen when they were queued.
        /// </summary>
        public void RegisterDisplayRule(string type, string subType, DisplayTtsRule rule)
        {
            _displayCtrl.RegisterRule(type, subType, rule);
        }

        public void UnregisterDisplayRule(string type, string subType)
        {
            _displayCtrl.UnregisterRule(type, subType);
        }

        /// <summary>
        /// A null or empty TtsText means nothing is spoken, but the message is still marked
        /// Notified.
        /// </summary>
        private string ResolveTtsText(Message message)
        {
            return message.TtsText;
        }

        /// <summary>
        /// With no subscribers, errors are dropped. Handlers run on whichever thread raised the
        /// error: a worker, the timer, or a UI thread.
        /// </summary>
        private void OnError(NotificationErrorEventArgs e)
        {
            Error?.Invoke(this, e);
        }
    }
}
