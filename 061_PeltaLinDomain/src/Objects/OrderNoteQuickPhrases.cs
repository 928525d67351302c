/*
 * Plain data holder for one quick phrase: its uid, owning user id, content type code, text and
 * creation time.
 */
using System;

namespace PeltaLin.Domain.Objects
{
	public class OrderNoteQuickPhrases
	{
		public long Uid { get; set;}
		public long UserId { get; set;}
		public int ContentType { get; set;}
		public string Content { get; set;}
		public DateTime CreatedDatetime { get; set;}
	}
}
