/*
 * Drives the product editor the way the goods-in screen does. Each test gives the listener a
 * canned reply, opens the page and shows its form, reaches the private barcode box by reflection
 * and feeds it an Enter key press. It then pumps the Windows Forms message loop until the price
 * arrives. The first test checks the filled fields and the single request sent, and the second
 * records the thread behind every property change. xUnit builds a new instance per test, so the
 * listener and display fields are fresh each time and are disposed afterwards.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace PeltaLin.Tests.PosTouch.Products
{
    using global::PosTouch.ViewModels.Products.ProductEditor;
    using global::PosTouch.Views;
    using global::PosTouch.Views.Pages;
    using PeltaLin.Domain.Objects;
    using PeltaLin.Domain.Services.Implementations;
    using PeltaLin.Tests.PosTouch.Members;
    using PeltaLin.Tests.PosTouchApp;

    /// <summary>
    /// The product editor the goods-in screen opens for an unknown barcode (ProductEditorPage with 074's
    /// OrdinaryProductView): Enter in the barcode box asks the store server (a listener on 127.0.0.1 that the
    /// posDB's area-domain settings name) to guess the product through the mapped IProductServices, and fills
    /// name and price from its answer. Windows Forms runs on an X display.
    /// </summary>
    [Collection("Domain database")]
    public class ProductGuessEditorTests : IDisposable
    {
        /// <summary>
        /// Records every request in Requests and answers each one with Reply; a new one per test,
        /// so no earlier request is ever counted here.
        /// </summary>
        private readonly StoreBackEndListener store = new StoreBackEndListener();
        private readonly XDisplay display = XDisplay.Ensure();

        public void Dispose()
        {
            display.Dispose();
            store.Dispose();
        }

        [Fact]
        public void EnterInTheBarcodeBox_FillsNameAndPriceFromTheServersGuess()
        {
            // The price in the reply is 4.5, not zero, so the wait loop below has a value to stop
            // on.
            store.Reply = "{\"status\":\"success\",\"data\":{\"barcode\":\"6901234567892\",\"productName\":\"Oolong Tea 500ml\",\"sellPrice\":4.5}}";
            var page = new ProductEditorPage();
            // GoPage with no caller and an empty page stack builds the page's view and view model,
            // and the form is shown before typing so its controls exist on screen.
            page.GoPage(null, new Stack<IPage>());
            page.CurrentForm.Show();
            try
            {
                var model = (ProductEditorViewModel)page.PageViewModel;
                // txtBarCode is a private field of the view, so it is read by reflection; if the
                // field were renamed, GetField would return null and the test would throw here.
                var box = (TextBox)typeof(global::PosTouch.Views.ChildViews.Products.ProductEditor.OrdinaryProductView)
                    .GetField("txtBarCode", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(page.PageView);
                // The surrounding spaces check trimming: the model and the request must both end
                // up with the bare thirteen digits.
                box.Text = " 6901234567892 ";
                // OnKeyPress is protected on Control, so it is invoked by reflection with a
                // carriage return to stand for Enter without a keyboard.
                typeof(Control).GetMethod("OnKeyPress", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(box, new object[] { new KeyPressEventArgs('\r') });

                // the guess fills the barcode, the name, then the price (the last)
                for (int i = 0; i < 100 && model.ProductSellPrice == 0m; i++) { Thread.Sleep(50); Application.DoEvents(); }
                // The wait loop before this runs at most 100 × 50 ms, about five seconds, and
                // calls DoEvents so work posted back to the form can run; on timeout the price is
                // still 0 and these asserts fail.
                Assert.Equal("Oolong Tea 500ml", model.ProductName);
                Assert.Equal(4.5m, model.ProductSellPrice);
                Assert.Equal("6901234567892", model.BarCode);
                // Exactly one request proves that a single Enter asks for one guess.
                Assert.Single(store.Requests);
                // A recorded request is the path, a space, then the body, so StartsWith pins the
                // endpoint and Contains checks the JSON body.
                Assert.StartsWith("/peltalin-api/api/auth/pad/productguess/get/ ", store.Requests[0]);
                Assert.Contains("\"barcode\":\"6901234567892\"", store.Requests[0]);
            }
            finally
            {
                // Disposing in finally removes the form even when an assert fails, so the next
                // test on the display starts clean.
                page.CurrentForm.Dispose();
            }
        }

        [Fact]
        public void TheGuessIsWrittenOnTheUiThread()
        {
            store.Reply = "{\"status\":\"success\",\"data\":{\"barcode\":\"6901234567892\",\"productName\":\"Oolong Tea 500ml\",\"sellPrice\":4.5}}";
            var page = new ProductEditorPage();
            page.GoPage(null, new Stack<IPage>());
            page.CurrentForm.Show();
            try
            {
                var model = (ProductEditorViewModel)page.PageViewModel;
                var threads = new List<int>();
                // Every change raised during the guess records the managed id of the thread
                // raising it.
                model.PropertyChanged += (s, e) => threads.Add(Thread.CurrentThread.ManagedThreadId);
                var box = (TextBox)typeof(global::PosTouch.Views.ChildViews.Products.ProductEditor.OrdinaryProductView)
                    .GetField("txtBarCode", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(page.PageView);
                box.Text = "6901234567892";
                typeof(Control).GetMethod("OnKeyPress", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(box, new object[] { new KeyPressEventArgs('\r') });

                for (int i = 0; i < 100 && model.ProductSellPrice == 0m; i++) { Thread.Sleep(50); Application.DoEvents(); }
                Assert.Equal(4.5m, model.ProductSellPrice);
                // The test thread created the form and pumps its messages, so every change must
                // come from it; a change raised on the listener's reply thread would add another
                // id.
                Assert.All(threads, id => Assert.Equal(Thread.CurrentThread.ManagedThreadId, id));
            }
            finally
            {
                page.CurrentForm.Dispose();
            }
        }
    }
}
