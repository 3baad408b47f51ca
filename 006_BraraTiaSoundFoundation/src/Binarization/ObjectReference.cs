/*
 * Tracks where one object ended up in the binary output, as start, end and next addresses. All
 * three start at ulong.MaxValue, which means not yet known. Size and OffsetToNext are distances
 * from the start address. For example, start 0x20 and end 0x30 give a Size of 0x10. If either
 * endpoint is unknown they return the invalid value, and if the later address is below the start
 * they throw.
 */
using System;

namespace BraraTia.SoundFoundation.Binarization
{
    internal class ObjectReference
    {
        /// <summary>
        /// A single shared instance is returned to every caller. It has no object, and all of its
        /// addresses are unknown until something assigns them.
        /// </summary>
        public static ObjectReference Null
        {
            get { return nullObject; }
        }

        /// <summary>
        /// ulong.MaxValue is the "unknown" marker, which is why it can never be a real address.
        /// </summary>
        public static ulong InvalidValue
        {
            get { return ulong.MaxValue; }
        }

        public object Object
        {
            get { return this.obj; }

            set { this.obj = value; }
        }

        /// <summary>
        /// Same value as StartAddress, exposed under a second name.
        /// </summary>
        public ulong Address
        {
            get { return this.startAddress; }
        }

        public ulong Size
        {
            get
            {
                if (this.startAddress == InvalidValue)
                {
                    return InvalidValue;
                }
                if (this.endAddress == InvalidValue)
                {
                    return InvalidValue;
                }
                // An end address below the start would make the unsigned subtraction wrap around,
                // so this case throws instead.
                if (this.endAddress < this.startAddress)
                {
                    throw new Exception("internal exception.");
                }

                return this.endAddress - this.startAddress;
            }
        }

        public ulong OffsetToNext
        {
            get
            {
                if (this.startAddress == InvalidValue)
                {
                    return InvalidValue;
                }
                if (this.nextAddress == InvalidValue)
                {
                    return InvalidValue;
                }
                if (this.nextAddress < this.startAddress)
                {
                    throw new Exception("internal exception.");
                }

                // Distance to the next object's start. For example, start 0x20 and next 0x40 give
                // 0x20, which may include padding after EndAddress.
                return this.nextAddress - this.startAddress;
            }
        }

        public ulong StartAddress
        {
            get { return this.startAddress; }

            set { this.startAddress = value; }
        }

        public ulong EndAddress
        {
            get { return this.endAddress; }

            set { this.endAddress = value; }
        }

        public ulong NextAddress
        {
            get { return this.nextAddress; }

            set { this.nextAddress = value; }
        }

        private object obj;
        private ulong startAddress = InvalidValue;
        private ulong endAddress = InvalidValue;
        private ulong nextAddress = InvalidValue;
        private static ObjectReference nullObject = new ObjectReference();
    }
}
