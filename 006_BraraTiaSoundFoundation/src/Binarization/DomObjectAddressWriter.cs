/*
 * Produces the value written for an object reference: a maximum-value placeholder until a
 * referenced object exists, then that object's address, made relative to the origin object when
 * both addresses are known.
 */
using System;
using BraraTia.ToolDevelopmentKit;

namespace BraraTia.SoundFoundation.Binarization
{
	internal class DomObjectAddressWriter : AddressWriter
	{
		protected override object GetInitialValue(DomWriterContext context)
		{
			if (context == null)
			{
				throw new ArgumentNullException("context");
			}

			return Address.MaxValue;
		}

		protected override object GetValue(DomWriterContext context)
		{
			Ensure.Argument.NotNull(context);

			if (this.Reference == null)
			{
				return this.GetInitialValue(context);
			}

			if (this.Reference.Object == null)
			{
				return Address.MaxValue;
			}

			// The offset form needs both addresses assigned: a reference at 0x120 and an origin at
			// 0x100 give 0x20, while an invalid address on either side falls back to the absolute
			// address.
			if (OriginReference != null && OriginReference.Object != null &&
				OriginReference.Address != ObjectReference.InvalidValue &&
				this.Reference.Address != ObjectReference.InvalidValue)
			{
				return context.CreateAddress(this.Reference.Address - OriginReference.Address);
			}

			return context.CreateAddress(this.Reference.Address);
		}
	}
}
