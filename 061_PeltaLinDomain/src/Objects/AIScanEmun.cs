/*
 * AI scan actions are numbered from one, so default(AIScanEmun), which is zero, matches no member.
 */
namespace PeltaLin.Domain.Objects {
    public enum AIScanEmun { 
        Scan=1,
        Replace=2,
        Delete=3,
        Study = 4,
        StudyPageDelete = 5,
        ScanAppend = 6,
        Clear = 7,
        PaySuccess = 8,
        StudyAiToolsOnline = 9
    }
} 
