/*
 * Holds a set of public string, integer, flag and date fields. Equality and hashing depend only on
 * a: an instance equals another uoG with the same a, and also a string equal to a.
 */
using System;
namespace rqo240H
{
	internal sealed class uoG
	{
		public uoG()
		{
			this.a = "";
			o = 0;
			j = -1;
			l = -1;
			e = "";
			W = 0;
			c = y = this.K = g = u = p = v = this.T = J = this.x = I = this.a = "";
			fqc = false;
			fqd = false;
			b = "11";
			fqe = 0;
			fqf = false;
			fqg = false;
		}
		/// <summary>
		/// Sets a and o from the arguments and gives the remaining fields the same starting values
		/// as the parameterless constructor, with G also reset to -1.
		/// </summary>
		public uoG(string name, int kind)
		{
			this.a = name;
			o = kind;
			j = -1;
			l = -1;
			this.G = -1;
			e = "";
			W = 0;
			c = y = this.K = g = u = p = v = this.T = J = this.x = I = "";
			fqc = false;
			fqd = false;
			b = "11";
			fqg = false;
		}
		public override bool Equals(object other)
		{
			if (other == null)
			{
				return false;
			}
			if ((other is string && this.a.Equals(other)) || (other is uoG && this.a.Equals(((uoG)other).a)))
			{
				return true;
			}
			return false;
		}
		public override int GetHashCode()
		{
			return this.a.GetHashCode();
		}
		public string c;
		public string y;
		public string K;
		public string g;
		public string u;
		public string p;
		public string v;
		public string T;
		public string J;
		public string x;
		public string I;
		public string a;
		public string e = "";
		public int o = 0;
		public int W = 0;
		public int j = -1;
		public int l = -1;
		public int G = -1;
		public bool fqc = false;
		public bool fqd = false;
		public string b = "11";
		public int fqe = 0;
		public bool fqf = false;
		public System.DateTime f = new System.DateTime();
		public bool fqg = false;
	}
}
