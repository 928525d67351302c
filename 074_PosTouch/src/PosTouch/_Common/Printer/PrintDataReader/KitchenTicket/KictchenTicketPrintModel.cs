/*
 * Serializable data for one kitchen ticket: header details such as device name, time, order and
 * tablet numbers, staff and customer, with the item lines in Items. Flag holds an operation code.
 * FlagTitle turns it into a bracketed heading for the notification line. FlagContent turns it into
 * a fixed notice that is printed as the system message whenever SystemNotice is empty. ShipTemp
 * feeds the delivery-template field, and PrintAddress is matched against network printers when
 * choosing where to print.
 */
using System;
using System.Collections.Generic;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PeltaLin.Domain.Objects;
using PosTouch.P;

namespace PosTouch._Common.Printer.PrintDataReader.KitchenTicket
{
    // ReSharper disable once InconsistentNaming
    [Serializable]
    public class KictchenTicketPrintModel
    {
        /// <summary>设备名称</summary>
        public string Name { get; set; }

        /// <summary>打印时间</summary>
        public DateTime DateTime { get; set; }

        /// <summary>单号</summary>
        public string SN { get; set; }

        /// <summary>牌号</summary>
        public string TabletNumber { get; set; }

        /// <summary>收银员</summary>
        public string CashierName { get; set; }

        /// <summary>导购员</summary>
        public string GuiderName { get; set; }

        /// <summary>会员姓名</summary>
        public string CustomerName { get; set; }

        /// <summary>会员电话</summary>
        public string CustomerTel { get; set; }

        /// <summary>就餐人数</summary>
        public int? PeopleQuantity { get; set; }

        /// <summary>点送方式</summary>
        public string Delivery { get; set; }

        /// <summary>凭单备注</summary>
        public string Remark { get; set; }

        /// <summary>1退单，2催单，3改单，4追加单，5挂起，6叫起，8换桌</summary>
        public int Flag { get; set; }

        /// <summary>
        /// 操作标记头
        /// </summary>
        public string FlagTitle {
            // Any value outside 1 through 9 falls through the switch without a match and returns
            // an empty string. For example, Flag 0 gives "", so the notification line carries no
            // text.
            get
            {
                //1退单，2催单，3改单，4追加单，5挂起，6叫起
                var flag = "";
                switch (Flag)
                {
                    case 1:
                        flag = "【退单】";
                        break;
                    case 2:
                        flag = "【催菜单】";
                        break;
                    case 3:
                        flag = "【改单】";
                        break;
                    case 4:
                        flag = "【追加单】";
                        break;
                    case 5:
                        flag = "【挂起】";
                        break;
                    case 6:
                        flag = "【叫起】";
                        break;
                    case 7:
                        flag = "【补打单】";
                        break;
                    case 8:
                        flag = "【换桌】";
                        break;
                    case 9:
                        flag = "【上菜】";
                        break;
                }
                return flag;
            }
        }

        /// <summary>
        /// 注释内容：因为不能更改模板中文本内容，所以能写死的都写在代码里面
        /// </summary>
        public string FlagContent
        {
            // Only codes 1, 2, 5, 6 and 7 have a notice. Every other code, including 3, 4, 8 and
            // 9, gives an empty string, so the system message stays blank unless SystemNotice is
            // set.
            get
            {
                var content = "";
                switch (Flag)
                {
                    case 1:
                        content = "挂单移除，此单不用做了!";
                        break;
                    case 2:
                        content = "催单！催单！这个单需要加快!";
                        break;
                    case 5:
                        content = "本单据挂起！";
                        break;
                    case 6:
                        content = "本单据叫起！";
                        break;
                    case 7:
                        content = "补打单，请勿重复！";
                        break;
                    default:
                        content = "";
                        break;
                }
                return content;
            }
        }

        //微信点单专属
        public string WeChatIdentify { get; set; }

        /// <summary>每日派单号</summary>
        public string daySeq { get; set; }

        /// <summary>预约的送达时间</summary>
        public DateTime? deliveryTime { get; set; }

        /// <summary>网单流水号</summary>
        public string WebOrderNo { get; set; }

        /// <summary>厨打模板需要打印的项目明细</summary>
        public List<KictchenTicketPrintItemModel> Items { get; set; }

        /// <summary>
        /// 系统打印注释部分
        /// </summary>
        public string SystemNotice { get; set; }

        /// <summary>
        /// Internal, so only code in this assembly can set it. The reader's kitchPrintUserShipTemp
        /// field returns this object's kitchen-print text, or an empty string when it is null.
        /// </summary>
        internal ShipTemp ShipTemp { get; set; }

        /// <summary>厨打打印机IP地址</summary>
        public string PrintAddress { get; set; }

        /// <summary>
        /// 厨打打印机类型，不填客户端自动识别并打印，1冷菜间，2热菜间，3饮料点心，4包房打印机，5预约打印机，
        /// 6收银台，7打水，8自定义打印,9FRID打印机,10速记点单机,11分单机1,12分单机2,13特殊打印机,14应答机机,15接单机机，16标签打印机
        /// </summary>
        public int? PrintType { get; set; }

        /// <summary>
        /// 区域列表
        /// </summary>
        public string AreaUid { get; set; }


        /// <summary>
        /// 是否标识不打印厨单,只打印注释
        /// </summary>
        public bool IsNotPrintItems { get; set; }
    }
}
