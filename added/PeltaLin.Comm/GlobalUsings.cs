// The buffer helpers CacheStream, BufferPool, SafeChannel and ChannelEnumerator are compiled from
// 018_PeltaLin/src/Core/SmHelpers (namespace PeltaLin.Core.SmHelpers); here they take
// ChannelEachCallback<T> and IEachItem<T> from PeltaLin.Comm.
global using PeltaLin.Comm;
