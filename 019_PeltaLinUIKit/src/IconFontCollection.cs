/*
 * Maps icon class names to character codes in an icon font. It turns a name, a single character or
 * an XML numeric character reference into the char to draw. A static dictionary is filled once by
 * the static constructor before any member runs, and every instance reads that same shared table.
 * GetChar is the entry point: empty input, an unknown name and an unparseable reference all yield
 * '\0', so that value is the result of every miss. XmlNumberToChar handles the reference forms,
 * and ContainsClassName and ContainsKey test a name or a char against the table.
 */
using System.Collections.Generic;
using System;


namespace PeltaLin.UIKit
{
    public class IconFontCollection
    {
        /// <summary>
        /// Keys use the default ordinal, case-sensitive string comparer, so a lookup must match the
        /// registered spelling exactly. Values are the code points that are returned as chars.
        /// </summary>
        static readonly Dictionary<string, int> Icons = new Dictionary<string, int>();

        /// <summary>
        /// This is an exact, case-sensitive key test. It does not accept the single-character or
        /// "&amp;#" forms that GetChar understands, and a null input throws ArgumentNullException
        /// from the dictionary.
        /// </summary>
        internal bool ContainsClassName(string input)
        {
            return Icons.ContainsKey(input);
        }

        /// <summary>
        /// The char widens implicitly to int, so this asks whether any registered name maps to that
        /// code point. ContainsValue scans every entry, so the cost grows with the table.
        /// </summary>
        internal bool ContainsKey(char key)
        {
            return Icons.ContainsValue(key);
        }


        internal char GetChar(string keyOrClassName)
        {
            // This starts at 0, so null or empty input returns '\0'. TryGetValue below also writes
            // 0 on a miss.
            int value = 0;
            if (string.IsNullOrEmpty(keyOrClassName))
                return (char)value;

            // Reference forms go to XmlNumberToChar. Otherwise a one-character string such as "A"
            // comes back as 'A' without a table lookup, so a one-letter class name is never
            // resolved through the table.
            if (keyOrClassName.StartsWith("&#"))
            {
                return XmlNumberToChar(keyOrClassName);
            }
            else if (keyOrClassName.Length == 1)
                return keyOrClassName[0];

            // Any other string is treated as a class name. On a miss TryGetValue writes 0, so for
            // example "no_such_icon" yields '\0'.
            Icons.TryGetValue(keyOrClassName, out value);

            // Every registered value is below 65536, so the cast to char keeps the full code
            // point.
            return (char)value;
        }

        /// <summary>
        /// Reads a fixed-width number after the prefix, using the current culture's number format.
        /// It takes exactly four characters after "&amp;#x" as hex, or exactly five after "&amp;#"
        /// as a decimal number. The input must be at least 7 characters long in both forms, or
        /// Substring throws ArgumentOutOfRangeException. A parse failure leaves 0 and returns '\0'.
        /// </summary>
        internal char XmlNumberToChar(string input)
        {
            int value = 0;
            // The "&#x" test must come first, because every hex reference also starts with "&#"
            // and would otherwise be read as decimal.
            if (input.StartsWith("&#x"))
            {
                // Example: "&#x0041;" gives "0041", which parses as hex 65 and returns 'A'. The
                // closing ';' lies outside the four characters and is ignored.
                string val = input.Substring(3, 4);
                int.TryParse(val, System.Globalization.NumberStyles.HexNumber,
                    System.Globalization.NumberFormatInfo.CurrentInfo, out value);
            }
            else if (input.StartsWith("&#"))
            {
                // A four-digit value must be zero-padded, as in "&#00065;" for 65, because five
                // characters are always read. With "&#6500;" the ';' falls inside the slice, the
                // parse fails and the result is '\0'.
                string val = input.Substring(2, 5);
                int.TryParse(val, System.Globalization.NumberStyles.Number,
                    System.Globalization.NumberFormatInfo.CurrentInfo, out value);
            }

            // Four hex digits top out at 65535, but a five-digit decimal can reach 99999. In the
            // default unchecked context the cast keeps only the low 16 bits, so 65601 becomes 'A'
            // (65).
            return (char)value;
        }

