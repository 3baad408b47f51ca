/*
 * Writes multi-byte numbers most-significant byte first on top of BinaryWriter. Integers go
 * through IPAddress.HostToNetworkOrder, floats and doubles are reversed on little-endian hosts,
 * and unsigned and char values reuse the signed writer of the same width.
 */
using System;
using System.Text;
using System.IO;
using System.Net;

class BigEndianWriter : BinaryWriter
{
	public BigEndianWriter( Stream output ) : base( output ) { }

	public override void Write( char val )
	{
		// Writes the raw 16-bit code unit rather than an encoded character.
		ushort covVal = (ushort) val;
		Write( covVal );
	}

	public override void Write( short val )
	{
		base.Write( IPAddress.HostToNetworkOrder( val ) );
	}

	public override void Write( ushort val )
	{
		Write( (short) val );
	}

	public override void Write( int val )
	{
		base.Write( IPAddress.HostToNetworkOrder( val ) );
	}

	public override void Write( uint val )
	{
		Write( (int) val );
	}

	public override void Write( long val )
	{
		base.Write( IPAddress.HostToNetworkOrder( (long) val ) );
	}

	public override void Write( ulong val )
	{
		Write( (long) val );
	}

	public override void Write( float val )
	{
		byte[] bytes = BitConverter.GetBytes( val );
		if ( BitConverter.IsLittleEndian )
		{
			Array.Reverse( bytes );
		}
		base.Write( bytes );
	}

	public override void Write( double val )
	{
		byte[] bytes = BitConverter.GetBytes( val );
		if ( BitConverter.IsLittleEndian )
		{
			Array.Reverse( bytes );
		}
		base.Write( bytes );
	}
}
