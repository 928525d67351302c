/*
 * Models one payment option on the touch till. It derives two values lazily from `Text` and `Id`
 * and caches each in a backing field: a display label (`ShowText`) and a scan-direction code
 * (`State`). `Text` made of three dot-separated parts gives the label from its middle part and the
 * direction from its last part. Otherwise known ids map to fixed labels and codes. Reading `State`
 * can overwrite the cached label, and assigning `Id` clears it, so the label seen depends on which
 * members were touched first.
 */
namespace PosTouch
{
    using PeltaLin;
    using PosBar;
    using System;
    using System.Linq;

    public class PaymentSort
    {
        private string id;
        /// <summary>
        /// Ids that resolve to `State` 2 when `Text` is not in three-part form; matched by exact
        /// string equality against `Id`.
        /// </summary>
        private string[] clientscanposPays = new string[] { "14", "15", "16" };
        /// <summary>
        /// Ids that resolve to `State` 1 when `Text` is not in three-part form and the id is not in
        /// the list above.
        /// </summary>
        private string[] posscanclientPays = new string[] { "11", "12", "13", "25" };
        /// <summary>
        /// Becomes true once `State` has been computed or assigned, so the derivation in the getter
        /// runs at most once per instance.
        /// </summary>
        private bool isRun;
        /// <summary>
        /// Cached label; null or empty means the `ShowText` getter recomputes it on its next read.
        /// </summary>
        private string showText;
        private int? state;

        public PaymentSort()
        {
        }

        public PaymentSort(string id, string text)
        {
            // `Id` must be assigned before `ShowText`, because the `Id` setter clears the cached
            // label and would wipe the text set below.
            this.Id = id;
            this.Text = text;
            this.ShowText = text;
        }

        /// <summary>
        /// `showText` may be null here, which leaves the label to be derived lazily on first read.
        /// Passing `state`, even null, goes through the `State` setter, so `State` is never derived
        /// from `Text` for this instance.
        /// </summary>
        public PaymentSort(int id, string text, int? state, string showText = null)
        {
            this.Id = id.ToString();
            this.Text = text;
            this.State = state;
            this.ShowText = showText;
        }

        public PaymentSort(string id, string text, int sort)
        {
            this.Id = id;
            this.Text = text;
            this.Sort = sort;
            this.ShowText = text;
        }

        public bool IsCustomPayment { get; set; }

        public int PayMethodCode { get; set; }

        public string Id
        {
            get
            {
                return this.id;
            }

            set
            {
                this.id = value;
                // Clearing the cache makes the next `ShowText` read derive the label again for the
                // new id.
                this.showText = null;
            }
        }

        public string Text { get; set; }

        public string ShowName { get; set; }

        public string ShowText
        {
            get
            {
                if (string.IsNullOrEmpty(this.showText))
                {
                    // Custom payments always show their raw `Text`, with no lookup by id.
                    if (this.IsCustomPayment)
                    {
                        this.showText = this.Text;
                    }
                    else
                    {
                        // A non-empty `ShowName` takes priority over both the three-part text and
                        // the id table.
                        if (!string.IsNullOrEmpty(this.ShowName))
                        {
                            this.showText = this.ShowName;
                            return this.showText;
                        }
                        // Splits on '.' and drops empty entries. For example,
                        // "pay.Card.clientscanpos" becomes ["pay","Card","clientscanpos"] and the
                        // label is "Card". "pay..x" yields only two parts and falls through to the
                        // id checks.
                        string[] src = this.Text.Split(".".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                        if (src.Length == 3)
                        {
                            this.showText = src[1];
                        }
                        else if (this.Id == "11")
                        {
                            this.showText = "支付宝".Localize();
                        }
                        else if (this.Id == "12")
                        {
                            this.showText = "京东支付".Localize();
                        }
                        else if (this.Id == "13")
                        {
                            this.showText = "微信支付".Localize();
                        }
                        else if (this.Id == "14")
                        {
                            this.showText = "微信主扫".Localize();
                        }
                        else if (this.Id == "15")
                        {
                            this.showText = "支付宝主扫".Localize();
                        }
                        else if (this.Id == "16")
                        {
                            this.showText = "京东主扫".Localize();
                        }
                        else if (this.Id == "25")
                        {
                            this.showText = "启航".Localize();
                        }
                        else
                        {
                            // An unknown id with no three-part text shows the raw `Text`.
                            this.showText = this.Text;
                        }
                    }
                }
                return this.showText;
            }
            private set
            {
                this.showText = value;
            }
        }

        public int? PaymentAttach { get; set; }

        public int? State
        {
            get
            {
                if (!this.isRun)
                {
                    this.isRun = true;
                    // Custom payments never get a scan direction.
                    if (this.IsCustomPayment)
                    {
                        this.state = null;
                    }
                    else if (this.Text.EndsWith(".facepay"))
                    {
                        this.state = 3;
                    }
                    else
                    {
                        string[] src = this.Text.Split(".".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                        if (src.Length == 3)
                        {
                            // Only a last part of exactly "clientscanpos" gives 2; any other third
                            // part gives 1. For example, "a.B.posscan" gives 1 with label "B".
                            this.state = src[2] == "clientscanpos" ? 2 : 1;
                            // Replaces a label already cached, even one set by a constructor,
                            // preferring `ShowName` over the middle part.
                            this.showText = !string.IsNullOrEmpty(this.ShowName) ? this.ShowName : src[1];
                        }
                        else if (this.clientscanposPays.Any<string>(o => o == this.Id))
                        {
                            this.state = 2;
                        }
                        else if (this.posscanclientPays.Any<string>(o => o == this.Id))
                        {
                            this.state = 1;
                        }
                        else
                        {
                            // Ids in neither list, with no three-part text, have no direction.
                            this.state = null;
                        }
                    }
                }
                return this.state;
            }
            set
            {
                this.state = value;
                // After any assignment, later changes to `Text` or `Id` no longer affect `State`.
                this.isRun = true;
            }
        }

        public PushButton Control { get; set; }

        /// <summary>
        /// Defaults to the largest int value when no sort is given; only the three-argument
        /// constructor sets it.
        /// </summary>
        public float Sort { get; set; } = 2147483647f;
    }
}
