/*
 * Produces the size of a referenced object, either its own size or the offset to the next object,
 * typed as the integer chosen by SizeValueType or as an address when no type is set.
 */
using System;

namespace BraraTia.SoundFoundation.Binarization
{
	internal class DomObjectSizeWriter : AddressWriter
	{
		private SizeType _sizeType;
		private Type _valueType;

		public SizeType SizeType
		{
			get { return _sizeType; }
			set { _sizeType = value; }
		}

		public Type SizeValueType
		{
			get { return _valueType; }
			set { _valueType = value; }
		}

		/// <summary>
		/// The placeholder is the maximum of the same type GetValue will return for a set
		/// reference, and any type outside these four throws.
		/// </summary>
		protected override object GetInitialValue(DomWriterContext context)
		{
			if (_valueType == null)
			{
				return Address.MaxValue;
			}
			else if (_valueType == typeof(byte))
			{
				return Byte.MaxValue;
			}
			else if (_valueType == typeof(uint))
			{
				return UInt32.MaxValue;
			}
			else if (_valueType == typeof(ushort))
			{
				return UInt16.MaxValue;
			}
			else if (_valueType == typeof(ulong))
			{
				return UInt64.MaxValue;
			}
			else
			{
				throw new Exception("invalid SizeType");
			}
		}

		protected override object GetValue(DomWriterContext context)
		{
			if (context == null)
			{
				throw new ArgumentNullException("context");
			}

			if (this.Reference == null)
			{
				return this.GetInitialValue(context);
			}

			// With no value type the size is wrapped as an address through the context, the same
			// form the address writer uses.
			if (_valueType == null)
			{
				return context.CreateAddress(this.Size);
			}

			ulong size = this.Size;

			// These casts narrow without a range check in an unchecked context, so a size of 300
			// with a byte type becomes 44.
			if (_valueType == typeof(byte))
			{
				return (byte)size;
			}
			else if (_valueType == typeof(uint))
			{
				return (uint)size;
			}
			else if (_valueType == typeof(ushort))
			{
				return (ushort)size;
			}
			else if (_valueType == typeof(ulong))
			{
				return size;
			}

			throw new Exception("invalid SizeType");
		}

		private ulong Size
		{
			get
			{
				// SizeType.Next selects the distance to the following object instead of the
				// object's own size.
				if (_sizeType == SizeType.Next)
				{
					return this.Reference.OffsetToNext;
				}
				return this.Reference.Size;
			}
		}
	}
}
