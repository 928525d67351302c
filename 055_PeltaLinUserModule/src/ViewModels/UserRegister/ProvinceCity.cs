/*
 * Holds a fixed two-level place table and resolves partial names against it. The first level is a
 * set of Chinese provinces, municipalities and special regions plus an overseas entry. The second
 * level lists the districts, cities or countries under each one. Both tables are filled once
 * through LocalizeExtensions.Localize when the type is initialized, and they are linked only by
 * position: FirstLevelRegions[i] owns the array at CitiesAndAreas[i]. The lookups are built to
 * chain. GetProvince(string, out int) turns a prefix into a full first-level name plus its index,
 * and that index then goes to either GetCity overload to list or complete the second level. A
 * failed first step reports -1, and the later steps accept -1: they return an empty list or hand
 * back the caller's text unchanged rather than indexing out of range.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PeltaLin.Persistence;

namespace PeltaLin.UserModule.ViewModels.UserRegister
{
    /// <summary>
    /// Has only static members and no instance state, so every caller shares the same two tables.
    /// The tables are filled by static field initializers. As a result, the stored text is whatever
    /// LocalizeExtensions.Localize returned the one time the type was initialized, and switching
    /// language afterwards does not refresh entries already stored here. Being internal, the class
    /// is reachable only from within its own assembly.
    /// </summary>
    internal class ProvinceCity
    {
        #region 字符串常量数据
        /// <summary>
        /// First-level names in the order they are handed out, and the position of each name is the
        /// key every other method relies on. FirstLevelRegions[i] pairs with CitiesAndAreas[i], so
        /// index 0 is the first name here and its districts are the first array below. The order
        /// also decides prefix matching in GetProvince(string, out int), where earlier names win.
        /// When Localize hands the text back as written, an input of 河 resolves to 河北省 at index 4
        /// rather than 河南省 at index 15. Adding, removing or moving a name means making the same
        /// change at the same position in CitiesAndAreas.
        /// </summary>
        private static string[] FirstLevelRegions = new string[]{
                                                                LocalizeExtensions.Localize("北京市"),
                                                                LocalizeExtensions.Localize("天津市"),
                                                                LocalizeExtensions.Localize("上海市"),
                                                                LocalizeExtensions.Localize("重庆市"),
                                                                LocalizeExtensions.Localize("河北省"),
                                                                LocalizeExtensions.Localize("山西省"),
                                                                LocalizeExtensions.Localize("辽宁省"),
                                                                LocalizeExtensions.Localize("吉林省"),
                                                                LocalizeExtensions.Localize("黑龙江省"),
                                                                LocalizeExtensions.Localize("江苏省"),
                                                                LocalizeExtensions.Localize("浙江省"),
                                                                LocalizeExtensions.Localize("安徽省"),
                                                                LocalizeExtensions.Localize("福建省"),
                                                                LocalizeExtensions.Localize("江西省"),
                                                                LocalizeExtensions.Localize("山东省"),
                                                                LocalizeExtensions.Localize("河南省"),
                                                                LocalizeExtensions.Localize("湖北省"),
                                                                LocalizeExtensions.Localize("湖南省"),
                                                                LocalizeExtensions.Localize("广东省"),
                                                                LocalizeExtensions.Localize("海南省"),
                                                                LocalizeExtensions.Localize("四川省"),
                                                                LocalizeExtensions.Localize("贵州省"),
                                                                LocalizeExtensions.Localize("云南省"),
                                                                LocalizeExtensions.Localize("陕西省"),
                                                                LocalizeExtensions.Localize("甘肃省"),
                                                                LocalizeExtensions.Localize("青海省"),
                                                                LocalizeExtensions.Localize("台湾"),
                                                                LocalizeExtensions.Localize("内蒙古自治区"),
                                                                LocalizeExtensions.Localize("广西壮族自治区"),
                                                                LocalizeExtensions.Localize("西藏自治区"),
                                                                LocalizeExtensions.Localize("宁夏回族自治区"),
                                                                LocalizeExtensions.Localize("新疆维吾尔自治区"),
                                                                LocalizeExtensions.Localize("香港特别行政区"),
                                                                LocalizeExtensions.Localize("澳门特别行政区"),
                                                                LocalizeExtensions.Localize("海外")
                                                                };

        /// <summary>
        /// Second-level lists, one array per first-level entry and in the same order, so
        /// CitiesAndAreas[i] belongs to FirstLevelRegions[i]; the trailing comments label the
        /// region each array is for. The two tables have the same length, which is what lets the
        /// index from GetProvince(string, out int) go straight into GetCity. The same name can sit
        /// in more than one array, such as 白沙市 under both the 海南省 and 台湾 entries, or 长治市 under both
        /// 山西省 and 台湾. This causes no clash because each lookup searches a single array. Within an
        /// array, the stored order is the order returned to callers and the order in which prefix
        /// matches are tried.
        /// </summary>
        private static List<string[]> CitiesAndAreas = new List<string[]>{
                                                                        new string[]{
                                                                                LocalizeExtensions.Localize("东城区"),
                                                                                LocalizeExtensions.Localize("西城区"),
                                                                                LocalizeExtensions.Localize("朝阳区"),
                                                                                LocalizeExtensions.Localize("丰台区"),
                                                                                LocalizeExtensions.Localize("石景山区"),
                                                                                LocalizeExtensions.Localize("海淀区"),
                                                                                LocalizeExtensions.Localize("顺义区"),
                                                                                LocalizeExtensions.Localize("通州区"),
                                                                                LocalizeExtensions.Localize("大兴区"),
                                                                                LocalizeExtensions.Localize("房山区"),
                                                                                LocalizeExtensions.Localize("门头沟区"),
                                                                                LocalizeExtensions.Localize("昌平区"),
                                                                                LocalizeExtensions.Localize("平谷区"),
                                                                                LocalizeExtensions.Localize("密云区"),
                                                                                LocalizeExtensions.Localize("怀柔区"),
                                                                                LocalizeExtensions.Localize("延庆区")}, //北京
                                                                        new string[]{
                                                                                LocalizeExtensions.Localize("和平区"),
                                                                                LocalizeExtensions.Localize("河东区"),
                                                                                LocalizeExtensions.Localize("河西区"),
                                                                                LocalizeExtensions.Localize("南开区"),
                                                                                LocalizeExtensions.Localize("河北区"),
                                                                                LocalizeExtensions.Localize("红桥区"),
                                                                                LocalizeExtensions.Localize("滨海新区"),
                                                                                LocalizeExtensions.Localize("东丽区"),
                                                                                LocalizeExtensions.Localize("西青区"),
                                                                                LocalizeExtensions.Localize("津南区"),
                                                                                LocalizeExtensions.Localize("北辰区"),
                                                                                LocalizeExtensions.Localize("武清区"),
                                                                                LocalizeExtensions.Localize("宝坻区"),
                                                                                LocalizeExtensions.Localize("宁河区"),
                                                                                LocalizeExtensions.Localize("静海区"),
                                                                                LocalizeExtensions.Localize("蓟州区")}, //天津
                                                                        new string[]{
                                                                                LocalizeExtensions.Localize("黄浦区"),
                                                                                LocalizeExtensions.Localize("徐汇区"),
                                                                                LocalizeExtensions.Localize("长宁区"),
                                                                                LocalizeExtensions.Localize("静安区"),
                                                                                LocalizeExtensions.Localize("普陀区"),
                                                                                LocalizeExtensions.Localize("虹口区"),
                                                                                LocalizeExtensions.Localize("杨浦区"),
                                                                                LocalizeExtensions.Localize("闵行区"),
                                                                                LocalizeExtensions.Localize("宝山区"),
                                                                                LocalizeExtensions.Localize("嘉定区"),
                                                                                LocalizeExtensions.Localize("浦东新区"),
                                                                                LocalizeExtensions.Localize("金山区"),
                                                                                LocalizeExtensions.Localize("松江区"),
                                                                                LocalizeExtensions.Localize("青浦区"),
                                                                                LocalizeExtensions.Localize("奉贤区"),
                                                                                LocalizeExtensions.Localize("崇明区")}, //上海
                                                                        new string[]{
                                                                                LocalizeExtensions.Localize("渝中区"),
                                                                                LocalizeExtensions.Localize("万州区"),
                                                                                LocalizeExtensions.Localize("涪陵区"),
                                                                                LocalizeExtensions.Localize("大渡口区"),
                                                                                LocalizeExtensions.Localize("江北区"),
                                                                                LocalizeExtensions.Localize("沙坪坝区"),
                                                                                LocalizeExtensions.Localize("九龙坡区"),
                                                                                LocalizeExtensions.Localize("南岸区"),
                                                                                LocalizeExtensions.Localize("北碚区"),
                                                                                LocalizeExtensions.Localize("綦江区"),
                                                                                LocalizeExtensions.Localize("大足区"),
                                                                                LocalizeExtensions.Localize("渝北区"),
                                                                                LocalizeExtensions.Localize("巴南区"),
                                                                                LocalizeExtensions.Localize("黔江区"),
                                                                                LocalizeExtensions.Localize("长寿区"),
                                                                                LocalizeExtensions.Localize("江津区"),
                                                                                LocalizeExtensions.Localize("合川区"),
                                                                                LocalizeExtensions.Localize("永川区"),
                                                                                LocalizeExtensions.Localize("南川区"),
                                                                                LocalizeExtensions.Localize("璧山区"),
                                                                                LocalizeExtensions.Localize("铜梁区"),
                                                                                LocalizeExtensions.Localize("潼南区"),
                                                                                LocalizeExtensions.Localize("荣昌区"),
                                                                                LocalizeExtensions.Localize("开州区"),
                                                                                LocalizeExtensions.Localize("梁平区"),
                                                                                LocalizeExtensions.Localize("武隆区"),
                                                                                LocalizeExtensions.Localize("城口县"),
                                                                                LocalizeExtensions.Localize("丰都县"),
                                                                                LocalizeExtensions.Localize("垫江县"),
                                                                                LocalizeExtensions.Localize("忠县"),
                                                                                LocalizeExtensions.Localize("云阳县"),
                                                                                LocalizeExtensions.Localize("奉节县"),
                                                                                LocalizeExtensions.Localize("巫山县"),
                                                                                LocalizeExtensions.Localize("巫溪县"),
                                                                                LocalizeExtensions.Localize("石柱土家族自治县"),
                                                                                LocalizeExtensions.Localize("秀山土家族苗族自治县"),
                                                                                LocalizeExtensions.Localize("酉阳土家族苗族自治县"),
                                                                                LocalizeExtensions.Localize("彭水苗族土家族自治县")}, //"重庆市"),
                                                                        new string[]{
                                                                                LocalizeExtensions.Localize("石家庄市"),
                                                                                LocalizeExtensions.Localize("唐山市"),
                                                                                LocalizeExtensions.Localize("秦皇岛市"),
                                                                                LocalizeExtensions.Localize("邯郸市"),
                                                                                LocalizeExtensions.Localize("邢台市"),
                                                                                LocalizeExtensions.Localize("保定市"),
                                                                                LocalizeExtensions.Localize("张家口市"),
                                                                                LocalizeExtensions.Localize("承德市"),
                                                                                LocalizeExtensions.Localize("沧州市"),
                                                                                LocalizeExtensions.Localize("廊坊市"),
                                                                                LocalizeExtensions.Localize("衡水市")},//河北省
                                                                        new string[]{
                                                                                LocalizeExtensions.Localize("太原市"),
                                                                                LocalizeExtensions.Localize("长治市"),
                                                                                LocalizeExtensions.Localize("大同市"),
                                                                                LocalizeExtensions.Localize("晋城市"),
                                                                                LocalizeExtensions.Localize("晋中市"),
                                                                                LocalizeExtensions.Localize("临汾市"),
                                                                                LocalizeExtensions.Localize("吕梁市"),
                                                                                LocalizeExtensions.Localize("朔州市"),
                                                                                LocalizeExtensions.Localize("忻州市"),
                                                                                LocalizeExtensions.Localize("阳泉市"),
                                                                                LocalizeExtensions.Localize("运城市")},//山西省
                                                                        new string[]{
                                                                                LocalizeExtensions.Localize("沈阳市"),
                                                                                LocalizeExtensions.Localize("鞍山市"),
                                                                                LocalizeExtensions.Localize("本溪市"),
                                                                                LocalizeExtensions.Localize("朝阳市"),
                                                                                LocalizeExtensions.Localize("大连市"),
                                                                                LocalizeExtensions.Localize("丹东市"),
                                                                                LocalizeExtensions.Localize("抚顺市"),
                                                                                LocalizeExtensions.Localize("阜新市"),
                                                                                LocalizeExtensions.Localize("葫芦岛市"),
                                                                                LocalizeExtensions.Localize("锦州市"),
                                                                                LocalizeExtensions.Localize("辽阳市"),
                                                                                LocalizeExtensions.Localize("盘锦市"),
                                                                                LocalizeExtensions.Localize("铁岭市"),
                                                                                LocalizeExtensions.Localize("营口市") },//辽宁省
                                                                        new string[]{
                                                                                LocalizeExtensions.Localize("长春市"),
                                                                                LocalizeExtensions.Localize("白城市"),
                                                                                LocalizeExtensions.Localize("白山市"),
                                                                                LocalizeExtensions.Localize("吉林市"),
                                                                                LocalizeExtensions.Localize("辽源市"),
                                                                                LocalizeExtensions.Localize("四平市"),
                                                                                LocalizeExtensions.Localize("松原市"),
                                                                                LocalizeExtensions.Localize("通化市"),
                                                                                LocalizeExtensions.Localize("延边市")},//吉林省
                                                                        new string[]{
                                                                                LocalizeExtensions.Localize("哈尔滨市"),
                                                                                LocalizeExtensions.Localize("大庆市"),
                                                                                LocalizeExtensions.Localize("大兴安岭市"),
                                                                                LocalizeExtensions.Localize("鹤岗市"),
                                                                                LocalizeExtensions.Localize("黑河市"),
                                                                                LocalizeExtensions.Localize("鸡西市"),
                                                                                LocalizeExtensions.Localize("佳木斯市"),
                                                                                LocalizeExtensions.Localize("牡丹江市"),
                                                                                LocalizeExtensions.Localize("七台河市"),
                                                                                LocalizeExtensions.Localize("齐齐哈尔市"),
                                                                                LocalizeExtensions.Localize("双鸭山市"),
                                                                                LocalizeExtensions.Localize("绥化市"),
                                                                                LocalizeExtensions.Localize("伊春市")},//黑龙江省
                                                                        new string[]{
                                                                                LocalizeExtensions.Localize("南京市"),
                                                                                LocalizeExtensions.Localize("常州市"),
                                                                                LocalizeExtensions.Localize("淮安市"),
                                                                                LocalizeExtensions.Localize("连云港市"),
                                                                                LocalizeExtensions.Localize("南通市"),
                                                                                LocalizeExtensions.Localize("苏州市"),
                                                                                LocalizeExtensions.Localize("宿迁市"),
                                                                                LocalizeExtensions.Localize("泰州市"),
                                                                                LocalizeExtensions.Localize("无锡市"),
                                                                                LocalizeExtensions.Localize("徐州市"),
                                                                                LocalizeExtensions.Localize("盐城市"),
                                                                                LocalizeExtensions.Localize("扬州市"),
                                                                                LocalizeExtensions.Localize("镇江市")},//江苏省
                                                                        new string[]{
                                                                                LocalizeExtensions.Localize("杭州市"),
                                                                                LocalizeExtensions.Localize("湖州市"),
                                                                                LocalizeExtensions.Localize("嘉兴市"),
                                                                                LocalizeExtensions.Localize("金华市"),
                                                                                LocalizeExtensions.Localize("丽水市"),
                                                                                LocalizeExtensions.Localize("宁波市"),
                                                                                LocalizeExtensions.Localize("衢州市"),
                                                                                LocalizeExtensions.Localize("绍兴市"),
                                                                                LocalizeExtensions.Localize("台州市"),
                                                                                LocalizeExtensions.Localize("温州市"),
                                                                                LocalizeExtensions.Localize("舟山市")},//浙江省
                                                                        new string[]{
                                                                                LocalizeExtensions.Localize("合肥市"),
                                                                                LocalizeExtensions.Localize("安庆市"),
                                                                                LocalizeExtensions.Localize("蚌埠市"),
                                                                                LocalizeExtensions.Localize("亳州市"),
                                                                                LocalizeExtensions.Localize("巢湖市"),
                                                                                LocalizeExtensions.Localize("池州市"),
                                                                                LocalizeExtensions.Localize("滁州市"),
                                                                                LocalizeExtensions.Localize("阜阳市"),
                                                                                LocalizeExtensions.Localize("淮北市"),
                                                                                LocalizeExtensions.Localize("淮南市"),
                                                                                LocalizeExtensions.Localize("黄山市"),
                                                                                LocalizeExtensions.Localize("六安市"),
                                                                                LocalizeExtensions.Localize("马鞍山市"),
                                                                                LocalizeExtensions.Localize("宿州市"),
                                                                                LocalizeExtensions.Localize("铜陵市"),
                                                                                LocalizeExtensions.Localize("芜湖市"),
                                                                                LocalizeExtensions.Localize("宣城市")},//安徽省
                                                                        new string[]{
                                                                                LocalizeExtensions.Localize("福州市"),
                                                                                LocalizeExtensions.Localize("龙岩市"),
                                                                                LocalizeExtensions.Localize("南平市"),
                                                                                LocalizeExtensions.Localize("宁德市"),
                                                                                LocalizeExtensions.Localize("莆田市"),
                                                                                LocalizeExtensions.Localize("泉州市"),
                                                                                LocalizeExtensions.Localize("三明市"),
                                                                                LocalizeExtensions.Localize("厦门市"),
                                                                                LocalizeExtensions.Localize("漳州市")},//福建省
                                                                        new string[]{
                                                                                LocalizeExtensions.Localize("南昌市"),
                                                                                LocalizeExtensions.Localize("抚州市"),
                                                                                LocalizeExtensions.Localize("赣州市"),
                                                                                LocalizeExtensions.Localize("吉安市"),
                                                                                LocalizeExtensions.Localize("景德镇市"),
                                                                                LocalizeExtensions.Localize("九江市"),
                                                                                LocalizeExtensions.Localize("萍乡市"),
                                                                                LocalizeExtensions.Localize("上饶市"),
                                                                                LocalizeExtensions.Localize("新余市"),
                                                                                LocalizeExtensions.Localize("宜春市"),
                                                                                LocalizeExtensions.Localize("鹰潭市")},//江西省
                                                                        new string[]{
                                                                                LocalizeExtensions.Localize("济南市"),
                                                                                LocalizeExtensions.Localize("滨州市"),
                                                                                LocalizeExtensions.Localize("德州市"),
                                                                                LocalizeExtensions.Localize("东营市"),
                                                                                LocalizeExtensions.Localize("菏泽市"),
                                                                                LocalizeExtensions.Localize("济宁市"),
                                                                                LocalizeExtensions.Localize("莱芜市"),
                                                                                LocalizeExtensions.Localize("聊城市"),
                                                                                LocalizeExtensions.Localize("临沂市"),
                                                                                LocalizeExtensions.Localize("青岛市"),
                                                                                LocalizeExtensions.Localize("日照市"),
                                                                                LocalizeExtensions.Localize("泰安市"),
                                                                                LocalizeExtensions.Localize("威海市"),
                                                                                LocalizeExtensions.Localize("潍坊市"),
                                                                                LocalizeExtensions.Localize("烟台市"),
                                                                                LocalizeExtensions.Localize("枣庄市"),
                                                                                LocalizeExtensions.Localize("淄博市")},//山东省
                                                                        new string[]{
                                                                                LocalizeExtensions.Localize("郑州市"),
                                                                                LocalizeExtensions.Localize("安阳市"),
                                                                                LocalizeExtensions.Localize("鹤壁市"),
                                                                                LocalizeExtensions.Localize("济源市"),
                                                                                LocalizeExtensions.Localize("焦作市"),
                                                                                LocalizeExtensions.Localize("开封市"),
                                                                                LocalizeExtensions.Localize("洛阳市"),
                                                                                LocalizeExtensions.Localize("漯河市"),
                                                                                LocalizeExtensions.Localize("南阳市"),
                                                                                LocalizeExtensions.Localize("平顶山市"),
                                                                                LocalizeExtensions.Localize("濮阳市"),
                                                                                LocalizeExtensions.Localize("三门峡市"),
                                                                                LocalizeExtensions.Localize("商丘市"),
                                                                                LocalizeExtensions.Localize("新乡市"),
                                                                                LocalizeExtensions.Localize("信阳市"),
                                                                                LocalizeExtensions.Localize("许昌市"),
                                                                                LocalizeExtensions.Localize("周口市"),
                                                                                LocalizeExtensions.Localize("驻马店市")},//河南省
                                                                        new string[]{
                                                                                LocalizeExtensions.Localize("武汉市"),
                                                                                LocalizeExtensions.Localize("鄂州市"),
                                                                                LocalizeExtensions.Localize("恩施市"),
                                                                                LocalizeExtensions.Localize("黄冈市"),
                                                                                LocalizeExtensions.Localize("黄石市"),
                                                                                LocalizeExtensions.Localize("荆门市"),
                                                                                LocalizeExtensions.Localize("荆州市"),
                                                                                LocalizeExtensions.Localize("潜江市"),
                                                                                LocalizeExtensions.Localize("神农架市"),
                                                                                LocalizeExtensions.Localize("十堰市"),
                                                                                LocalizeExtensions.Localize("随州市"),
                                                                                LocalizeExtensions.Localize("天门市"),
                                                                                LocalizeExtensions.Localize("仙桃市"),
                                                                                LocalizeExtensions.Localize("咸宁市"),
                                                                                LocalizeExtensions.Localize("襄樊市"),
                                                                                LocalizeExtensions.Localize("孝感市"),
                                                                                LocalizeExtensions.Localize("宜昌市")},//湖北省
                                                                        new string[]{
                                                                                LocalizeExtensions.Localize("长沙市"),
                                                                                LocalizeExtensions.Localize("常德市"),
                                                                                LocalizeExtensions.Localize("郴州市"),
                                                                                LocalizeExtensions.Localize("衡阳市"),
                                                                                LocalizeExtensions.Localize("怀化市"),
                                                                                LocalizeExtensions.Localize("娄底市"),
                                                                                LocalizeExtensions.Localize("邵阳市"),
                                                                                LocalizeExtensions.Localize("湘潭市"),
                                                                                LocalizeExtensions.Localize("湘西市"),
                                                                                LocalizeExtensions.Localize("益阳市"),
                                                                                LocalizeExtensions.Localize("永州市"),
                                                                                LocalizeExtensions.Localize("岳阳市"),
                                                                                LocalizeExtensions.Localize("张家界市"),
                                                                                LocalizeExtensions.Localize("株洲市")},//湖南省
                                                                        new string[]{
                                                                                LocalizeExtensions.Localize("广州市"),
                                                                                LocalizeExtensions.Localize("潮州市"),
                                                                                LocalizeExtensions.Localize("东莞市"),
                                                                                LocalizeExtensions.Localize("佛山市"),
                                                                                LocalizeExtensions.Localize("河源市"),
                                                                                LocalizeExtensions.Localize("惠州市"),
                                                                                LocalizeExtensions.Localize("江门市"),
                                                                                LocalizeExtensions.Localize("揭阳市"),
                                                                                LocalizeExtensions.Localize("茂名市"),
                                                                                LocalizeExtensions.Localize("梅州市"),
                                                                                LocalizeExtensions.Localize("清远市"),
                                                                                LocalizeExtensions.Localize("汕头市"),
                                                                                LocalizeExtensions.Localize("汕尾市"),
                                                                                LocalizeExtensions.Localize("韶关市"),
                                                                                LocalizeExtensions.Localize("深圳市"),
                                                                                LocalizeExtensions.Localize("阳江市"),
                                                                                LocalizeExtensions.Localize("云浮市"),
                                                                                LocalizeExtensions.Localize("湛江市"),
                                                                                LocalizeExtensions.Localize("肇庆市"),
                                                                                LocalizeExtensions.Localize("中山市"),
                                                                                LocalizeExtensions.Localize("珠海市")},//广东省
                                                                        new string[]{
                                                                                LocalizeExtensions.Localize("海口市"),
                                                                                LocalizeExtensions.Localize("白沙市"),
                                                                                LocalizeExtensions.Localize("保亭市"),
                                                                                LocalizeExtensions.Localize("昌江市"),
                                                                                LocalizeExtensions.Localize("澄迈市"),
                                                                                LocalizeExtensions.Localize("儋州市"),
                                                                                LocalizeExtensions.Localize("定安市"),
                                                                                LocalizeExtensions.Localize("东方市"),
                                                                                LocalizeExtensions.Localize("乐东市"),
                                                                                LocalizeExtensions.Localize("临高市"),
                                                                                LocalizeExtensions.Localize("陵水市"),
                                                                                LocalizeExtensions.Localize("南沙群岛市"),
                                                                                LocalizeExtensions.Localize("琼海市"),
                                                                                LocalizeExtensions.Localize("琼中市"),
                                                                                LocalizeExtensions.Localize("三亚市"),
                                                                                LocalizeExtensions.Localize("屯昌市"),
                                                                                LocalizeExtensions.Localize("万宁市"),
                                                                                LocalizeExtensions.Localize("文昌市"),
                                                                                LocalizeExtensions.Localize("五指山市"),
                                                                                LocalizeExtensions.Localize("西沙群岛市"),
                                                                                LocalizeExtensions.Localize("中沙群岛市")},//海南省
                                                                        new string[]{
                                                                                LocalizeExtensions.Localize("成都市"),
                                                                                LocalizeExtensions.Localize("阿坝市"),
                                                                                LocalizeExtensions.Localize("巴中市"),
                                                                                LocalizeExtensions.Localize("达州市"),
                                                                                LocalizeExtensions.Localize("德阳市"),
                                                                                LocalizeExtensions.Localize("甘孜市"),
                                                                                LocalizeExtensions.Localize("广安市"),
                                                                                LocalizeExtensions.Localize("广元市"),
                                                                                LocalizeExtensions.Localize("乐山市"),
                                                                                LocalizeExtensions.Localize("凉山市"),
                                                                                LocalizeExtensions.Localize("泸州市"),
                                                                                LocalizeExtensions.Localize("眉山市"),
                                                                                LocalizeExtensions.Localize("绵阳市"),
                                                                                LocalizeExtensions.Localize("内江市"),
                                                                                LocalizeExtensions.Localize("南充市"),
                                                                                LocalizeExtensions.Localize("攀枝花市"),
                                                                                LocalizeExtensions.Localize("遂宁市"),
                                                                                LocalizeExtensions.Localize("雅安市"),
                                                                                LocalizeExtensions.Localize("宜宾市"),
                                                                                LocalizeExtensions.Localize("资阳市"),
                                                                                LocalizeExtensions.Localize("自贡市") },//四川省
                                                                        new string[]{
                                                                                LocalizeExtensions.Localize("贵阳市"),
                                                                                LocalizeExtensions.Localize("安顺市"),
                                                                                LocalizeExtensions.Localize("毕节市"),
                                                                                LocalizeExtensions.Localize("六盘水市"),
                                                                                LocalizeExtensions.Localize("黔东南市"),
                                                                                LocalizeExtensions.Localize("黔南市"),
                                                                                LocalizeExtensions.Localize("黔西南市"),
                                                                                LocalizeExtensions.Localize("铜仁市"),
                                                                                LocalizeExtensions.Localize("遵义市")},//贵州省
                                                                        new string[]{
                                                                                LocalizeExtensions.Localize("昆明市"),
                                                                                LocalizeExtensions.Localize("保山市"),
                                                                                LocalizeExtensions.Localize("楚雄市"),
                                                                                LocalizeExtensions.Localize("大理市"),
                                                                                LocalizeExtensions.Localize("德宏市"),
                                                                                LocalizeExtensions.Localize("迪庆市"),
                                                                                LocalizeExtensions.Localize("红河市"),
                                                                                LocalizeExtensions.Localize("丽江市"),
                                                                                LocalizeExtensions.Localize("临沧市"),
                                                                                LocalizeExtensions.Localize("怒江市"),
                                                                                LocalizeExtensions.Localize("曲靖市"),
                                                                                LocalizeExtensions.Localize("思茅市"),
                                                                                LocalizeExtensions.Localize("文山市"),
                                                                                LocalizeExtensions.Localize("西双版纳市"),
                                                                                LocalizeExtensions.Localize("玉溪市"),
                                                                                LocalizeExtensions.Localize("昭通市")},//云南省
                                                                        new string[]{
                                                                                LocalizeExtensions.Localize("西安市"),
                                                                                LocalizeExtensions.Localize("安康市"),
                                                                                LocalizeExtensions.Localize("宝鸡市"),
                                                                                LocalizeExtensions.Localize("汉中市"),
                                                                                LocalizeExtensions.Localize("商洛市"),
                                                                                LocalizeExtensions.Localize("铜川市"),
                                                                                LocalizeExtensions.Localize("渭南市"),
                                                                                LocalizeExtensions.Localize("咸阳市"),
                                                                                LocalizeExtensions.Localize("延安市"),
                                                                                LocalizeExtensions.Localize("榆林市")},//陕西省
                                                                        new string[]{
                                                                                LocalizeExtensions.Localize("兰州市"),
                                                                                LocalizeExtensions.Localize("白银市"),
                                                                                LocalizeExtensions.Localize("定西市"),
                                                                                LocalizeExtensions.Localize("甘南市"),
                                                                                LocalizeExtensions.Localize("嘉峪关市"),
                                                                                LocalizeExtensions.Localize("金昌市"),
                                                                                LocalizeExtensions.Localize("酒泉市"),
                                                                                LocalizeExtensions.Localize("临夏市"),
                                                                                LocalizeExtensions.Localize("陇南市"),
                                                                                LocalizeExtensions.Localize("平凉市"),
                                                                                LocalizeExtensions.Localize("庆阳市"),
                                                                                LocalizeExtensions.Localize("天水市"),
                                                                                LocalizeExtensions.Localize("武威市"),
                                                                                LocalizeExtensions.Localize("张掖市")},//甘肃省
                                                                        new string[]{
                                                                                LocalizeExtensions.Localize("西宁市"),
                                                                                LocalizeExtensions.Localize("果洛市"),
                                                                                LocalizeExtensions.Localize("海北市"),
                                                                                LocalizeExtensions.Localize("海东市"),
                                                                                LocalizeExtensions.Localize("海南市"),
                                                                                LocalizeExtensions.Localize("海西市"),
                                                                                LocalizeExtensions.Localize("黄南市"),
                                                                                LocalizeExtensions.Localize("玉树市")},//青海省
                                                                        new string[]{
                                                                                LocalizeExtensions.Localize("台北市"),
                                                                                LocalizeExtensions.Localize("阿莲市"),
                                                                                LocalizeExtensions.Localize("安定市"),
                                                                                LocalizeExtensions.Localize("安平市"),
                                                                                LocalizeExtensions.Localize("八德市"),
                                                                                LocalizeExtensions.Localize("八里市"),
                                                                                LocalizeExtensions.Localize("白河市"),
                                                                                LocalizeExtensions.Localize("白沙市"),
                                                                                LocalizeExtensions.Localize("板桥市"),
                                                                                LocalizeExtensions.Localize("褒忠市"),
                                                                                LocalizeExtensions.Localize("宝山市"),
                                                                                LocalizeExtensions.Localize("卑南市"),
                                                                                LocalizeExtensions.Localize("北斗市"),
                                                                                LocalizeExtensions.Localize("北港市"),
                                                                                LocalizeExtensions.Localize("北门市"),
                                                                                LocalizeExtensions.Localize("北埔市"),
                                                                                LocalizeExtensions.Localize("北投市"),
                                                                                LocalizeExtensions.Localize("补子市"),
                                                                                LocalizeExtensions.Localize("布袋市"),
                                                                                LocalizeExtensions.Localize("草屯市"),
                                                                                LocalizeExtensions.Localize("长宾市"),
                                                                                LocalizeExtensions.Localize("长治市"),
                                                                                LocalizeExtensions.Localize("潮州市"),
                                                                                LocalizeExtensions.Localize("车城市"),
                                                                                LocalizeExtensions.Localize("成功市"),
                                                                                LocalizeExtensions.Localize("城中区市"),
                                                                                LocalizeExtensions.Localize("池上市"),
                                                                                LocalizeExtensions.Localize("春日市"),
                                                                                LocalizeExtensions.Localize("刺桐市"),
                                                                                LocalizeExtensions.Localize("高雄市"),
                                                                                LocalizeExtensions.Localize("花莲市"),
                                                                                LocalizeExtensions.Localize("基隆市"),
                                                                                LocalizeExtensions.Localize("嘉义市"),
                                                                                LocalizeExtensions.Localize("苗栗市"),
                                                                                LocalizeExtensions.Localize("南投市"),
                                                                                LocalizeExtensions.Localize("屏东市"),
                                                                                LocalizeExtensions.Localize("台东市"),
                                                                                LocalizeExtensions.Localize("台南市"),
                                                                                LocalizeExtensions.Localize("台中市"),
                                                                                LocalizeExtensions.Localize("桃园市"),
                                                                                LocalizeExtensions.Localize("新竹市"),
                                                                                LocalizeExtensions.Localize("宜兰市"),
                                                                                LocalizeExtensions.Localize("彰化市") },//台湾
                                                                        new string[]{
                                                                                LocalizeExtensions.Localize("呼和浩特市"),
                                                                                LocalizeExtensions.Localize("阿拉善市"),
                                                                                LocalizeExtensions.Localize("巴彦淖尔市"),
                                                                                LocalizeExtensions.Localize("包头市"),
                                                                                LocalizeExtensions.Localize("赤峰市"),
                                                                                LocalizeExtensions.Localize("鄂尔多斯市"),
                                                                                LocalizeExtensions.Localize("呼伦贝尔市"),
                                                                                LocalizeExtensions.Localize("通辽市"),
                                                                                LocalizeExtensions.Localize("乌海市"),
                                                                                LocalizeExtensions.Localize("乌兰察布市"),
                                                                                LocalizeExtensions.Localize("锡林郭勒市"),
                                                                                LocalizeExtensions.Localize("兴安市")},//内蒙古自治区
                                                                        new string[]{
                                                                                LocalizeExtensions.Localize("桂林市"),
                                                                                LocalizeExtensions.Localize("百色市"),
                                                                                LocalizeExtensions.Localize("北海市"),
                                                                                LocalizeExtensions.Localize("崇左市"),
                                                                                LocalizeExtensions.Localize("防城港市"),
                                                                                LocalizeExtensions.Localize("贵港市"),
                                                                                LocalizeExtensions.Localize("河池市"),
                                                                                LocalizeExtensions.Localize("贺州市"),
                                                                                LocalizeExtensions.Localize("来宾市"),
                                                                                LocalizeExtensions.Localize("柳州市"),
                                                                                LocalizeExtensions.Localize("南宁市"),
                                                                                LocalizeExtensions.Localize("钦州市"),
                                                                                LocalizeExtensions.Localize("梧州市"),
                                                                                LocalizeExtensions.Localize("玉林市")},//广西壮族自治区
                                                                        new string[]{
                                                                                LocalizeExtensions.Localize("拉萨市"),
                                                                                LocalizeExtensions.Localize("阿里市"),
                                                                                LocalizeExtensions.Localize("昌都市"),
                                                                                LocalizeExtensions.Localize("林芝市"),
                                                                                LocalizeExtensions.Localize("那曲市"),
                                                                                LocalizeExtensions.Localize("日喀则市"),
                                                                                LocalizeExtensions.Localize("山南")},//西藏自治区
                                                                        new string[]{
                                                                                LocalizeExtensions.Localize("银川市"),
                                                                                LocalizeExtensions.Localize("固原市"),
                                                                                LocalizeExtensions.Localize("石嘴山市"),
                                                                                LocalizeExtensions.Localize("吴忠市"),
                                                                                LocalizeExtensions.Localize("中卫市")},//宁夏回族自治区
                                                                        new string[]{
                                                                                LocalizeExtensions.Localize("乌鲁木齐市"),
                                                                                LocalizeExtensions.Localize("阿克苏市"),
                                                                                LocalizeExtensions.Localize("阿拉尔市"),
                                                                                LocalizeExtensions.Localize("阿勒泰市"),
                                                                                LocalizeExtensions.Localize("巴音郭楞市"),
                                                                                LocalizeExtensions.Localize("博尔塔拉市"),
                                                                                LocalizeExtensions.Localize("昌吉市"),
                                                                                LocalizeExtensions.Localize("哈密市"),
                                                                                LocalizeExtensions.Localize("和田市"),
                                                                                LocalizeExtensions.Localize("喀什市"),
                                                                                LocalizeExtensions.Localize("克拉玛依市"),
                                                                                LocalizeExtensions.Localize("克孜勒苏柯尔克孜市"),
                                                                                LocalizeExtensions.Localize("石河子市"),
                                                                                LocalizeExtensions.Localize("塔城市"),
                                                                                LocalizeExtensions.Localize("图木舒克市"),
                                                                                LocalizeExtensions.Localize("吐鲁番市"),
                                                                                LocalizeExtensions.Localize("五家渠市"),
                                                                                LocalizeExtensions.Localize("伊犁市") },//新疆维吾尔自治区
                                                                        new string[]{
                                                                                LocalizeExtensions.Localize("北区"),
                                                                                LocalizeExtensions.Localize("大埔区"),
                                                                                LocalizeExtensions.Localize("东区"),
                                                                                LocalizeExtensions.Localize("观塘区"),
                                                                                LocalizeExtensions.Localize("黄大仙区"),
                                                                                LocalizeExtensions.Localize("九龙"),
                                                                                LocalizeExtensions.Localize("葵青区"),
                                                                                LocalizeExtensions.Localize("离岛区"),
                                                                                LocalizeExtensions.Localize("南区"),
                                                                                LocalizeExtensions.Localize("荃湾区"),
                                                                                LocalizeExtensions.Localize("沙田区"),
                                                                                LocalizeExtensions.Localize("深水埗区"),
                                                                                LocalizeExtensions.Localize("屯门区"),
                                                                                LocalizeExtensions.Localize("湾仔区"),
                                                                                LocalizeExtensions.Localize("西贡区"),
                                                                                LocalizeExtensions.Localize("香港"),
                                                                                LocalizeExtensions.Localize("新界"),
                                                                                LocalizeExtensions.Localize("油尖旺区"),
                                                                                LocalizeExtensions.Localize("元朗区"),
                                                                                LocalizeExtensions.Localize("中西区")},//香港特别行政区
                                                                        new string[]{
                                                                                LocalizeExtensions.Localize("澳门"),
                                                                                LocalizeExtensions.Localize("花地玛堂区"),
                                                                                LocalizeExtensions.Localize("圣安多尼堂区"),
                                                                                LocalizeExtensions.Localize("大堂区"),
                                                                                LocalizeExtensions.Localize("望德堂区"),
                                                                                LocalizeExtensions.Localize("风顺堂区"),
                                                                                LocalizeExtensions.Localize("嘉模堂区"),
                                                                                LocalizeExtensions.Localize("圣方济各堂区"),
                                                                                LocalizeExtensions.Localize("路凼")}, //澳门特别行政区
                                                                        new string[]{
                                                                                LocalizeExtensions.Localize("阿根廷"),
                                                                                LocalizeExtensions.Localize("埃及"),
                                                                                LocalizeExtensions.Localize("爱尔兰"),
                                                                                LocalizeExtensions.Localize("奥地利"),
                                                                                LocalizeExtensions.Localize("奥克兰"),
                                                                                LocalizeExtensions.Localize("澳大利亚"),
                                                                                LocalizeExtensions.Localize("巴基斯坦"),
                                                                                LocalizeExtensions.Localize("巴西"),
                                                                                LocalizeExtensions.Localize("保加利亚"),
                                                                                LocalizeExtensions.Localize("比利时"),
                                                                                LocalizeExtensions.Localize("冰岛"),
                                                                                LocalizeExtensions.Localize("朝鲜"),
                                                                                LocalizeExtensions.Localize("丹麦"),
                                                                                LocalizeExtensions.Localize("德国"),
                                                                                LocalizeExtensions.Localize("俄罗斯"),
                                                                                LocalizeExtensions.Localize("法国"),
                                                                                LocalizeExtensions.Localize("菲律宾"),
                                                                                LocalizeExtensions.Localize("芬兰"),
                                                                                LocalizeExtensions.Localize("哥伦比亚"),
                                                                                LocalizeExtensions.Localize("韩国"),
                                                                                LocalizeExtensions.Localize("荷兰"),
                                                                                LocalizeExtensions.Localize("加拿大"),
                                                                                LocalizeExtensions.Localize("柬埔寨"),
                                                                                LocalizeExtensions.Localize("喀麦隆"),
                                                                                LocalizeExtensions.Localize("老挝"),
                                                                                LocalizeExtensions.Localize("卢森堡"),
                                                                                LocalizeExtensions.Localize("罗马尼亚"),
                                                                                LocalizeExtensions.Localize("马达加斯加"),
                                                                                LocalizeExtensions.Localize("马来西亚"),
                                                                                LocalizeExtensions.Localize("毛里求斯"),
                                                                                LocalizeExtensions.Localize("美国"),
                                                                                LocalizeExtensions.Localize("秘鲁"),
                                                                                LocalizeExtensions.Localize("缅甸"),
                                                                                LocalizeExtensions.Localize("墨西哥"),
                                                                                LocalizeExtensions.Localize("南非"),
                                                                                LocalizeExtensions.Localize("尼泊尔"),
                                                                                LocalizeExtensions.Localize("挪威"),
                                                                                LocalizeExtensions.Localize("葡萄牙"),
                                                                                LocalizeExtensions.Localize("其它地区"),
                                                                                LocalizeExtensions.Localize("日本"),
                                                                                LocalizeExtensions.Localize("瑞典"),
                                                                                LocalizeExtensions.Localize("瑞士"),
                                                                                LocalizeExtensions.Localize("斯里兰卡"),
                                                                                LocalizeExtensions.Localize("泰国"),
                                                                                LocalizeExtensions.Localize("土耳其"),
                                                                                LocalizeExtensions.Localize("委内瑞拉"),
                                                                                LocalizeExtensions.Localize("文莱"),
                                                                                LocalizeExtensions.Localize("乌克兰"),
                                                                                LocalizeExtensions.Localize("西班牙"),
                                                                                LocalizeExtensions.Localize("希腊"),
                                                                                LocalizeExtensions.Localize("新加坡"),
                                                                                LocalizeExtensions.Localize("新西兰"),
                                                                                LocalizeExtensions.Localize("匈牙利"),
                                                                                LocalizeExtensions.Localize("以色列"),
                                                                                LocalizeExtensions.Localize("意大利"),
                                                                                LocalizeExtensions.Localize("印度"),
                                                                                LocalizeExtensions.Localize("印度尼西亚"),
                                                                                LocalizeExtensions.Localize("英国"),
                                                                                LocalizeExtensions.Localize("越南"),
                                                                                LocalizeExtensions.Localize("智利")},//海外
                                                                        };
        #endregion

        /// <summary>
        /// Returns the stored first-level array itself, not a copy, so its positions are exactly
        /// the indices both GetCity overloads accept. A caller that writes into this array, for
        /// instance by replacing an element, changes what every later call sees for as long as the
        /// type lives. That includes the prefix search in GetProvince(string, out int), since
        /// nothing here rebuilds the table. This overload does no lookup and takes no input, so it
        /// has no failure path of its own.
        /// </summary>
        public static string[] GetProvince() => FirstLevelRegions;
        /// <summary>
        /// Lists the second-level names for a first-level index, taken from the idx that
        /// GetProvince(string, out int) reports or from a position in the array GetProvince()
        /// returns. Indices outside 0 to CitiesAndAreas.Count - 1 give an empty array instead of an
        /// exception, so a failed province lookup with idx -1 simply yields an empty list. A valid
        /// index gives back the stored array itself. The same sharing rule as GetProvince()
        /// applies: writing into the result alters the table for every later caller.
        /// </summary>
        public static string[] GetCity(int idx)
        {
            // Starts from a zero-length array so that the out-of-range path returns something
            // callers can enumerate or read Length from, rather than null. For idx -1, or for an
            // idx equal to or above CitiesAndAreas.Count, this empty array is the final result,
            // with Length 0.
            string[] cities = new string[0];
            // Both bounds are needed before indexing the List. The lower one catches the -1 that
            // GetProvince(string, out int) reports on no match. The upper one catches positions
            // past the last array. Without either check, the List indexer would throw
            // ArgumentOutOfRangeException instead of returning the empty array. The check compares
            // against the city table's own Count, which is the collection actually being indexed
            // on the next line.
            if (idx >= 0 && idx < CitiesAndAreas.Count)
            {
                // Hands out the stored array rather than a copy. For idx 0, this is the first
                // array in CitiesAndAreas, the one paired with FirstLevelRegions[0].
                cities = CitiesAndAreas[idx];
            }
            // Either the empty array created above or the region's own stored list; no path here
            // returns null.
            return cities;
        }
        /// <summary>
        /// Completes a partly typed or stored first-level name. It scans FirstLevelRegions in order
        /// and takes the first entry whose text begins with value, then returns that full entry and
        /// reports its position through idx. With null or empty input, or when nothing matches,
        /// value comes back unchanged and idx is -1, which both GetCity overloads treat as out of
        /// range. For example, when Localize leaves the text as written, 湖 gives 湖北省 with idx 16
        /// rather than 湖南省 at 17. Likewise, 广 gives 广东省 with idx 18 ahead of 广西壮族自治区 at 28. The
        /// test is string.StartsWith(string), which is culture-sensitive and case-sensitive.
        /// </summary>
        public static string GetProvince(string value, out int idx)
        {
            // Assigned first because an out parameter must be set on every path. The value -1 is
            // the no-match signal, and it is what the caller receives for null, empty or unmatched
            // input.
            idx = -1;
            // Defaults to the caller's own text, so input that matches nothing passes through
            // unchanged rather than becoming null or empty.
            string result = value;
            // Counts positions by hand alongside the foreach. It is incremented only after a
            // failed comparison and copied into idx only on a match, so at that moment it equals
            // the array position of the matching entry.
            int index = 0;
            // This guard matters for two reasons. First, StartsWith throws ArgumentNullException
            // for a null argument. Second, every string starts with the empty string, so without
            // this check an empty value would match the first entry and report index 0 instead of
            // leaving idx at -1.
            if (!string.IsNullOrEmpty(value))
            {
                // Walks the names in table order, so when several entries share a prefix the
                // earliest one is chosen. The loop only reads the shared array.
                foreach(string item in FirstLevelRegions)
                {
                    // Prefix test in one direction only: value must be the start of the stored
                    // entry, not the other way round. So 河北 matches 河北省, but a longer input such
                    // as 河北省石家庄 matches nothing and comes back unchanged with idx -1. A complete
                    // stored name matches its own entry because a string starts with itself,
                    // unless an earlier entry also begins with that same text.
                    if (item.StartsWith(value))
                    {
                        // Records the position of the match. For 山, the comparisons at indices 0
                        // to 4 fail and index 5 (山西省) succeeds, so idx becomes 5 rather than 14
                        // for 山东省.
                        idx = index;
                        // Replaces the partial input with the full stored text, so the caller
                        // receives the exact string held in the table.
                        result = item;
                        // Stops at the first match so that later entries with the same prefix
                        // cannot overwrite result and idx. Without the break, index would keep
                        // counting and the last matching entry would win instead.
                        break;
                    }
                    // Reached only after a failed comparison, which keeps index aligned with the
                    // position of the next entry to be tested.
                    index++;
                }
            }
            // Either the full matched entry, paired with an idx of 0 or above, or the original
            // value, paired with idx -1. The original value can be null if null was passed in.
            return result;
        }
        /// <summary>
        /// Completes a second-level name within one first-level region, using the same
        /// first-prefix-wins rule as GetProvince(string, out int) but without reporting a position.
        /// It searches only CitiesAndAreas[provinceIdx], so the same text can complete differently
        /// per region: with the text as written, 朝阳 gives 朝阳区 under index 0 and 朝阳市 under index 6.
        /// Under index 3, 巫 gives 巫山县 because it is listed before 巫溪县. An invalid provinceIdx,
        /// including the -1 from a failed province lookup, or a null or empty value returns value
        /// unchanged.
        /// </summary>
        public static string GetCity(int provinceIdx, string value) 
        {
            // The default result is the input itself, so text that is unmatched or skipped by the
            // guard below is returned exactly as given.
            string result = value;
            // The three conditions are evaluated left to right, so the index is proven in range
            // before CitiesAndAreas is indexed. A negative or too-large provinceIdx would make the
            // List indexer throw. A null value would make StartsWith throw. An empty value would
            // match the first name in the region, for example 东城区 under index 0, because every
            // string starts with the empty string.
            if (provinceIdx >= 0 && CitiesAndAreas.Count > provinceIdx && !string.IsNullOrEmpty(value))
            {
                // Searches only the chosen region's array, in its stored order. Duplicates in
                // other regions, such as 潮州市 present under both 广东省 and 台湾, therefore have no
                // effect on the result.
                foreach(var item in CitiesAndAreas[provinceIdx])
                {
                    // The same culture-sensitive, case-sensitive prefix test as the province
                    // lookup. Under index 16, 黄 matches 黄冈市 before 黄石市, while 武汉市区 matches nothing
                    // because no entry starts with that longer text.
                    if (item.StartsWith(value))
                    {
                        // Swaps in the full stored name so the caller gets the table's exact
                        // spelling.
                        result = item;
                        // Leaves at the first hit so the earliest entry in the region's order
                        // wins. Without it, a later entry with the same prefix would replace the
                        // result.
                        break;
                    }
                }
            }
            // Either the completed name from the region's list or the caller's original value,
            // which may be null or empty if that is what was passed.
            return result;
        }
    }
}
