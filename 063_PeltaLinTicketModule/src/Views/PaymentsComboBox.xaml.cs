/*
 * Fills a combo box with payment methods. A background task reads the repository's fixed methods
 * in orderNum order, then the custom payments, into one list. That list is then bound on the UI
 * thread, and the first entry is selected.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace PeltaLin.TicketModule.Views
{
    public partial class PaymentsComboBox : ComboBox
    {
        public PaymentsComboBox()
        {
            this.InitializeComponent();
            this.Init();
        }

        void Init()
        {
            var allPayments = new List<PayMethodSwitch>();
            // The repository is read off the UI thread, and the list is handed to the control only
            // in the continuation, after the loading task has finished adding to it.
            Task.Factory.StartNew(() =>
             {
                 // 设置支持支付方式  
                 var repo = ObjectsContainer.GetObject<IPaymentRepository>(false);
                 var payMethodSetted = repo.GetAllUserFixedPaymethod().OrderBy(o => o.orderNum);
                 foreach (var method in payMethodSetted)
                 {
                     var payMethod = new PayMethodSwitch();
                     payMethod.ShowName = method.name;
                     payMethod.PayMethodCode = method.code;
                     allPayments.Add(payMethod);
                 }
                 var customPayments = repo.GetCustomPayments(false);
                 foreach (var pm in customPayments)
                 {
                     var payMethod = new PayMethodSwitch();
                     payMethod.ShowName = pm.Name;
                     payMethod.PayMethodCode = pm.Code;
                     allPayments.Add(payMethod);
                 }
             }).ContinueWith(t =>
             {
                 // ContinueWith runs on a pool thread in any completion state, so the binding is
                 // marshalled through the dispatcher and gets whatever entries were added before
                 // the task ended.
                 this.Dispatcher.Invoke(new Action(() =>
                 {
                     ItemsSource = allPayments;
                     DisplayMemberPath = "PayName";
                     SelectedValuePath = "PayMethodCode";
                     SelectedIndex = 0;
                 }));
             });
        }
    }
}
