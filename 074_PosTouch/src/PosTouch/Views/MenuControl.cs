/*
 * Draws a menu button with an optional icon above a centred caption, and opens a popup menu when
 * PopupViewName is given a known name. The popup is opened from the coerce callback, since the
 * change handler is empty, so it happens whenever WPF coerces the value while the control is
 * connected to a presentation source. A known name maps to a Windows Forms control, which is
 * wrapped in a MetroPopup and shown at the control's screen position. Measuring takes all finite
 * space offered, and OnRender draws into that area.
 */
using FenreLor.Controls;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Runtime;
using PeltaLin.ApplicationServices;

namespace PosTouch.Views
{
   public class MenuControl : Control
    {

        /// <summary>
        /// This and the next three properties use AffectsRender, so changing any of them redraws
        /// the control through OnRender.
        /// </summary>
        public static readonly DependencyProperty CaptionProperty =
              DependencyProperty.RegisterAttached("Caption", typeof(string), typeof(MenuControl), 
              new FrameworkPropertyMetadata("") { AffectsRender = true });

        public static readonly DependencyProperty ShowCaptionProperty =
      DependencyProperty.RegisterAttached("ShowCaption", typeof(bool), typeof(MenuControl), 
      new FrameworkPropertyMetadata(true) { AffectsRender = true });

        public static readonly DependencyProperty IconProperty =
    DependencyProperty.RegisterAttached("Icon", typeof(ImageSource), typeof(MenuControl), 
    new FrameworkPropertyMetadata(null) { AffectsRender = true });

        public static readonly DependencyProperty CaptionIconGapProperty =
  DependencyProperty.RegisterAttached("CaptionIconGap", typeof(double), typeof(MenuControl), 
  new FrameworkPropertyMetadata(3.0) { AffectsRender = true });

        /// <summary>
        /// Has no AffectsRender; its coerce callback opens the popup as a side effect.
        /// </summary>
        public static readonly DependencyProperty PopupViewNameProperty =
DependencyProperty.RegisterAttached("PopupViewName", typeof(string), typeof(MenuControl), 
new FrameworkPropertyMetadata("", PopupViewNamePropertyChanged, PopupViewNameCoerceValueCallback));
        /// <summary>
        /// Every path returns baseValue unchanged, so coercion only serves as a hook for showing
        /// the popup.
        /// </summary>
        private static object PopupViewNameCoerceValueCallback(DependencyObject d, object baseValue)
        {
            MenuControl currentControl = d as MenuControl;
            if (currentControl == null)
            {
                return baseValue;
            }

            // PointToScreen below needs a PresentationSource, so a value set before the control is
            // on screen opens nothing.
            PresentationSource ps = PresentationSource.FromVisual(currentControl);

            if (ps==null)
            {
                return baseValue;
            }


            // A null or unrecognised name reaches the default case, which leaves theMenu null and
            // shows no popup.
            var popupViewName = (baseValue == null ? null : baseValue.ToString());
            System.Windows.Forms.Control theMenu = null;
            
            switch (popupViewName)
            {
             
                case "CustomerServices":
  theMenu = new PosTouch.Views.ChildViews.MenuViews.CustomerServicesView();

                    break;
                case "MessageCenter":
                    // The message-center menu takes its page from the shared
                    // MessageCenterViewModel.Current and is bound to that same instance.
                    theMenu =
                        new PosTouch.Views.ChildViews.MessageCenter.MessageCenterMenu()
                        {
                            CurrentPage = ViewModels.MessageCenter.MessageCenterViewModel.Current.CurrentPage,
                            ViewLocator = ViewLocatorFactory.GetViewLocator()
                        };

                    ((ChildViews.MessageCenter.MessageCenterMenu)theMenu).ViewBinding(ViewModels.MessageCenter.MessageCenterViewModel.Current);

                    break;
   

             
                default:
                    break;
     
               
            }

            if (theMenu != null)
            {
                MetroPopup metropopup = new MetroPopup(theMenu);

                // Screen position of the control's top-left corner. It is cast to int for the
                // System.Drawing point, so (100.6, 40.2) becomes (100, 40), and the control's
                // height is passed along.
                Point position = currentControl.PointToScreen(new Point());
 
                metropopup.Show(new System.Drawing.Point((int)position.X, (int)position.Y), (int)currentControl.ActualHeight);
            }

           
            return baseValue;
        }

