/*
 * Top-level element that accepts only whole-row elements as children.
 */
namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer
{
	//根节点
	public class RootElement : ElementListBase
	{
		protected override bool AllowItem( ElementBase item )
		{
			return item is IWholeRowElement;
		}
	}
}
