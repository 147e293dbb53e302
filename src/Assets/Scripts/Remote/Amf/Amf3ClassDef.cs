/*
 * Describes an AMF3 class trait by its name, its ordered property names and its dynamic and
 * externalizable flags, and compares traits by value over all four. Instances cannot change after
 * construction. Anonymous is the unnamed dynamic trait with no properties.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Amf
{
	public class Amf3ClassDef : IEquatable<Amf3ClassDef>
	{
		public static readonly Amf3ClassDef Anonymous = new Amf3ClassDef(string.Empty, Enumerable.Empty<string>(), true, false);

		public Amf3ClassDef(string name, IEnumerable<string> properties, bool dynamic, bool externalizable)
		{
			// A trait may be dynamic or externalizable, but not both.
			if (dynamic && externalizable)
			{
				throw new ArgumentException("AMF classes cannot be both dynamic and externalizable");
			}

			this.Name = name;
			// The properties are copied into a read-only list, so later changes to the passed
			// sequence do not affect this definition.
			this.Properties = properties.ToList().AsReadOnly();
			this.Dynamic = dynamic;
			this.Externalizable = externalizable;
		}

		public IList<string> Properties { get; private set; }
		public string Name { get; private set; }
		public bool Dynamic { get; private set; }
		public bool Externalizable { get; private set; }

		public override int GetHashCode()
		{
			// Properties are left out of the hash; definitions that Equals treats as equal share
			// name and flags, and so share the hash.
			return this.Name.GetHashCode() ^ (this.Dynamic ? 1 : 0) ^ (this.Externalizable ? 2 : 0);
		}

		public override bool Equals(object obj)
		{
			return this.Equals(obj as Amf3ClassDef);
		}

		public bool Equals(Amf3ClassDef other)
		{
			if (other == null)
			{
				return false;
			}

			if (ReferenceEquals(this, other))
			{
				return true;
			}

			if (this.Name != other.Name
				|| this.Dynamic != other.Dynamic
				|| this.Externalizable != other.Externalizable
				|| this.Properties.Count != other.Properties.Count)
			{
				return false;
			}

			// Order matters: the lists ["a","b"] and ["b","a"] are not equal.
			for (int i = 0; i < this.Properties.Count; i++)
			{
				if (this.Properties[i] != other.Properties[i])
				{
					return false;
				}
			}

			return true;
		}
	}
}
