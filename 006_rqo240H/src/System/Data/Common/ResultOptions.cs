/*
 * Holds named options for a result in a map that keeps the first value set for each key. SetValue
 * ignores keys that are already present and returns this instance for chaining. GetBool returns
 * the default, false unless one is given, when the key is missing or its value is not a bool.
 * Builder wraps this same instance.
 */
namespace System.Data.Common
{
	public class ResultOptions
	{
		public ResultOptions SetValue(OptionKey key, object val)
		{
			this.SetIfAbsent(key, val);
			ResultOptions result = this;
			return result;
		}

		public bool GetBool(OptionKey key)
		{
			bool result = this.GetBool(key, false);
			return result;
		}

		public bool GetBool(OptionKey key, bool defaultVal)
		{
			object oval = this.GetValue(key);
			bool result;
			bool flag = oval is bool;
			if (flag)
			{
				result = (bool)oval;
			}
			else
			{
				result = defaultVal;
			}
			return result;
		}

		public OptionsBuilder Builder()
		{
			OptionsBuilder result = new OptionsBuilder(this);
			return result;
		}

		private void SetIfAbsent(OptionKey key, object val)
		{
			bool flag = !this.options.ContainsKey(key);
			if (flag)
			{
				this.options.Put(key, val);
			}
		}

		private object GetValue(OptionKey key)
		{
			bool flag = this.options.ContainsKey(key);
			object result;
			if (flag)
			{
				result = this.options.Get(key);
			}
			else
			{
				result = null;
			}
			return result;
		}

		private OptionMap<OptionKey, object> options = new OptionMap<OptionKey, object>();
	}
}
