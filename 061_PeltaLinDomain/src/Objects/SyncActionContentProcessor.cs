/*
 * Adapts a caller-supplied function and level into a sync content processor. Process only forwards
 * the content to the function, so a null function throws when called.
 */
using System;

namespace PeltaLin.Domain.Objects
{
    public class SyncActionContentProcessor : ISyncContentProcessor
    {
        public SyncActionContentProcessor(int level,Func<SyncContent, bool> @delegate)
        {
            this.Level = level;
            this.@delegate = @delegate;
        }

        public int Level { get; set; }

        public Func<SyncContent, Boolean> @delegate;


        public bool Process(SyncContent content)
        {
            return @delegate(content);
        }
    }
}
