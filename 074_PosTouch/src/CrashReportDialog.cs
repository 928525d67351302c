/*
 * A WPF crash window built entirely in code. Each constructor sends the exception message to the
 * data report service and shows the version, exception type and message. It then starts a timer
 * that closes the window on its own. The first constructor offers cancel and continue buttons with
 * a 30-second timeout. The second offers a single OK button with a 10-second timeout. Button
 * clicks raise UserDecisionMade before closing, but a timeout closes without raising it, so
 * handlers must treat silence as a possible outcome.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;

public class CrashReportDialog : Window
{
    private const string DialogTitle = "系统错误";
    private const int DialogWidth = 500;
    private const int DialogHeight = 400;
    private const int ButtonWidth = 80;
    private const int ButtonHeight = 20;
    private const int ControlThickness_10 = 10;
    private const int ControlThickness_20 = 20;
    private const int CloseTimerSecond_10 = 10;
    private const int CloseTimerSecond_30 = 30;

    /// <summary>
    /// Attach before the dialog is shown; clicks that happen with no subscriber are not replayed.
    /// </summary>
    public event EventHandler<UserDecisionEventArgs> UserDecisionMade;

    /// <summary>
    /// report and report.exception must be non-null, or reading the message throws before the
    /// window has any content.
    /// </summary>
    public CrashReportDialog(CrashReport report)
    {
        Title = DialogTitle;
        Width = DialogWidth;
        Height = DialogHeight;
        WindowStartupLocation = WindowStartupLocation.CenterScreen;
        StackPanel panel = new StackPanel();

        string msg = report.exception.message;
        // The fallback only feeds the reported value; the dialog text below interpolates
        // report.exception.message directly.
        if (string.IsNullOrEmpty(msg))
        {
            msg = "未知错误！";
        }

        // Runs during construction, so every dialog instance reports once, whatever the user later
        // clicks.
        DataReportServicesFactory.DataReportService.ReportValue(DataReportKey.OSLog_SystemErrorMsg, msg);

        // The closing line tells the user about the 30-second wait, matching CloseTimerSecond_30
        // below.
        string reportText = "当前程序发生错误，请尝试关闭杀毒软件或电脑管家后重试或停止当前操作并及时联系我们！\n" +
                           $"请拨打企业电话：4000000000 或者客服QQ：800000000\n" +
                           $"系统发生错误，版本：{report.peltalinVersion}\n\n" +
                           $"错误类型：{report.exception.type}\n" +
                           $"错误信息：{report.exception.message}\n\n" +
                           $"点击确定关闭程序，或等待30秒自动收集诊断信息";

        TextBlock text = new TextBlock
        {
            Text = reportText,
            TextWrapping = TextWrapping.Wrap,
            Margin = new Thickness(ControlThickness_20)
        };
        panel.Children.Add(text);

        TextBlock warning = new TextBlock
        {
            Text = "点击「取消收集」中止诊断信息上传\n或等待30秒自动收集诊断信息",
            Margin = new Thickness(ControlThickness_20, ControlThickness_10, ControlThickness_20, ControlThickness_20),
            Foreground = Brushes.Gray
        };
        panel.Children.Add(warning);

        StackPanel buttonPanel = new StackPanel
        {
            Orientation = Orientation.Horizontal,
            HorizontalAlignment = HorizontalAlignment.Center,
            Margin = new Thickness(0, 0, 0, 20)
        };

        Button cancelButton = new Button
        {
            Content = "取消收集",
            Width = ButtonWidth,
            Height = ButtonHeight,
            Margin = new Thickness(ControlThickness_10)
        };
        // Cancel raises Aborted = true, and the handler runs before Close.
        cancelButton.Click += (s, e) =>
        {
            UserDecisionMade?.Invoke(this, new UserDecisionEventArgs(true));
            Close();
        };

        Button continueButton = new Button
        {
            Content = "继续收集",
            Width = ButtonWidth,
            Height = ButtonHeight,
            Margin = new Thickness(ControlThickness_10)
        };
        // Continue raises Aborted = false.
        continueButton.Click += (s, e) =>
        {
            UserDecisionMade?.Invoke(this, new UserDecisionEventArgs(false));
            Close();
        };

        buttonPanel.Children.Add(cancelButton);
        buttonPanel.Children.Add(continueButton);
        panel.Children.Add(buttonPanel);

        Content = panel;

        // The DispatcherTimer fires Tick on the dispatcher of the creating thread, so Close runs
        // on the window's own thread.
        DispatcherTimer autoCloseTimer = new DispatcherTimer
        {
            Interval = TimeSpan.FromSeconds(CloseTimerSecond_30)
        };
        autoCloseTimer.Tick += (s, e) =>
        {
            // Stopping first keeps a later tick from calling Close again.
            autoCloseTimer.Stop();
            Close();
        };
        autoCloseTimer.Start();
    }

    /// <summary>
    /// Variant with no warning text, a single button and a shorter timeout; noUpload is not read in
    /// this body.
    /// </summary>
    public CrashReportDialog(CrashReport report, bool noUpload)
    {
        this.Title = DialogTitle;
        this.Width = DialogWidth;
        this.Height = DialogHeight;
        this.WindowStartupLocation = WindowStartupLocation.CenterScreen;
        StackPanel panel = new StackPanel();

        string msg = report.exception.message;
        if (string.IsNullOrEmpty(msg))
        {
            msg = "未知错误！";
        }

        DataReportServicesFactory.DataReportService.ReportValue(DataReportKey.OSLog_SystemErrorMsg, msg);

        // No closing line about automatic collection here, since this variant has no collect
        // choice.
        string reportText = "当前程序发生错误，请尝试关闭杀毒软件或电脑管家后重试或停止当前操作并及时联系我们！\n" +
                          $"请拨打企业电话：4000000000 或者客服QQ：800000000\n" +
                          $"系统发生错误，版本：{report.peltalinVersion}\n\n" +
                          $"错误类型：{report.exception.type}\n" +
                          $"错误信息：{report.exception.message}\n\n";

        TextBlock text = new TextBlock
        {
            Text = reportText,
            TextWrapping = TextWrapping.Wrap,
            Margin = new Thickness(ControlThickness_10)
        };
        panel.Children.Add(text);

        StackPanel buttonPanel = new StackPanel
        {
            Orientation = Orientation.Horizontal,
            HorizontalAlignment = HorizontalAlignment.Center,
            Margin = new Thickness(0, 0, 0, ControlThickness_10)
        };

        Button continueButton = new Button
        {
            Content = "确定",
            Width = ButtonWidth,
            Height = ButtonHeight,
            Margin = new Thickness(ControlThickness_10)
        };
        continueButton.Click += (s, e) =>
        {
            // The OK button raises Aborted = true, the same flag as the cancel button in the other
            // constructor.
            UserDecisionMade?.Invoke(this, new UserDecisionEventArgs(true));
            Close();
        };
        buttonPanel.Children.Add(continueButton);
        panel.Children.Add(buttonPanel);

        Content = panel;

        // Timeout is 10 seconds here, against 30 in the first constructor.
        DispatcherTimer autoCloseTimer = new DispatcherTimer
        {
            Interval = TimeSpan.FromSeconds(CloseTimerSecond_10)
        };
        autoCloseTimer.Tick += (s, e) =>
        {
            autoCloseTimer.Stop();
            Close();
        };
        autoCloseTimer.Start();
    }
}
