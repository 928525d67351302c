/*
 * Visibility rules for ticket template lines. Each rule inspects the instance being printed, and
 * the category and package rules also inspect args.PreviousInstance to avoid repeating a header
 * for consecutive items.
 */
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer;
using PeltaLin.Domain.Objects;

namespace PosTouch.P
{
    class LineVisibleForCheckCustomer : ITemplateLineVisible
    {
        public bool IsLineVisible(TemplateBuildArgs args, object instance, TemplateFieldAttribute fieldAttr)
        {
            TicketTemp t = instance as TicketTemp;

            // A non-ticket instance always shows, and a ticket shows only when it has a customer
            // whose UId is above zero.
            if (t == null || (t.Customer != null && t.Customer.UId > 0))
            {
                return true;
            }

            return false;
        }
    }
    class LineVisibleForCheckMonthlySubsidyRemainingBalance : ITemplateLineVisible
    {
        public bool IsLineVisible(TemplateBuildArgs args, object instance, TemplateFieldAttribute fieldAttr)
        {
            TicketTemp t = instance as TicketTemp;

            // Unlike the customer check, a non-ticket instance hides the line here.
            if (t == null)
            {
                return false;
            }

            if (false == t.MonthlySubsidyRemainingBalance.HasValue)
            {
                return false;
            }

            return true;
        }
    }

    class LineVisibleForCheckCategory : ITemplateLineVisible
    {
        public bool IsLineVisible(TemplateBuildArgs args, object instance, TemplateFieldAttribute fieldAttr)
        {
            TicketItemTemp prev = args.PreviousInstance as TicketItemTemp;
            TicketItemTemp cur = instance as TicketItemTemp;

            // The line hides when the previous item has GroupUId 0 and the same CategoryUId, so
            // consecutive items of one category print the header once. The first item has no
            // previous item and always shows.
            if (prev != null && cur != null && prev != null && prev.GroupUId == 0 && cur.CategoryUId == prev.CategoryUId)
            {
                return false;
            }

            return true;
        }   
    }

    class LineVisibleForCheckPackage : ITemplateLineVisible
    {
        public bool IsLineVisible(TemplateBuildArgs args, object instance, TemplateFieldAttribute fieldAttr)
        {
            TicketItemTemp prev = args.PreviousInstance as TicketItemTemp;
            TicketItemTemp cur = instance as TicketItemTemp;

            // PackageUid is compared with string ==, so two consecutive items with a null
            // PackageUid also count as matching and hide the line.
            if (prev != null && cur != null && prev != null && prev.GroupUId == 0 && cur.PackageUid == prev.PackageUid)
            {
                return false;
            }

            return true;
        }
    }

    class LineVisibleForDaySeq : ITemplateLineVisible
    {
        public bool IsLineVisible(TemplateBuildArgs args, object instance, TemplateFieldAttribute fieldAttr)
        {
            // The instance must be a TicketTemp. The line shows only when DaySeq is non-empty.
            TicketTemp prev = instance as TicketTemp;
            return !string.IsNullOrEmpty(prev.DaySeq);
        }
    }
}