        /// <summary>
        /// Runs once before the first use of the class, so the table is complete before any lookup.
        /// Dictionary.Add throws ArgumentException on a repeated name, which would make this type
        /// fail to initialise, so each name added here must be new. Values may repeat.
        /// </summary>
        static IconFontCollection()
        {
            // Insertion order has no effect on lookups, so entries can be added in any order. The
            // grouping by blank lines is only for reading.
            Icons.Add("abnormal_order_f24", 59197);
            Icons.Add("add_missing_order_f24", 59196);
            Icons.Add("CancelPreSettlement", 59194);
            Icons.Add("packing_f24", 59193);
            Icons.Add("waimaiguanli", 59192);
            Icons.Add("sort_f24", 59191);
            Icons.Add("like_f24", 59190);
            Icons.Add("huiyuanzhongxin", 59189);
            Icons.Add("huantai", 59188);
            Icons.Add("diy_f24", 59187);
            Icons.Add("icon_hidden_al", 59201);
            Icons.Add("icon_hidden", 59200);
            Icons.Add("cut_f24", 59185);
            Icons.Add("equal_f24", 59186);
            Icons.Add("order_food_f24", 59182);
            Icons.Add("qty_cut_f16", 59181);
            Icons.Add("wallet_f24", 59180);
            Icons.Add("a-Productreservation", 59179);
            Icons.Add("rotate_f24", 59178);
            Icons.Add("plan_f24", 59177);
            Icons.Add("icon_dish", 59195);
            Icons.Add("productsorting", 59176);
            Icons.Add("RFIDoutbound", 59175);
            Icons.Add("RFIDlinking", 59174);
            Icons.Add("servicebell_f24", 59173);
            Icons.Add("AIshouyin", 59172);
            Icons.Add("remark", 59183);
            Icons.Add("table", 59184);
            Icons.Add("tongbushuju", 59171);
            Icons.Add("pifamoshi", 59170);
            Icons.Add("QuickOrder", 59169);
            Icons.Add("message_f24", 59168);
            Icons.Add("language_f24", 59166);
            Icons.Add("lock_f24", 59167);
            Icons.Add("MailingManagement", 59165);
            Icons.Add("share_f24", 59164);
            Icons.Add("CardLoss", 59159);
            Icons.Add("appExit", 59160);
            Icons.Add("memberPayUpgrade", 59161);
            Icons.Add("DailyCashiserSummaries", 59162);
            Icons.Add("chargeorderRepay", 59163);
            Icons.Add("imagerecognition", 59158);
            Icons.Add("SplitAreaTable", 59099);
            Icons.Add("UnionAreaTable", 59100);
            Icons.Add("PlaceMultipleOrder", 59101);
            Icons.Add("UploadTicket", 59102);
            Icons.Add("AreaTableManage", 59103);
            Icons.Add("FastOrder", 59104);
            Icons.Add("rechargeCard", 59105);
            Icons.Add("SupplementOrder", 59106);
            Icons.Add("ChangeAreaTable", 59107);
            Icons.Add("BeverageDeposit", 59108);
            Icons.Add("CustomerServices", 59109);
            Icons.Add("AddCustomer", 59110);
            Icons.Add("labelPrint", 59111);
            Icons.Add("pet", 59112);
            Icons.Add("yunmanager", 59113);
            Icons.Add("IncomeExpenses", 59114);
            Icons.Add("help", 59115);
            Icons.Add("messagecenter", 59116);
            Icons.Add("doctor", 59117);
            Icons.Add("giftPlatter", 59118);
            Icons.Add("menu", 59119);
            Icons.Add("UsingTable", 59120);
            Icons.Add("writeNumber", 59121);
            Icons.Add("LanguageSwitch", 59122);
            Icons.Add("appointment", 59123);
            Icons.Add("pack", 59124);
            Icons.Add("ShortcutKey", 59125);
            Icons.Add("distributer", 59126);
            Icons.Add("cashbox", 59127);
            Icons.Add("outbound", 59128);
            Icons.Add("promotionCoupon", 59129);
            Icons.Add("writeOff", 59130);
            Icons.Add("shipment", 59131);
            Icons.Add("productorder", 59132);
            Icons.Add("newProduct", 59133);
            Icons.Add("historyOrders", 59134);
            Icons.Add("stock", 59135);
            Icons.Add("NewWholesaleOrder", 59136);
            Icons.Add("handover", 59137);
            Icons.Add("fastTransScale", 59138);
            Icons.Add("discardInventory", 59139);
            Icons.Add("SpliteProduct", 59140);
            Icons.Add("sellOff", 59141);
            Icons.Add("restock", 59142);
            Icons.Add("stocktaking", 59143);
            Icons.Add("productRequest", 59144);
            Icons.Add("AddProduct", 59145);
            Icons.Add("setting", 59146);
            Icons.Add("productPriceSchedule", 59150);
            Icons.Add("promotionlead", 59151);
            Icons.Add("prepaidcard", 59152);
            Icons.Add("prepackage", 59153);
            Icons.Add("produce", 59154);
            Icons.Add("refund", 59155);
            Icons.Add("rapiCashier", 59156);
            Icons.Add("changeCashier", 59157);
            Icons.Add("star_f24", 59098);
            Icons.Add("drinks_f24", 59097);
            Icons.Add("copy_f24", 59096);
            Icons.Add("redo_36", 59149);
            Icons.Add("a-previewclose_f24", 59147);
            Icons.Add("a-previewopen_f24", 59148);
            Icons.Add("upgrade_card_f24", 59083);
            Icons.Add("class_f24", 59082);
            Icons.Add("recharge_f24", 59081);
            Icons.Add("key_num_f24", 59080);
            Icons.Add("cut2_f24", 59078);
            Icons.Add("add2_f24", 59079);
            Icons.Add("backspace2_f24", 59077);
            Icons.Add("switch_f24", 59076);
            Icons.Add("card2card_f24", 59075);
            Icons.Add("folder_f24", 59074);
            Icons.Add("refresh_f24", 59073);
            Icons.Add("move_f24", 59072);
            Icons.Add("loading_f16", 59071);
            Icons.Add("notify2_f24", 59070);
            Icons.Add("notify_f24", 59069);
            Icons.Add("info_f24", 59067);
            Icons.Add("store_f24", 59068);
            Icons.Add("arrow_right_f16", 59065);
            Icons.Add("arrow_left_f16", 59066);
            Icons.Add("page_back_m_f24", 59063);
            Icons.Add("date_f24", 59064);
            Icons.Add("temporary_m", 59062);
            Icons.Add("cursor_left_f24", 59056);
            Icons.Add("capslock_off_f24", 59057);
            Icons.Add("key_zh2_f24", 59058);
            Icons.Add("key_en2_f24", 59059);
            Icons.Add("capslock_on_f24", 59060);
            Icons.Add("cursor_right_f24", 59061);
            Icons.Add("print_f16", 59055);
            Icons.Add("quick_fill_f24", 59054);
            Icons.Add("dayreport2_f24", 59053);
            Icons.Add("backspace2_f32", 59048);
            Icons.Add("search_input_f16", 59049);
            Icons.Add("clear_f16", 59050);
            Icons.Add("order2_f16", 59051);
            Icons.Add("order_f16", 59052);
            Icons.Add("member2_f24", 59047);
            Icons.Add("extend_f24", 59045);
            Icons.Add("refund_f24", 59046);
            Icons.Add("keyboard_s_f24", 59043);
            Icons.Add("add_one_f24", 59044);
            Icons.Add("gift_bag_f24", 59042);
            Icons.Add("order_f24", 59041);
            Icons.Add("consumables_f24", 59040);
            Icons.Add("shopping_cart_f40", 59039);
            Icons.Add("set_help_f24", 59038);
            Icons.Add("discount_card_f24", 59036);
            Icons.Add("shopping_card_f24", 59037);
            Icons.Add("edit2_f24", 59034);
            Icons.Add("quick_cash_f24", 59035);
            Icons.Add("order_remarks_f16", 59033);
            Icons.Add("key_zh_f24", 59031);
            Icons.Add("key_en_f24", 59032);
            Icons.Add("mesh_f16", 59030);
            Icons.Add("table_f24", 59029);
            Icons.Add("quantity_cut2_f24", 59025);
            Icons.Add("quantity_add2_f24", 59026);
            Icons.Add("quantity_add_f24", 59027);
            Icons.Add("quantity_cut_f24", 59028);
            Icons.Add("order_sales_f24", 59024);
            Icons.Add("warning_f48", 59023);
            // Names that differ only in case, such as this one and "male_F16" further down, are
            // separate keys with separate values.
            Icons.Add("male_f16", 59021);
            Icons.Add("female_f16", 59022);
            Icons.Add("customer_f24", 59018);
            Icons.Add("register_f24", 59019);
            Icons.Add("daily_f24", 59020);
            Icons.Add("dayreport_f24", 59017);
            Icons.Add("order_points_f24", 59008);
            Icons.Add("order_remarks_f24", 59009);
            Icons.Add("order_discount_f24", 59010);
            Icons.Add("order_guider_f24", 59011);
            Icons.Add("order_coupon_f24", 59012);
            Icons.Add("order_customer_f24", 59013);
            Icons.Add("menu_unfold_f24", 59014);
            Icons.Add("order_label_f24", 59015);
            Icons.Add("menu_fold_f24", 59016);

            // Code points need not be contiguous or ascending. This pair sits below the
            // surrounding run of values.
            Icons.Add("identify_f24", 58925);
            Icons.Add("learn_f24", 58924);

            Icons.Add("scan_f24", 59007);
            Icons.Add("member_f24", 59006);
            Icons.Add("del_f", 59003);
            Icons.Add("save_f", 59004);
            Icons.Add("snyc_f", 59005);
            Icons.Add("complete_f48", 59002);
            Icons.Add("health_f", 59001);
            Icons.Add("sub_f16", 58998);
            Icons.Add("pets_f16", 58999);
            Icons.Add("member_f16", 59000);
            Icons.Add("goup_f24", 58996);
            Icons.Add("godown_f24", 58997);
            Icons.Add("set_help_f16", 58994);
            Icons.Add("list_arrow_right_f16", 58995);
            Icons.Add("unionpay_f24", 58992);
            Icons.Add("collapsing_f", 58991);
            Icons.Add("expanding_f", 58993);
            Icons.Add("text_clear_f16", 58990);
            Icons.Add("key_enter_f24", 58986);
            Icons.Add("keyboard_up_f24", 58987);
            Icons.Add("backspace_f24", 58988);
            Icons.Add("keyboard_down_f24", 58989);
            Icons.Add("add_product_f36", 58985);
            Icons.Add("course_f48", 58978);
            Icons.Add("stockflow_f48", 58979);
            Icons.Add("callmaster_f48", 58980);
            Icons.Add("baking_f48", 58981);
            Icons.Add("notify_f48", 58982);
            Icons.Add("order_f48", 58983);
            Icons.Add("shop_f48", 58984);
            Icons.Add("keyboard_f24", 58977);
            Icons.Add("network_nol_f24", 58974);
            Icons.Add("network_unl_f24", 58975);
            Icons.Add("network_dis_f24", 58976);
            Icons.Add("product_f16", 58970);
            Icons.Add("urse_f16", 58971);
            Icons.Add("card_f16", 58972);
            Icons.Add("service_f16", 58973);
            Icons.Add("popup_lock_f16", 58969);
            Icons.Add("print_f24", 58966);
            Icons.Add("collapsing_f24", 58967);
            Icons.Add("expanding_f24", 58968);
            Icons.Add("finish_f24", 58962);
            Icons.Add("screen_f24", 58963);
            Icons.Add("default_f24", 58964);
            Icons.Add("set_header_f24", 58965);
            Icons.Add("add_f24", 58960);
            Icons.Add("submit_f24", 58961);
            Icons.Add("arrow_down_line_f16", 58947);
            Icons.Add("arrow_down_f16", 58948);
            Icons.Add("arrow_right_line_f16", 58949);
            Icons.Add("arrow_up_line_f16", 58950);
            Icons.Add("arrow_up_f16", 58951);
            Icons.Add("arrow_left_line_f16", 58952);
            Icons.Add("form_time_f16", 58953);
            Icons.Add("default_f16", 58954);
            Icons.Add("arrow_left_line2_f16", 58955);
            Icons.Add("date_f16", 58956);
            Icons.Add("Indeterminate_f16", 58957);
            Icons.Add("sort_f16", 58958);
            Icons.Add("arrow_right_line2_f16", 58959);

            Icons.Add("add_circular_f24", 58946);
            // Suffix case varies across entries ("_F24" here, "_f24" elsewhere), so callers must
            // pass the exact spelling that is registered.
            Icons.Add("quantity_weigh_F24", 58945);
            Icons.Add("popup_min_F16", 58941);
            Icons.Add("popup_restore_F16", 58942);
            Icons.Add("popup_max_F16", 58943);
            Icons.Add("popup_close_F16", 58944);
            Icons.Add("male_F16", 58939);
            Icons.Add("female_F16", 58940);
            Icons.Add("card_replacement_F24", 58927);
            Icons.Add("clear_input_F", 58928);
            Icons.Add("edit_F24", 58929);
            Icons.Add("popup_close_f24", 58930);
            Icons.Add("select_cross_F16", 58931);
            Icons.Add("select_tick_F16", 58932);
            Icons.Add("page_back_F24", 58933);
            Icons.Add("card_reader_F24", 58934);
            Icons.Add("search_input_F24", 58935);
            Icons.Add("history_F24", 58936);
            Icons.Add("arrow_right_F24", 58937);
            // This is the last entry. A new icon is added by one more Add call with a name not yet
            // used here.
            Icons.Add("set_F124", 58938);
        }
    }
}
