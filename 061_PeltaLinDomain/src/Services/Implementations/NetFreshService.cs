/*
 * Declares a progress-step callback delegate, a public settings struct of paths, account and
 * numeric fields, and an internal struct pairing text with a drawing font and brush.
 */
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Services.Implementations
{
    public delegate void ProgressStepDelegate(ProgressStep step);

    public struct PsplNetFreshParams
    {
        public string path_proto;
        public string path_model;
        public string account;
        public int num_threads;
        public int device;
        public int cls_topN;
    }

    internal struct TextPart
    {
        public string Text;
        public System.Drawing.Font Font;
        public System.Drawing.Brush Brush;
    }
}