        private static void PopupViewNamePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
        }

        public string Caption
        {
            get { return (string)GetValue(CaptionProperty); }
            set { SetValue(CaptionProperty, value); }
        }

        public string PopupViewName
        {
            get { return (string)GetValue(PopupViewNameProperty); }
            set { SetValue(PopupViewNameProperty, value); }
        }

        public bool ShowCaption
        {
            get { return (bool)GetValue(ShowCaptionProperty); }
            set { SetValue(ShowCaptionProperty, value); }
        }

        public ImageSource Icon
        {
            get { return (ImageSource)GetValue(IconProperty); }
            set { SetValue(IconProperty, value); }
        }

        public double CaptionIconGap
        {
            get { return (double)GetValue(CaptionIconGapProperty); }
            set { SetValue(CaptionIconGapProperty, value); }
        }


        /// <summary>
        /// All drawing lives in OnRenderContent.
        /// </summary>
        protected override void OnRender(DrawingContext drawingContext)
        {
            OnRenderContent(drawingContext);
        }

        /// <summary>
        /// The control adopts the full size it is offered in each bounded direction, so the layout decides the button size.
        /// </summary>
        protected override Size MeasureOverride(Size constraint)
        {
            // The base result only matters in an unbounded direction, so a constraint of (80,
            // infinity) yields width 80 and the base desired height.
            Size desired = base.MeasureOverride(constraint);
            return new Size(double.IsInfinity(constraint.Width) ? desired.Width : constraint.Width,
                double.IsInfinity(constraint.Height) ? desired.Height : constraint.Height);
        }

        private void OnRenderContent(DrawingContext drawingContext)
        {
            // ActualWidth and ActualHeight are 0 until the first layout pass, and drawing into an empty
            // area is pointless.
            if (ActualHeight == 0 || ActualWidth == 0||double.IsNaN( ActualHeight)||double.IsNaN(ActualWidth)) return;
            double iconLeft;
            double captionTop=0;
            double iconTop=0;
            double captionHeight = 0;
            double totalHeight = 0;

            if (ShowCaption)
            {
                //Caption
                var formattedText = new FormattedText(Caption,System.Globalization.CultureInfo.CurrentUICulture
                    , FlowDirection.LeftToRight,
                                 new Typeface(this.FontFamily, this.FontStyle, this.FontWeight, this.FontStretch),
                                 12, this.Foreground);
                formattedText.TextAlignment = TextAlignment.Center;
                formattedText.MaxTextWidth = this.ActualWidth;
                // The caption height is fixed at 16 for the 12-size text rather than measured from
                // formattedText.
                captionHeight = 16;
                if (Icon != null)
                {
                    totalHeight = Icon.Height + captionHeight + CaptionIconGap;
                    // Icon, gap and caption are stacked as one block centred vertically. With
                    // height 80, an icon of 32 and a gap of 3, the total is 51 and captionTop is
                    // 14.5 + 35 = 49.5.
                    captionTop = (this.ActualHeight - totalHeight) / 2 + Icon.Height + CaptionIconGap;
                }
                else
                {
                    totalHeight = captionHeight;
                    captionTop = (this.ActualHeight - totalHeight) / 2;
                }
                // x is 0 because centring comes from TextAlignment.Center over a MaxTextWidth
                // equal to the full width.
                drawingContext.DrawText(formattedText, new Point(0, captionTop));
            }

            //Icon
            if (Icon != null)
            {
                iconLeft = ((this.ActualWidth - Icon.Width) / 2);
                // A non-zero captionTop means a caption was placed, so the icon sits one gap above
                // it; in the example, 49.5 - 3 - 32 gives 14.5. Otherwise the icon is centred on
                // its own.
                if (captionTop != 0)
                {
                    iconTop = captionTop - CaptionIconGap - Icon.Height;
                }
                else
                {
                    iconTop = (this.ActualHeight - Icon.Height) / 2;
                }

                // Position and size are truncated to whole units, so an iconLeft of 23.7 draws at
                // 23.
                drawingContext.DrawImage(Icon, new Rect((int)Math.Truncate(iconLeft), (int)Math.Truncate(iconTop),
        (int)Math.Truncate(Icon.Width),(int)Math.Truncate(Icon.Height)));
            }
        }
    }
}
