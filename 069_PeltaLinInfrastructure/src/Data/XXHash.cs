namespace PeltaLin.Infrastructure.Data
{
    /// <summary>
    /// XXHash algorithm implementation - High performance hash algorithm with good distribution properties
    /// </summary>
    public static class XXHash
    {
        // 32-bit constants
        private const uint PRIME32_1 = 2654435761U;
        private const uint PRIME32_2 = 2246822519U;
        private const uint PRIME32_3 = 3266489917U;
        private const uint PRIME32_4 = 668265263U;
        private const uint PRIME32_5 = 374761393U;

        // 64-bit constants
        private const ulong PRIME64_1 = 11400714785074694791UL;
        private const ulong PRIME64_2 = 14029467366897019727UL;
        private const ulong PRIME64_3 = 1609587929392839161UL;
        private const ulong PRIME64_4 = 9650029242287828579UL;
        private const ulong PRIME64_5 = 2870177450012600261UL;

        /// <summary>
        /// Computes 32-bit hash value of a string
        /// </summary>
        /// <param name="text">Text to hash</param>
        /// <param name="seed">Hash seed</param>
        /// <returns>32-bit hash value</returns>
        public static int XXHashInt32(string text, uint seed = 0)
        {
            // The cast keeps the bits, so results above int.MaxValue come out negative; for
            // example 0xFFFFFFFF becomes -1.
            var result = XXHashUInt32(text, seed);
            return (int)result;
        }


        /// <summary>
        /// Computes 32-bit hash value of a string
        /// </summary>
        /// <param name="text">Text to hash</param>
        /// <param name="seed">Hash seed</param>
        /// <returns>32-bit hash value</returns>
        public static uint XXHashUInt32(string text, uint seed = 0)
        {
            // Null and empty text both hash as zero bytes, so they give the same value for a given
            // seed.
            if (string.IsNullOrEmpty(text))
                return XXHash32(new byte[0], seed);

            // Text is hashed as UTF-8 bytes, so changing the encoding changes every hash already
            // stored.
            byte[] data = System.Text.Encoding.UTF8.GetBytes(text);
            return XXHash32(data, seed);
        }

        /// <summary>
        /// Computes 32-bit hash value of a byte array
        /// </summary>
        /// <param name="data">Data to hash</param>
        /// <param name="seed">Hash seed</param>
        /// <returns>32-bit hash value</returns>
        public static uint XXHash32(byte[] data, uint seed = 0)
        {
            if (data == null)
                data = new byte[0];

            int length = data.Length;
            int index = 0;

            // Process small data (less than 16 bytes)
            if (length < 16)
            {
                // Inputs under 16 bytes skip the four-lane stage and go straight to the tail and
                // avalanche.
                return ProcessSmallData32(data, seed, length);
            }

            // Initialize four accumulators
            uint acc1 = seed + PRIME32_1 + PRIME32_2;
            // These additions and subtractions wrap modulo 2^32 in the default unchecked context;
            // for a small seed, acc4 wraps below zero.
            uint acc2 = seed + PRIME32_2;
            uint acc3 = seed + 0;
            uint acc4 = seed - PRIME32_1;

            // Process blocks of 16 bytes
            int blocksEnd = length - 16;
            // Consumes whole 16-byte stripes only. For 40 bytes, blocksEnd is 24, stripes start at
            // 0 and 16, and index ends at 32, leaving 8 bytes for the tail.
            while (index <= blocksEnd)
            {
                acc1 = Round32(acc1, ReadUInt32LE(data, index));
                acc2 = Round32(acc2, ReadUInt32LE(data, index + 4));
                acc3 = Round32(acc3, ReadUInt32LE(data, index + 8));
                acc4 = Round32(acc4, ReadUInt32LE(data, index + 12));
                index += 16;
            }

            // Merge accumulators
            uint hash = RotateLeft32(acc1, 1) + RotateLeft32(acc2, 7) +
                       RotateLeft32(acc3, 12) + RotateLeft32(acc4, 18);

            // Add length
            hash += (uint)length;

            // Process remaining bytes
            hash = ProcessRemainingBytes32(data, index, length, hash);

            // Final avalanche operation
            hash ^= hash >> 15;
            // These shifts and multipliers must stay identical to ProcessSmallData32, or short and
            // long inputs would be finished differently.
            hash *= PRIME32_2;
            hash ^= hash >> 13;
            hash *= PRIME32_3;
            hash ^= hash >> 16;

            return hash;
        }

        /// <summary>
        /// Computes 64-bit hash value and returns as long
        /// </summary>
        /// <param name="text">Text to hash</param>
        /// <param name="seed">Hash seed</param>
        /// <returns>64-bit long integer hash value</returns>
        public static long XXHash64ToInt64(string text, ulong seed = 0)
        {
            var result = XXHash64ToUInt64(text, seed);
            // The cast keeps the bits, so hashes with the top bit set come out negative.
            return (long)result;
        }

        /// <summary>
        /// Computes 64-bit hash value of a string
        /// </summary>
        /// <param name="text">Text to hash</param>
        /// <param name="seed">Hash seed</param>
        /// <returns>64-bit hash value</returns>
        public static ulong XXHash64ToUInt64(string text, ulong seed = 0)
        {
            if (string.IsNullOrEmpty(text))
                return XXHash64(new byte[0], seed);

            byte[] data = System.Text.Encoding.UTF8.GetBytes(text);
            return XXHash64(data, seed);
        }

        /// <summary>
        /// Computes 63-bit hash value (positive), suitable for scenarios requiring positive numbers
        /// </summary>
        /// <param name="text">Text to hash</param>
        /// <param name="seed">Hash seed</param>
        /// <returns>63-bit hash value (positive)</returns>
        public static long XXHash63(string text, ulong seed = 0)
        {
            // Clearing the top bit keeps the result in 0..long.MaxValue. Two 64-bit hashes that
            // differ only in that bit give the same value.
            if (string.IsNullOrEmpty(text))
                return (long)(XXHash64(new byte[0], seed) & 0x7FFFFFFFFFFFFFFF);

            byte[] data = System.Text.Encoding.UTF8.GetBytes(text);
            return (long)(XXHash64(data, seed) & 0x7FFFFFFFFFFFFFFF);
        }


        /// <summary>
        /// Computes 64-bit hash value of a byte array
        /// </summary>
        /// <param name="data">Data to hash</param>
        /// <param name="seed">Hash seed</param>
        /// <returns>64-bit hash value</returns>
        public static ulong XXHash64(byte[] data, ulong seed = 0)
        {
            if (data == null)
                data = new byte[0];

            int length = data.Length;
            int index = 0;

            // Process small data (less than 32 bytes)
            if (length < 32)
            {
                // Inputs under 32 bytes skip the four-lane stage.
                return ProcessSmallData64(data, seed, length);
            }


            // Initialize four accumulators
            ulong acc1 = seed + PRIME64_1 + PRIME64_2;
            ulong acc2 = seed + PRIME64_2;
            ulong acc3 = seed + 0;
            ulong acc4 = seed - PRIME64_1;

            // Process blocks of 32 bytes
            int blocksEnd = length - 32;
            // For 70 bytes, stripes start at 0 and 32, index ends at 64, and 6 bytes go to the
            // tail.
            while (index <= blocksEnd)
            {
                acc1 = Round64(acc1, ReadUInt64LE(data, index));
                acc2 = Round64(acc2, ReadUInt64LE(data, index + 8));
                acc3 = Round64(acc3, ReadUInt64LE(data, index + 16));
                acc4 = Round64(acc4, ReadUInt64LE(data, index + 24));
                index += 32;
            }


            // Merge accumulators
            ulong hash = RotateLeft64(acc1, 1) + RotateLeft64(acc2, 7) +
                        RotateLeft64(acc3, 12) + RotateLeft64(acc4, 18);

            // Merge each accumulator
            hash = MergeAccumulator64(hash, acc1);
            // The accumulators are folded in one after another, so their order affects the result.
            hash = MergeAccumulator64(hash, acc2);
            hash = MergeAccumulator64(hash, acc3);
            hash = MergeAccumulator64(hash, acc4);

            // Add length
            hash += (ulong)length;

            // Process remaining bytes
            hash = ProcessRemainingBytes64(data, index, length, hash);

            // Final avalanche operation
            hash ^= hash >> 33;
            hash *= PRIME64_2;
            hash ^= hash >> 29;
            hash *= PRIME64_3;
            hash ^= hash >> 32;

            return hash;
        }


        /// <summary>
        /// Processes small data with less than 16 bytes (32-bit version)
        /// </summary>
        private static uint ProcessSmallData32(byte[] data, uint seed, int length)
        {
            uint hash = seed + PRIME32_5;
            hash += (uint)length;

            hash = ProcessRemainingBytes32(data, 0, length, hash);

            // Final avalanche operation
            hash ^= hash >> 15;
            hash *= PRIME32_2;
            hash ^= hash >> 13;
            hash *= PRIME32_3;
            hash ^= hash >> 16;

            return hash;
        }

        /// <summary>
        /// Processes remaining bytes (32-bit version)
        /// </summary>
        private static uint ProcessRemainingBytes32(byte[] data, int index, int length, uint acc)
        {
            // The tail takes 4-byte lanes first, then single bytes. With 7 bytes left, that is one
            // lane and three bytes.
            int remaining = length - index;

            // Process 4-byte blocks
            while (remaining >= 4)
            {
                uint lane = ReadUInt32LE(data, index);
                acc += lane * PRIME32_3;
                acc = RotateLeft32(acc, 17) * PRIME32_4;
                index += 4;
                remaining -= 4;
            }

            // Process remaining individual bytes
            while (remaining >= 1)
            {
                byte lane = data[index];
                acc += lane * PRIME32_5;
                acc = RotateLeft32(acc, 11) * PRIME32_1;
                index++;
                remaining--;
            }

            return acc;
        }

        /// <summary>
        /// Round operation (32-bit version)
        /// </summary>
        private static uint Round32(uint acc, uint lane)
        {
            acc += lane * PRIME32_2;
            acc = RotateLeft32(acc, 13);
            acc *= PRIME32_1;
            return acc;
        }

        /// <summary>
        /// Processes small data with less than 32 bytes (64-bit version)
        /// </summary>
        private static ulong ProcessSmallData64(byte[] data, ulong seed, int length)
        {
            ulong hash = seed + PRIME64_5;
            hash += (ulong)length;

            hash = ProcessRemainingBytes64(data, 0, length, hash);

            // Final avalanche operation
            hash ^= hash >> 33;
            hash *= PRIME64_2;
            hash ^= hash >> 29;
            hash *= PRIME64_3;
            hash ^= hash >> 32;

            return hash;
        }

        /// <summary>
        /// Processes remaining bytes (64-bit version)
        /// </summary>
        private static ulong ProcessRemainingBytes64(byte[] data, int index, int length, ulong acc)
        {
            // At most one 4-byte lane can run, because fewer than 8 bytes remain after the loop.
            // With 31 bytes, that is three 8-byte lanes, one 4-byte lane and three bytes.
            int remaining = length - index;

            // Process 8-byte blocks
            while (remaining >= 8)
            {
                ulong lane = ReadUInt64LE(data, index);
                acc ^= Round64(0, lane);
                acc = RotateLeft64(acc, 27) * PRIME64_1;
                acc += PRIME64_4;
                index += 8;
                remaining -= 8;
            }

            // Process 4-byte blocks
            if (remaining >= 4)
            {
                uint lane = ReadUInt32LE(data, index);
                // The uint lane is widened to ulong before the multiply, so the product wraps
                // modulo 2^64.
                acc ^= lane * PRIME64_1;
                acc = RotateLeft64(acc, 23) * PRIME64_2;
                acc += PRIME64_3;
                index += 4;
                remaining -= 4;
            }

            // Process remaining individual bytes
            while (remaining >= 1)
            {
                byte lane = data[index];
                acc ^= lane * PRIME64_5;
                acc = RotateLeft64(acc, 11) * PRIME64_1;
                index++;
                remaining--;
            }

            return acc;
        }

        /// <summary>
        /// Round operation (64-bit version)
        /// </summary>
        private static ulong Round64(ulong acc, ulong lane)
        {
            acc += lane * PRIME64_2;
            acc = RotateLeft64(acc, 31);
            acc *= PRIME64_1;
            return acc;
        }

        /// <summary>
        /// Merges accumulators (64-bit version)
        /// </summary>
        private static ulong MergeAccumulator64(ulong acc, ulong accN)
        {
            acc ^= Round64(0, accN);
            acc *= PRIME64_1;
            return acc + PRIME64_4;
        }

        /// <summary>
        /// 32-bit left rotation
        /// </summary>
        private static uint RotateLeft32(uint value, int count)
        {
            // Callers pass fixed counts between 1 and 31.
            return (value << count) | (value >> (32 - count));
        }

        /// <summary>
        /// 64-bit left rotation
        /// </summary>
        private static ulong RotateLeft64(ulong value, int count)
        {
            return (value << count) | (value >> (64 - count));
        }

        /// <summary>
        /// Reads 32-bit unsigned integer in little-endian format
        /// </summary>
        private static uint ReadUInt32LE(byte[] data, int index)
        {
            // The first byte is least significant whatever the machine's byte order, so hashes
            // match across platforms. index + 3 must lie inside the array.
            return (uint)(data[index] | (data[index + 1] << 8) |
                          (data[index + 2] << 16) | (data[index + 3] << 24));
        }

        /// <summary>
        /// Reads 64-bit unsigned integer in little-endian format
        /// </summary>
        private static ulong ReadUInt64LE(byte[] data, int index)
        {
            ulong lo = ReadUInt32LE(data, index);
            ulong hi = ReadUInt32LE(data, index + 4);
            // The first four bytes form the low half, which gives a little-endian 64-bit read.
            return (hi << 32) | lo;
        }


    }
}
