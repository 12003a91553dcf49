namespace rqo240H
{
	/// <summary>
	/// Base of the session and transport components: the timeout, config lines (Config), the wait of a
	/// caller on the worker, and the RecordToFile setting.
	/// </summary>
	internal class ConfigurableComponent : ComponentBase
	{
		/// <summary>Timeout in seconds.</summary>
		public int timeout;
		protected internal string recordFile = "";

		protected internal ConfigurableComponent(object sync)
			: base(sync)
		{
		}

		/// <summary>Log event; components that report logs override it.</summary>
		public virtual void Log(int level, string message)
		{
		}

		/// <summary>Reads ("Name") or writes ("Name=value") a config setting.</summary>
		public string Config(string config)
		{
			return Config(new ConfigLine(config));
		}

		protected internal virtual string Config(ConfigLine property)
		{
			if (property.IsNamed("RecordToFile"))
			{
				if (property.IsRead())
				{
					return recordFile;
				}
				recordFile = property.GetValue().Trim('"');
				return "";
			}
			throw new ComponentException(202, "Unknown config property name \"" + property.GetName() + "\".");
		}

		/// <summary>Waits up to the given milliseconds on the lock, letting the worker run.</summary>
		public void Wait(int milliseconds)
		{
			System.Threading.Monitor.Wait(syncRoot, milliseconds);
		}

		public virtual int CompareIgnoreCase(string first, string second)
		{
			return string.CompareOrdinal(first.ToLower(), second.ToLower());
		}

		public virtual int CompareOrdinal(string first, string second)
		{
			return string.CompareOrdinal(first, second);
		}
	}
}
