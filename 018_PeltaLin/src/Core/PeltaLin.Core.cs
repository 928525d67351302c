#region Using Directives

using System;
using System.Collections.Generic;
using System.Runtime.Caching;

#endregion

namespace PeltaLin.Core
{
    /// <summary>
    /// An option for which thread, or threads, to process the event on.
    /// </summary>
    public enum ThreadOption
    {
        /// <summary>
        /// Zero is the default value, so an unset ThreadOption means the publisher's thread.
        /// </summary>
        PublisherThread = 0,

        UIThread = 1,

        BackgroundThread = 2,

        /// <summary>
        /// Other names module code uses for the same three options.
        /// </summary>
        Default = PublisherThread,
        Sync = PublisherThread,
        SameThread = PublisherThread,
        CurrentThread = PublisherThread,
        UserInterface = UIThread,
        Main = UIThread,
        FenreLorThread = UIThread,
        BackgroudThread = BackgroundThread,
    }
}

namespace PeltaLin.Core.Cache
{
    public interface IMemoryCacheWrapper<T> : ICache<T>
    {
        string Name { get; }

        long CacheMemoryLimitInBytes { get; }

        long PhysicalMemoryLimit { get; }

        TimeSpan PollingInterval { get; }

        IEnumerable<string> Keys { get; }

        IEnumerable<T> Items { get; }

        CacheItemPolicy DefaultCacheItemPolicy { get; set; }

        long Count { get; }

        void Dispose();
    }
}

namespace PeltaLin.Core.Hosting
{
    public enum HostPlatform
    {
        AnyCPU = 0,

        X86 = 1,

        X64 = 2,

        // Member the write card module (042) names: the card reader/writer host of the POS.
        OnlyPOS = 3,

        // Member 061's face detection service (PeltaLinFaceDetectService) names: the host its face
        // commands run in.
        Android = 4
    }

    public interface IHostCommand
    {
        /// <summary>
        /// Both the method name and its argument are plain strings, and the result comes back as a
        /// string.
        /// </summary>
        string ProcessCommand(string method, string argument);
    }

    public interface IHostDisposer
    {
        void DisposeHost();
    }

    public interface IHostInitializer
    {
        void InitializeHost();
    }
}

namespace PeltaLin.Core.SmHelpers
{
    /// <summary>
    /// The callback gets the item wrapper plus a caller-supplied state object, so one delegate can
    /// serve many walks without capturing variables.
    /// </summary>
    internal delegate void ChannelEachCallback<T>(IEachItem<T> item, object state);

    internal interface IEachItem<T>
    {
        T Current { get; }

        void Remove();

        void InsertPrev(T item);

        void InsertNext(T item);

        /// <summary>
        /// Ends the walk after the current callback returns.
        /// </summary>
        void BreakLoop();
    }
}
