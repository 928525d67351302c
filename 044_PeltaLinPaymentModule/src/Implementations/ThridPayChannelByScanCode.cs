/*
 * Recognizes which payment channel a scanned code belongs to by matching it against a regular
 * expression, and carries the channel name, pay code and sort order.
 */
using PeltaLin.Domain.Services;
using PeltaLin.Domain.Services.Payments;
using System.Text.RegularExpressions;

namespace PeltaLin.PaymentModule.Implementations
{
	public class ThridPayChannelByScanCode : IThridPayChannelByScanCode, IChannelByScanCode
	{
		private string channelName;

		private int payCode;

		private string pattern;

		private Regex patternRegex;

		public ThridPayChannelByScanCode(string channelName, int payCode)
		{
			this.channelName = channelName;
			this.payCode = payCode;
		}

		public ThridPayChannelByScanCode(string channelName, int payCode, string pattern, int ordernum = 0)
			: this(channelName, payCode)
		{
			this.pattern = pattern;
			OrderNum = ordernum;
		}

		public string ChannelName()
		{
			return channelName;
		}

		private Regex GetRegex()
		{
			// The regex is built from pattern on the first IsChannel call and reused after that;
			// the two-argument constructor sets no pattern, so the pattern has to come from the
			// longer constructor before matching.
			if (patternRegex == null)
			{
				patternRegex = new Regex(pattern);
			}
			return patternRegex;
		}

		public virtual bool IsChannel(string scanCode)
		{
			return GetRegex().IsMatch(scanCode);
		}

		public int GetPayCode()
		{
			return payCode;
		}

		public int OrderNum { get; set; }
	}
}
