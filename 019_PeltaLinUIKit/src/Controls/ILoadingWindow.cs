/*
 * Internal loading-window contract with an Id, a modal InternalShowDialog returning bool?, and
 * InternalClose.
 */
using PeltaLin.UIKit.Controls;
using System.Windows;
using System.Windows.Controls;

namespace PeltaLin.UIKit.Controls
{
    interface ILoadingWindow
    {
        string Id { get; }
        bool? InternalShowDialog();
        void InternalClose();
    }
}
