// Stand-in for the Splyt analytics SDK: Splyt.Transaction and Splyt.Instrumentation. With no
// server, a transaction prints its begin and its end (one line each, with the properties and
// progress set on it) to the error stream, and is forgotten once ended.
using System;
using System.Collections.Generic;
using System.Text;

namespace Splyt
{
	public class Transaction
	{
		public enum TimeoutMode
		{
			Any = 0
		}

		private class State
		{
			public readonly Dictionary<string, object> Properties = new Dictionary<string, object>();
			public int Progress;
		}

		// The open transactions, by category and id: each call to Instrumentation.Transaction gives
		// a fresh handle on the same transaction, and what one handle sets goes out with the end
		// that another sends.
		private static readonly Dictionary<string, State> _open = new Dictionary<string, State>();

		private readonly string _category;
		private readonly string _transactionId;
		private readonly string _key;
		private readonly State _state;

		internal Transaction(string category, string transactionId)
		{
			_category = category;
			_transactionId = transactionId;
			_key = category + "/" + transactionId;
			if (!_open.TryGetValue(_key, out _state))
			{
				_state = new State();
				_open[_key] = _state;
			}
		}

		internal Dictionary<string, object> Properties
		{
			get { return _state.Properties; }
		}

		public Transaction setProperties(Dictionary<string, object> properties)
		{
			if (properties != null)
			{
				foreach (KeyValuePair<string, object> pair in properties)
				{
					Properties[pair.Key] = pair.Value;
				}
			}
			return this;
		}

		public void begin()
		{
			Print("begin", null);
		}

		public void begin(double timeout, TimeoutMode mode)
		{
			Print("begin", "timeout=" + timeout + "s mode=" + mode);
		}

		public void update(int progress)
		{
			_state.Progress = progress;
		}

		public void end()
		{
			end("success");
		}

		public void end(string result)
		{
			Print("end", "result=" + result);
			Close();
		}

		public void beginAndEnd()
		{
			Print("beginAndEnd", "result=success");
			Close();
		}

		private void Close()
		{
			_open.Remove(_key);
		}

		private void Print(string what, string detail)
		{
			StringBuilder line = new StringBuilder();
			line.Append("[Splyt] ").Append(what).Append(' ').Append(_category);
			if (!string.IsNullOrEmpty(_transactionId))
			{
				line.Append(" id=").Append(_transactionId);
			}
			if (!string.IsNullOrEmpty(detail))
			{
				line.Append(' ').Append(detail);
			}
			if (_state.Progress != 0)
			{
				line.Append(" progress=").Append(_state.Progress);
			}
			if (Properties.Count > 0)
			{
				line.Append(" {");
				bool first = true;
				foreach (KeyValuePair<string, object> pair in Properties)
				{
					if (!first)
					{
						line.Append(", ");
					}
					first = false;
					line.Append(pair.Key).Append('=').Append(pair.Value);
				}
				line.Append('}');
			}
			Console.Error.WriteLine(line.ToString());
		}
	}

	public static class Instrumentation
	{
		/// <summary>
		/// A transaction is named by its category: each call gives a fresh handle on it.
		/// </summary>
		public static Transaction Transaction(string category)
		{
			return new Transaction(category, null);
		}

		public static void updateDeviceState(Dictionary<string, object> state)
		{
			StringBuilder line = new StringBuilder("[Splyt] deviceState");
			if (state != null)
			{
				foreach (KeyValuePair<string, object> pair in state)
				{
					line.Append(' ').Append(pair.Key).Append('=').Append(pair.Value);
				}
			}
			Console.Error.WriteLine(line.ToString());
		}
	}
}
