namespace PeltaLin.SystemModule.Notification
{
    /// <summary>
    /// A stored yes/no switch (MessageNoticeSetting.Value: 1 shows the notice, 0 hides it).
    /// </summary>
    public enum YesOrNo
    {
        No = 0,
        Yes = 1,
    }
}
