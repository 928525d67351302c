/*
 * Turns property selector lambdas into property names through
 * ObjectExtensions.GetPropertyNameByExpression, so notices and bindings name properties that the
 * compiler has checked.
 */
using System;
using System.Linq.Expressions;
using PeltaLin.Infrastructure.Extensions;
using PosTouch.ViewModels;

namespace PosTouch
{
    /// <summary>
    /// Property names taken from selector expressions, for change notification and bindings.
    /// </summary>
    public static class ViewModelExtensions
    {
        public static string GetPropertyNameByExpression<T>(this Expression<Func<T, object>> propertySeletor)
        {
            return ObjectExtensions.GetPropertyNameByExpression(propertySeletor);
        }

        /// <summary>
        /// viewModel is not read; it only lets the compiler infer T from the instance.
        /// </summary>
        public static string GetPropertyNameEx<T>(this T viewModel, Expression<Func<T, object>> propertySeletor)
        {
            return ObjectExtensions.GetPropertyNameByExpression(propertySeletor);
        }

        public static void NotifyPropertyChanged<T>(this BaseViewModel viewModel, Expression<Func<T, object>> propertySeletor)
        {
            // Raises the change notice for the selected property on the given view model.
            viewModel.NotifyPropertyChanged(ObjectExtensions.GetPropertyNameByExpression(propertySeletor));
        }
    }
}
