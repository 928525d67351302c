/*
 * A theme-switching ResourceDictionary: the selected theme is a static field shared by every
 * instance, and each instance records itself in a static list of weak references. UpdateTheme
 * stores a theme and, when asked, makes every live instance reload its Source through
 * UpdateSource, which maps every theme to the blue colors file.
 */
using System;
using System.Collections.Generic;
using System.Windows;

namespace PeltaLin.WPFControls
{
    public class PeltaLinThemeResourceDictionary : ResourceDictionary
    {
        /// <summary>
        /// Grows by one per instance; dead entries are skipped during updates but are not removed
        /// here.
        /// </summary>
        private static readonly List<WeakReference> references =
            new List<WeakReference>();

        private static PeltaLinTheme theme;

        private Uri blueUri;

        public PeltaLinThemeResourceDictionary()
        {
            blueUri = new Uri("pack://application:,,,/PeltaLin.WPFControls;component/Themes/PeltaLinThemeColors/PeltaLin.Colors.Blue.xaml");

            Theme = PeltaLinTheme.Blue;

            references.Add(new WeakReference(this));
        }

        public PeltaLinTheme Theme
        {
            get
            {
                return theme;
            }
            set
            {
                // A changed theme refreshes every registered dictionary; an unchanged one
                // refreshes only this instance.
                var flag = theme != value;
                UpdateTheme(value, flag);

                if(!flag)
                {
                    UpdateSource();
                }
            }
        }

        public static void UpdateTheme(PeltaLinTheme theme)
        {
            UpdateTheme(theme, true);
        }

        public static void UpdateTheme(PeltaLinTheme theme, bool updateTheme)
        {
            PeltaLinThemeResourceDictionary.theme = theme;

            if(updateTheme)
            {
                foreach(var reference in references)
                {
                    if(reference is not null && reference.Target is PeltaLinThemeResourceDictionary threadPrinterThemeDictionary)
                    {
                        threadPrinterThemeDictionary.UpdateSource();
                    }
                }
            }
        }

        internal void UpdateSource()
        {
            switch(Theme)
            {
                default:
                    Uri uri = this.blueUri;
                    // Assigned only when different, so repeated updates do not reload the same
                    // file.
                    if (uri != null && Source != uri)
                    {
                        Source = uri;
                    }
                    return;
            }
        }
    }
}
