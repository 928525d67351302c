/*
 * Builds its content from ContentTemplate only once ShowContent first turns true and afterwards
 * just toggles Visibility; a new template drops content it built, so the next show uses the new
 * template.
 */
using System.Windows;
using System.Windows.Controls;

namespace PeltaLin.UIKit.Controls
{
    /// <summary>
    /// Content area whose content (from ContentTemplate) is built only when ShowContent first
    /// becomes true, and hidden again while it is false.
    /// </summary>
    public class LazyLoadingModule : ContentControl
    {
        /// <summary>
        /// Set only when this control built Content itself, so content assigned from outside is
        /// never dropped.
        /// </summary>
        private bool _isContentCreated;

        public LazyLoadingModule()
        {
            // Hidden until ShowContent turns true.
            Visibility = Visibility.Collapsed;
        }

        public static readonly DependencyProperty ShowContentProperty =
            DependencyProperty.Register("ShowContent", typeof(bool), typeof(LazyLoadingModule),
                new PropertyMetadata(false, (d, e) => ((LazyLoadingModule)d).UpdateContent()));

        public bool ShowContent
        {
            get { return (bool)GetValue(ShowContentProperty); }
            set { SetValue(ShowContentProperty, value); }
        }

        private void UpdateContent()
        {
            // Builds at most once per template, never over existing Content and never without a
            // template.
            if (ShowContent && !_isContentCreated && Content == null && ContentTemplate != null)
            {
                Content = ContentTemplate.LoadContent();
                _isContentCreated = true;
            }
            Visibility = ShowContent ? Visibility.Visible : Visibility.Collapsed;
        }

        protected override void OnContentTemplateChanged(DataTemplate oldContentTemplate, DataTemplate newContentTemplate)
        {
            base.OnContentTemplateChanged(oldContentTemplate, newContentTemplate);
            // Only content this control built is dropped; UpdateContent then rebuilds at once if
            // ShowContent is already true.
            if (_isContentCreated)
            {
                _isContentCreated = false;
                Content = null;
            }
            UpdateContent();
        }
    }
}
