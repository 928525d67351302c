/*
 * Immutable event data that hands the dialog's Aborted flag to UserDecisionMade handlers.
 */
using System;

[Serializable]
public class UserDecisionEventArgs : EventArgs
{
    public bool Aborted { get; }
    public UserDecisionEventArgs(bool aborted)
    {
        Aborted = aborted;
    }
}
