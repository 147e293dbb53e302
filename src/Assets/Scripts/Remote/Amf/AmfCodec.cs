/*
 * Encode writes a version word of 3, then the headers (name, must-understand byte, message) and
 * the bodies (target, response, message), each group after a 16-bit count; a message is a 4-byte
 * big-endian length, the 0x11 byte and one AMF3 value from a fresh Writer. Decode reads the same
 * layout, skipping the version and lengths, and wraps each value in Amf3Wrapper. Because each
 * message gets its own Writer or its own Reader tables, string, object and trait references never
 * cross messages.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Amf
{
	// AMF0 packet (headers and bodies) whose values switch to AMF3 (marker 0x11).
	public static class AmfCodec
	{
		/// <summary>
		/// AMF3 integers carry 29 signed bits, so only -268435456 to 268435455 are written as
		/// integers.
		/// </summary>
		private const int MinInt = -0x10000000;
		private const int MaxInt = 0x0FFFFFFF;

		public static byte[] Encode(AmfPacket packet)
		{
			MemoryStream stream = new MemoryStream();
			writeU16(stream, 3);
			writeU16(stream, packet.Headers.Count);
			foreach (AmfHeader header in packet.Headers)
			{
				writeUtf(stream, header.Name);
				stream.WriteByte((byte)(header.MustUnderstand ? 1 : 0));
				writeMessage(stream, header.Content);
			}
			writeU16(stream, packet.Bodies.Count);
			foreach (AmfBody body in packet.Bodies)
			{
				writeUtf(stream, body.Target);
				writeUtf(stream, body.Response);
				writeMessage(stream, body.Content);
			}
			return stream.ToArray();
		}

		public static AmfPacket Decode(byte[] data)
		{
			Reader reader = new Reader(data);
			AmfPacket packet = new AmfPacket();
			// The version word is read and ignored.
			reader.U16();
			for (int i = reader.U16(); i > 0; i--)
			{
				AmfHeader header = new AmfHeader();
				header.Name = reader.Utf(reader.U16());
				header.MustUnderstand = reader.Byte() != 0;
				// Lengths are skipped; the value's own markers show where it ends.
				reader.U32();
				header.Content = reader.Amf0();
				packet.Headers.Add(header);
			}
			for (int i = reader.U16(); i > 0; i--)
			{
				AmfBody body = new AmfBody();
				body.Target = reader.Utf(reader.U16());
				body.Response = reader.Utf(reader.U16());
				reader.U32();
				body.Content = reader.Amf0();
				packet.Bodies.Add(body);
			}
			return packet;
		}

		private static void writeU16(Stream stream, int value)
		{
			stream.WriteByte((byte)(value >> 8));
			stream.WriteByte((byte)value);
		}

		private static void writeUtf(Stream stream, string value)
		{
			byte[] bytes = Encoding.UTF8.GetBytes(value ?? string.Empty);
			writeU16(stream, bytes.Length);
			stream.Write(bytes, 0, bytes.Length);
		}

		private static void writeMessage(Stream stream, object content)
		{
			Amf3Wrapper wrapper = content as Amf3Wrapper;
			byte[] value = new Writer().Write(wrapper != null ? wrapper.Content : content);
			// The length counts the 0x11 byte too: a null value, one byte, gives 2.
			int length = value.Length + 1;
			stream.WriteByte((byte)(length >> 24));
			stream.WriteByte((byte)(length >> 16));
			writeU16(stream, length);
			stream.WriteByte(0x11);
			stream.Write(value, 0, value.Length);
		}

		private class Writer
		{
			private MemoryStream _stream = new MemoryStream();
			private Dictionary<string, int> _strings = new Dictionary<string, int>();
			/// <summary>
			/// Keyed by reference, so only the same instance becomes a reference, never an equal
			/// copy.
			/// </summary>
			private Dictionary<object, int> _objects = new Dictionary<object, int>(ReferenceEqualityComparer.Instance);
			private Dictionary<Amf3ClassDef, int> _traits = new Dictionary<Amf3ClassDef, int>();

			public byte[] Write(object value)
			{
				writeValue(value);
				return _stream.ToArray();
			}

			private void writeValue(object value)
			{
				if (value == null)
				{
					_stream.WriteByte(0x01);
				}
				else if (value is bool)
				{
					_stream.WriteByte((byte)((bool)value ? 0x03 : 0x02));
				}
				else if (value is int || value is long)
				{
					long number = Convert.ToInt64(value);
					// 300000000 exceeds MaxInt and so goes out as a double.
					if (number < MinInt || number > MaxInt)
					{
						writeDouble(number);
					}
					else
					{
						_stream.WriteByte(0x04);
						// The mask keeps 29 bits in two's complement: -1 becomes 0x1FFFFFFF, four
						// 0xFF bytes.
						writeU29((int)number & 0x1FFFFFFF);
					}
				}
				else if (value is double || value is float)
				{
					writeDouble(Convert.ToDouble(value));
				}
				else if (value is string)
				{
					_stream.WriteByte(0x06);
					writeString((string)value);
				}
				else if (value is Amf3Wrapper)
				{
					writeValue(((Amf3Wrapper)value).Content);
				}
				else if (value is Amf3Object)
				{
					_stream.WriteByte(0x0A);
					// writeReference either writes the reference index, which ends the value, or
					// registers the value so that its body follows.
					if (!writeReference(value))
					{
						writeObject((Amf3Object)value);
					}
				}
				else if (value is Amf3Array || value is IList)
				{
					_stream.WriteByte(0x09);
					if (!writeReference(value))
					{
						// A plain IList is copied into an Amf3Array, while the reference table
						// stays keyed by the original list.
						Amf3Array array = value as Amf3Array ?? new Amf3Array((IList)value);
						// Bit 0 set marks an inline array: three items give 7.
						writeU29(array.DenseArray.Count << 1 | 1);
						foreach (KeyValuePair<string, object> pair in array.AssociativeArray)
						{
							writeString(pair.Key);
							writeValue(pair.Value);
						}
						// The empty name ends the associative part even when it has no pairs.
						writeString(string.Empty);
						foreach (object item in array.DenseArray)
						{
							writeValue(item);
						}
					}
				}
				else
				{
					// Any other type, such as short or a dictionary, throws here.
					throw new NotSupportedException("AMF3 cannot write " + value.GetType());
				}
			}

			private void writeObject(Amf3Object value)
			{
				Amf3ClassDef classDef = value.ClassDef;
				int trait;
				if (_traits.TryGetValue(classDef, out trait))
				{
					// Bit 0 set means an inline object and bit 1 clear a trait reference, so the
					// first class's index gives 1.
					writeU29(trait << 2 | 1);
				}
				else
				{
					_traits.Add(classDef, _traits.Count);
					// Two sealed properties, not dynamic, give 2 << 4 | 0x03 = 0x23; the 0x04
					// externalizable bit is never set.
					writeU29(classDef.Properties.Count << 4 | (classDef.Dynamic ? 0x08 : 0) | 0x03);
					writeString(classDef.Name);
					foreach (string name in classDef.Properties)
					{
						writeString(name);
					}
				}
				// Sealed values follow in declared order; an absent one goes out as null through
				// the indexer.
				foreach (string name in classDef.Properties)
				{
					writeValue(value[name]);
				}
				if (classDef.Dynamic)
				{
					foreach (KeyValuePair<string, object> pair in value.Properties)
					{
						// Names already sent as sealed are skipped, so a property never appears
						// twice.
						if (!classDef.Properties.Contains(pair.Key))
						{
							writeString(pair.Key);
							writeValue(pair.Value);
						}
					}
					writeString(string.Empty);
				}
			}

			private bool writeReference(object value)
			{
				int index;
				if (_objects.TryGetValue(value, out index))
				{
					writeU29(index << 1);
					return true;
				}
				// Indexes follow first-seen order, the order in which Reader fills its table.
				_objects.Add(value, _objects.Count);
				return false;
			}

			private void writeString(string value)
			{
				int index;
				if (_strings.TryGetValue(value, out index))
				{
					writeU29(index << 1);
					return;
				}
				// The empty string never enters the table and is always written as the single byte
				// 0x01, as Reader expects.
				if (value.Length > 0)
				{
					_strings.Add(value, _strings.Count);
				}
				byte[] bytes = Encoding.UTF8.GetBytes(value);
				// The length is in UTF-8 bytes: "é" takes 2 and gives the header 5.
				writeU29(bytes.Length << 1 | 1);
				_stream.Write(bytes, 0, bytes.Length);
			}

			private void writeDouble(double value)
			{
				_stream.WriteByte(0x05);
				byte[] bytes = BitConverter.GetBytes(value);
				// AMF doubles are big-endian, so the bytes are reversed on little-endian hosts.
				if (BitConverter.IsLittleEndian)
				{
					Array.Reverse(bytes);
				}
				_stream.Write(bytes, 0, bytes.Length);
			}

			private void writeU29(int value)
			{
				// Below 0x200000 each byte holds 7 bits under a continuation flag, so 300 becomes
				// 0x82, 0x2C; from 0x200000 four bytes go out and the last holds 8 bits.
				if (value >= 0x200000)
				{
					_stream.WriteByte((byte)(value >> 22 | 0x80));
					_stream.WriteByte((byte)(value >> 15 | 0x80));
					_stream.WriteByte((byte)(value >> 8 | 0x80));
					_stream.WriteByte((byte)value);
					return;
				}
				if (value >= 0x4000)
				{
					_stream.WriteByte((byte)(value >> 14 | 0x80));
				}
				if (value >= 0x80)
				{
					_stream.WriteByte((byte)(value >> 7 | 0x80));
				}
				_stream.WriteByte((byte)(value & 0x7F));
			}
		}

		private class Reader
		{
			private byte[] _data;
			private int _position;
			private List<string> _strings;
			private List<object> _objects;
			private List<Amf3ClassDef> _traits;

			public Reader(byte[] data)
			{
				_data = data;
			}

			public int Byte()
			{
				if (_position >= _data.Length)
				{
					throw new EndOfStreamException("AMF data ends too early");
				}
				return _data[_position++];
			}

			public int U16()
			{
				return Byte() << 8 | Byte();
			}

			public int U32()
			{
				return U16() << 16 | U16();
			}

			public string Utf(int length)
			{
				if (_position + length > _data.Length)
				{
					throw new EndOfStreamException("AMF data ends too early");
				}
				string value = Encoding.UTF8.GetString(_data, _position, length);
				_position += length;
				return value;
			}

			public object Amf0()
			{
				int marker = Byte();
				// Only AMF3-switched values are accepted; a plain AMF0 value throws.
				if (marker != 0x11)
				{
					throw new NotSupportedException("AMF0 marker " + marker);
				}
				_strings = new List<string>();
				_objects = new List<object>();
				_traits = new List<Amf3ClassDef>();
				return new Amf3Wrapper(readValue());
			}

			private object readValue()
			{
				int marker = Byte();
				switch (marker)
				{
				case 0x00:
				case 0x01:
					return null;
				case 0x02:
					return false;
				case 0x03:
					return true;
				case 0x04:
					int value = readU29();
					// Sign extension from bit 28: 0x1FFFFFFF becomes -1.
					return (value & 0x10000000) != 0 ? value - 0x20000000 : value;
				case 0x05:
					return readDouble();
				case 0x06:
					return readString();
				case 0x09:
					return readArray();
				case 0x0A:
					return readObject();
				}
				throw new NotSupportedException("AMF3 marker " + marker);
			}

			private Amf3Array readArray()
			{
				int header = readU29();
				if ((header & 1) == 0)
				{
					// A reference indexes the table that arrays and objects share.
					return (Amf3Array)_objects[header >> 1];
				}
				Amf3Array array = new Amf3Array();
				// Registered before its contents are read, so a nested reference back to it
				// resolves.
				_objects.Add(array);
				for (string key = readString(); key.Length > 0; key = readString())
				{
					array.AssociativeArray[key] = readValue();
				}
				for (int i = header >> 1; i > 0; i--)
				{
					array.DenseArray.Add(readValue());
				}
				return array;
			}

			private Amf3Object readObject()
			{
				int header = readU29();
				if ((header & 1) == 0)
				{
					return (Amf3Object)_objects[header >> 1];
				}
				Amf3ClassDef classDef;
				if ((header & 2) == 0)
				{
					// Bit 1 clear: header >> 2 indexes an earlier class definition.
					classDef = _traits[header >> 2];
				}
				else
				{
					if ((header & 4) != 0)
					{
						throw new NotSupportedException("AMF3 externalizable objects are not supported");
					}
					string name = readString();
					List<string> properties = new List<string>();
					// header >> 4 is the sealed property count; bit 3 marks dynamic.
					for (int i = header >> 4; i > 0; i--)
					{
						properties.Add(readString());
					}
					classDef = new Amf3ClassDef(name, properties, (header & 8) != 0, false);
					_traits.Add(classDef);
				}
				Amf3Object value = new Amf3Object(classDef);
				// Registered before its properties, as the array is, so members can refer back to
				// it.
				_objects.Add(value);
				foreach (string name in classDef.Properties)
				{
					value[name] = readValue();
				}
				if (classDef.Dynamic)
				{
					for (string key = readString(); key.Length > 0; key = readString())
					{
						value[key] = readValue();
					}
				}
				return value;
			}

			private string readString()
			{
				int header = readU29();
				if ((header & 1) == 0)
				{
					return _strings[header >> 1];
				}
				string value = Utf(header >> 1);
				if (value.Length > 0)
				{
					_strings.Add(value);
				}
				return value;
			}

			private double readDouble()
			{
				byte[] bytes = new byte[8];
				for (int i = 0; i < 8; i++)
				{
					bytes[BitConverter.IsLittleEndian ? 7 - i : i] = (byte)Byte();
				}
				return BitConverter.ToDouble(bytes, 0);
			}

			private int readU29()
			{
				int value = 0;
				for (int i = 0; i < 3; i++)
				{
					int b = Byte();
					value = value << 7 | (b & 0x7F);
					if ((b & 0x80) == 0)
					{
						return value;
					}
				}
				// Up to three bytes give 7 bits each while the top bit is set; a fourth gives all
				// 8, so 0xFF 0xFF 0xFF 0xFF reads 0x1FFFFFFF.
				return value << 8 | Byte();
			}
		}
	}
}
