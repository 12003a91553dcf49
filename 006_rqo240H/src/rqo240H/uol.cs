/*
 * Holds a name, text, a data string, an auth mode limited to 0 or 1, and a selected flag, each
 * read or set through its own one-letter method.
 */
using System;
namespace rqo240H
{
	internal sealed class uol: System.ICloneable
	{
		private string name;
		private string text;
		private string data = "";
		private int authMode;
		private bool selected;
		public uol(): this("", "", "", 0)
		{
		}
		public uol(string name, string text, string data, int authMode)
		{
			this.name = name;
			this.text = text;
			this.data = data;
			selected = false;
			N(authMode);
		}
		public object Clone()
		{
			return MemberwiseClone();
		}
		/// <summary>
		/// Equal only to a string matching the name and never to another uol, while the hash stays
		/// the default identity hash.
		/// </summary>
		public override bool Equals(object other)
		{
			if (other is string)
			{
				return this.T().Equals(other);
			}
			return false;
		}
		public override int GetHashCode()
		{
			return base.GetHashCode();
		}
		/// <summary>
		/// Rejects any mode other than 0 or 1 with QbxmlException 890, including when the
		/// constructor calls it.
		/// </summary>
		public void N(int mode)
		{
			if (!(mode == 0 || mode == 1))
			{
				throw new QbxmlException(890, "Invalid AuthMode value.");
			}
			authMode = mode;
		}
		public void K(bool value)
		{
			selected = value;
		}
		public string T()
		{
			return name;
		}
		public string p()
		{
			return text;
		}
		public string C()
		{
			return data;
		}
		public int A()
		{
			return authMode;
		}
		public bool D()
		{
			return selected;
		}
	}
}
