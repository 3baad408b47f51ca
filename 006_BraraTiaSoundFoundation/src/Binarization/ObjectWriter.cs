/*
 * Serializes single values to a BinaryWriter by looking up a handler for the value's runtime type,
 * or for the nearest base type that has one, and casting back to that type before writing.
 * Handlers are registered once in the constructor. Position reads and moves the underlying stream
 * so callers can seek, and Align passes the alignment to a helper. Streams are copied in chunks,
 * and strings are written as raw characters with no length prefix.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;

using BraraTia.SoundFoundation.Core.IO;

namespace BraraTia.SoundFoundation.Binarization
{
	/// <summary>
	/// Provides a writer of basic type data using the specified <see cref="System.IO.BinaryWriter"/>.
	/// </summary>
	/// <exclude/>
	internal class ObjectWriter
	{
		private BinaryWriter _writer;
		/// <summary>
		/// Keys are exact types; Write maps a derived type onto one of these keys, so a
		/// MemoryStream uses the Stream entry.
		/// </summary>
		private Dictionary<Type, WriteObjectHandler> _writeHandlers =
			new Dictionary<Type, WriteObjectHandler>();

		public ObjectWriter(BinaryWriter writer)
		{
			if (writer == null)
			{
				throw new ArgumentNullException("writer");
			}

			_writer = writer;

			this.InitializeHandlers();
		}

		public long Position
		{
			// Setting this needs a seekable stream, and later writes then overwrite bytes from
			// that position.
			get { return _writer.BaseStream.Position; }
			set { _writer.BaseStream.Position = value; }
		}

		public void Write(object obj)
		{
			if (obj == null)
			{
				throw new ArgumentNullException("obj");
			}

			// An enum value is rejected, because its base chain is Enum, ValueType and Object, not
			// its underlying integer type.
			Type type = this.GetWriteHandlersAvailableType(obj);
			if (type == null)
			{
				throw new ArgumentException("unsupported type.");
			}

			_writeHandlers[type](obj);
		}

		public void Align(int alignment)
		{
			BinaryWriterEx.Align(_writer, alignment);
		}

		private void InitializeHandlers()
		{
			_writeHandlers.Add(typeof(byte), this.WriteByte);
			_writeHandlers.Add(typeof(Address), this.WriteAddress);
			_writeHandlers.Add(typeof(short), this.WriteInt16);
			_writeHandlers.Add(typeof(int), this.WriteInt32);
			_writeHandlers.Add(typeof(long), this.WriteInt64);
			_writeHandlers.Add(typeof(ushort), this.WriteUInt16);
			_writeHandlers.Add(typeof(uint), this.WriteUInt32);
			_writeHandlers.Add(typeof(ulong), this.WriteUInt64);
			_writeHandlers.Add(typeof(float), this.WriteSingle);
			_writeHandlers.Add(typeof(bool), this.WriteBool);
			_writeHandlers.Add(typeof(string), this.WriteString);
			// Stream subclasses reach this entry through the base-type walk in
			// GetWriteHandlersAvailableType.
			_writeHandlers.Add(typeof(Stream), this.WriteStream);
		}

		[SuppressMessage("Microsoft.Globalization", "CA1305")]
		private Type GetWriteHandlersAvailableType(object obj)
		{
			Type type = obj.GetType();
			// Walks from the runtime type up to Object and returns the first registered type, or
			// null when the chain has none.
			while (type != null)
			{
				if (_writeHandlers.ContainsKey(type))
				{
					return type;
				}
				type = type.BaseType;
			}
			return null;
		}

		private static int _chunkSize = 1024;
		[SuppressMessage("Microsoft.Performance", "CA1805")]
		private void WriteStream(object obj)
		{
			Stream stream = obj as Stream;
			if (stream == null)
			{
				throw new Exception("internal error");
			}

			byte[] buffer = new byte[_chunkSize];
			// Copies from the stream's current position to its end, 1024 bytes at a time; a short
			// read is written as it is, and the loop stops only when Read returns 0.
			int numberOfBytesRead = stream.Read(buffer, 0, _chunkSize);

			while (0 < numberOfBytesRead)
			{
				_writer.Write(buffer, 0, numberOfBytesRead);
				numberOfBytesRead = stream.Read(buffer, 0, _chunkSize);
			}
		}

		#region Basic Data Types

		[SuppressMessage("Microsoft.Globalization", "CA1305")]
		private void WriteByte(object obj)
		{
			_writer.Write((Byte)obj);
		}

		[SuppressMessage("Microsoft.Globalization", "CA1305")]
		private void WriteAddress(object obj)
		{
			// The address goes through ulong and is cut to 32 bits, so it always takes four bytes,
			// and in an unchecked context any higher bits are dropped.
			_writer.Write((uint)(ulong)(Address)obj);
		}

		[SuppressMessage("Microsoft.Globalization", "CA1305")]
		private void WriteInt16(object obj)
		{
			_writer.Write((Int16)obj);
		}

		[SuppressMessage("Microsoft.Globalization", "CA1305")]
		private void WriteInt32(object obj)
		{
			_writer.Write((Int32)obj);
		}

		[SuppressMessage("Microsoft.Globalization", "CA1305")]
		private void WriteInt64(object obj)
		{
			_writer.Write((Int64)obj);
		}

		[SuppressMessage("Microsoft.Globalization", "CA1305")]
		private void WriteUInt16(object obj)
		{
			_writer.Write((UInt16)obj);
		}

		[SuppressMessage("Microsoft.Globalization", "CA1305")]
		private void WriteUInt32(object obj)
		{
			_writer.Write((UInt32)obj);
		}

		[SuppressMessage("Microsoft.Globalization", "CA1305")]
		private void WriteUInt64(object obj)
		{
			_writer.Write((UInt64)obj);
		}

		[SuppressMessage("Microsoft.Globalization", "CA1305")]
		private void WriteSingle(object obj)
		{
			_writer.Write((Single)obj);
		}

		[SuppressMessage("Microsoft.Globalization", "CA1305")]
		private void WriteBool(object obj)
		{
			_writer.Write((Boolean)obj);
		}

		[SuppressMessage("Microsoft.Globalization", "CA1305")]
		private void WriteString(object obj)
		{
			// Characters are written in the writer's encoding with no length prefix or terminator,
			// so a reader must know the length by other means.
			_writer.Write((obj as String).ToCharArray());
		}
		#endregion

		/// <summary>
		/// Each handler gets the boxed value and unboxes it as the type it was registered for.
		/// </summary>
		private delegate void WriteObjectHandler(object obj);
	}
}
