/*
 * Draws a sale's guiders as one line of text straight onto the element's surface, with no child
 * controls. Setting Guiders runs OnChanged, which invalidates the visual so WPF calls OnRender
 * again. OnRender picks one of three layouts. The first is a single person, shown with commission
 * position names looked up through the guider repository. The second is a separator-joined name
 * list cut off at x = 220. The third is a localized placeholder when the list is null or empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using System.Windows.Controls;

namespace PosTouch.Views.ChildViews.LeisurePage
{
    public class GuiderControl : FrameworkElement
    {
        #region Properties Name

        /// <summary>
        /// Registered as attached, so it can be set on other elements too. OnChanged invalidates
        /// the visual of any UIElement it is set on, which is what makes a new list appear.
        /// </summary>
        public static readonly DependencyProperty GuidersProperty = DependencyProperty.RegisterAttached("Guiders", typeof(List<SaleGuider>), typeof(GuiderControl), new PropertyMetadata(null, OnChanged));

        #endregion

        #region Properties Method

        public List<SaleGuider> Guiders
        {
            get { return (List<SaleGuider>)GetValue(GuidersProperty); }
            set { SetValue(GuidersProperty, value); }
        }

        private static void OnChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var target = d as UIElement;
            if (target != null)
            {
                target.InvalidateVisual();
            }
        }
        #endregion

        /// <summary>
        /// Every text object is rebuilt on each render, and all text starts at (40, 8) in size 14.
        /// </summary>
        protected override void OnRender(DrawingContext drawingContext)
        {
            Typeface typeface = new Typeface(new FontFamily("Microsoft YaHei UI"), FontStyles.Normal,
                                     FontWeights.Normal, FontStretches.Normal);
            // Designated guiders use this opaque blue brush. Other names, separators and the
            // placeholder use the black brush below at alpha 168 of 255.
            var guiderBrush = new SolidColorBrush(Color.FromRgb(0, 153, 204));
            var promoterBrush = new SolidColorBrush(Color.FromArgb(168, 0, 0, 0));
            if (Guiders != null && Guiders.Count > 0)
            {
                double xPosition = 40;
                double yPosition = 7 + 1;
                // Single-person case: exactly one entry, or several entries whose GuiderUid values
                // are all equal. For example, two entries with GuiderUid 5 come here, and only the
                // first entry's data is used.
                if (Guiders.Count == 1 || Guiders.GroupBy(i => i.GuiderUid).Count() == 1)
                {
                    var oneInstructor = Guiders.FirstOrDefault();
                    var guiderRepository = ObjectsContainer.GetObject<IGuiderRepository>(false);
                    var guiderCommissionPosition = string.Empty;
                    // Each commission contributes the name of its first position uid. A commission
                    // without position uids looks up uid 0, and uids the repository does not
                    // resolve are skipped, so two resolved names A and B give "A|B".
                    if (oneInstructor.NewSchemeCommissions != null && oneInstructor.NewSchemeCommissions.Any())
                    {
                        var guiderCommissionPositionNameList = new List<string>();
                        foreach (var getCommission in oneInstructor.NewSchemeCommissions)
                        {
                            var commissionPosition = getCommission.guiderPositionUids?.FirstOrDefault() ?? 0;
                            var guiderPosition = guiderRepository.GetGuiderPositionByUid(commissionPosition);
                            if (guiderPosition != null)
                            {
                                guiderCommissionPositionNameList.Add(guiderPosition.name);
                            }
                        }
                        guiderCommissionPosition = string.Join("|", guiderCommissionPositionNameList.ToArray());
                    }
                    // With no resolved position names the method does not return, so it falls
                    // through to the list loop, which draws every entry, repeats of the same
                    // person included.
                    if (!string.IsNullOrEmpty(guiderCommissionPosition))
                    {
                        // Designated entries get a star prefix and the blue brush. Both branches
                        // return so the list loop below does not draw the name a second time.
                        if (oneInstructor.GuiderType == SaleGuiderType.DESIGNATED)
                        {
                            FormattedText designatedGuiderText = new FormattedText("★ " + oneInstructor.GuiderName + "(" + guiderCommissionPosition + ")",
                                         System.Globalization.CultureInfo.CurrentCulture,
                                         FlowDirection.LeftToRight, typeface, 14, guiderBrush);
                            // Ellipsis trimming inside a 200 x 18 box keeps a long name plus its
                            // positions on one line.
                            designatedGuiderText.Trimming = TextTrimming.CharacterEllipsis;
                            designatedGuiderText.MaxTextWidth = 200;
                            designatedGuiderText.MaxTextHeight = 18;
                            drawingContext.DrawText(designatedGuiderText, new Point(xPosition, yPosition));
                            return;
                        }
                        else
                        {
                            FormattedText normalGuiderText = new FormattedText(oneInstructor.GuiderName + "(" + guiderCommissionPosition + ")",
                                       System.Globalization.CultureInfo.CurrentCulture,
                                       FlowDirection.LeftToRight, typeface, 14, promoterBrush);
                            normalGuiderText.Trimming = TextTrimming.CharacterEllipsis;
                            normalGuiderText.MaxTextWidth = 200;
                            normalGuiderText.MaxTextHeight = 18;
                            drawingContext.DrawText(normalGuiderText, new Point(xPosition, yPosition));
                            return;
                        }
                    }
                }
                // Names are laid out left to right from x = 40, and x advances by each drawn
                // width. Before each name or separator, the loop checks whether it would end past
                // x = 220; if so, the loop stops without drawing it. Example: a 60-wide name moves
                // x to 100 and a 14-wide separator to 114. A following 120-wide name would end at
                // 234, so drawing stops there.
                foreach (var guider in Guiders)
                {
                    if (guider.GuiderType == SaleGuiderType.DESIGNATED)
                    {
                        FormattedText designatedGuider = new FormattedText("★ " + guider.GuiderName, System.Globalization.CultureInfo.CurrentCulture,
                                      FlowDirection.LeftToRight, typeface, 14, guiderBrush);
                        if (xPosition + designatedGuider.Width > 220)
                        {
                            designatedGuider.MaxTextWidth = 220 - xPosition;
                            break;
                        }
                        else
                        {
                            drawingContext.DrawText(designatedGuider, new Point(xPosition, yPosition));
                            xPosition += designatedGuider.Width;
                        }
                    }
                    else
                    {
                        FormattedText normalGuider = new FormattedText(guider.GuiderName, System.Globalization.CultureInfo.CurrentCulture,
                                    FlowDirection.LeftToRight, typeface, 14, promoterBrush);
                        if (xPosition + normalGuider.Width > 220)
                        {
                            normalGuider.MaxTextWidth = 220 - xPosition;
                            break;
                        }
                        else
                        {
                            drawingContext.DrawText(normalGuider, new Point(xPosition, yPosition));
                            xPosition += normalGuider.Width;
                        }
                    }
                    // A separator follows each entry except the one that is, by reference, the
                    // list's last element.
                    if (guider != Guiders[Guiders.Count - 1])
                    {
                        FormattedText dunHang = new FormattedText("、", System.Globalization.CultureInfo.CurrentCulture,
                                      FlowDirection.LeftToRight, typeface, 14, promoterBrush);
                        if (xPosition + dunHang.Width > 220)
                        {
                            dunHang.MaxTextWidth = 220 - xPosition;
                            break;
                        }
                        else
                        {
                            drawingContext.DrawText(dunHang, new Point(xPosition, yPosition));
                            xPosition += dunHang.Width;
                        }
                    }
                }
            }
            else
            {
                // Null or empty list: only the localized placeholder is drawn, at the same origin.
                FormattedText normalGuider = new FormattedText(PeltaLin.LocalizeExtensions.Localize("Key_无员工", "Full", false, "无员工"), System.Globalization.CultureInfo.CurrentCulture,
                                      FlowDirection.LeftToRight, typeface, 14, promoterBrush);
                drawingContext.DrawText(normalGuider, new Point(40, 7 + 1));
            }
        }
    }
}
