/*
 * Lays out the leisure ticket-item editor in header, left and foot areas and restricts typed text
 * to numeric characters. ViewBinding acts only on a TicketItemEditorViewModel. It renders a left
 * view over the guider sub-view-model and header and foot views over the editor view-model itself.
 * Each of these goes through CurrentPage.RenderView, which comes back to this layout's RenderView
 * and places the view into the matching named content control.
 */
using System;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using PeltaLin.Domain.Repositories;
using PeltaLin.UIKit;
using PosTouch.ViewModels.TicketViewModels;

namespace PosTouch.Views.ChildViews.Ticket.TicketItemEdtor.TicketItemForLeisure
{
    public partial class TicketItemWorkPlaceLayout : UserControl, IWPFLayout
    {
        public TicketItemWorkPlaceLayout()
        {
            InitializeComponent();
        }

        #region IViewLocator 成员

        public IPage CurrentPage
        {
            get;
            set;
        }

        public IViewLocator ViewLocator
        {
            get;
            set;
        }

        #endregion

        #region ILayout 成员

        /// <summary>
        /// Registers four areas. RenderView handles only three of them, so a view sent to the Right
        /// area is not placed anywhere.
        /// </summary>
        public void RegisterAreas()
        {
            CurrentPage.RegisterArea(this, //布局
                LayoutAreaName.TicketItemWorkPlaceLayout_Header,
                LayoutAreaName.TicketItemWorkPlaceLayout_Left,
                LayoutAreaName.TicketItemWorkPlaceLayout_Right,
                LayoutAreaName.TicketItemWorkPlaceLayout_Foot
                );
        }

        public void RenderView(LayoutAreaName areaName, IView view, IViewModel viewModel)
        {
            switch (areaName)
            {
                case LayoutAreaName.TicketItemWorkPlaceLayout_Header:
                    IViewExtentions.DoRenderView(this, header, view, viewModel);
                    break;
                case LayoutAreaName.TicketItemWorkPlaceLayout_Left:
                    IViewExtentions.DoRenderView(this, left, view, viewModel);
                    break;
                case LayoutAreaName.TicketItemWorkPlaceLayout_Foot:
                    IViewExtentions.DoRenderView(this, foot, view, viewModel);
                    break;
                // Any other area name, including the Right area, is silently ignored.
                default:
                    break;
            }
        }

        /// <summary>
        /// Any other view-model type leaves the DataContext, the child views and the input filter
        /// untouched.
        /// </summary>
        public void ViewBinding(Object viewModel)
        {
            if (viewModel is TicketItemEditorViewModel)
            {
                this.DataContext = (TicketItemEditorViewModel)viewModel;
                // The left area binds to this guider sub-view-model, while the header and foot
                // bind to the editor view-model.
                TicketItemGuiderViewModel model = ((TicketItemEditorViewModel)viewModel).TicketItemGuiderViewModel;

                CurrentPage.RenderView(LayoutAreaName.TicketItemWorkPlaceLayout_Left, new TicketItemWorkPlaceLeft(), model);
                CurrentPage.RenderView(LayoutAreaName.TicketItemWorkPlaceLayout_Header, new TicketItemWorkPlaceHeader(), (TicketItemEditorViewModel)viewModel);
                CurrentPage.RenderView(LayoutAreaName.TicketItemWorkPlaceLayout_Foot, new TicketItemWorkPlaceFoot(), (TicketItemEditorViewModel)viewModel);

                // Subscribed on the whole layout, so typed input into every text box inside it
                // passes through the filter. Each call to ViewBinding with an editor view-model
                // adds one more subscription.
                PreviewTextInput += TextBox_PreviewTextInput;
            }
        }

        #endregion

        private void TextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            //此处只允许输入数字、小数点及负号,不添加TextChanged事件的原因是该事件会修改源文本时才响应
            Regex regex = new Regex("[^0-9.-]+");
            // Input is blocked when the typed text contains any character other than a digit, '.'
            // or '-'. For example, "7" passes and "a" is blocked. Only single characters are
            // checked, so a string such as "1.-." can still be built up.
            e.Handled = regex.IsMatch(e.Text);
        }
    }
}
