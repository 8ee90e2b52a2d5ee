// Stand-in for the Pomelo .NET client's event dispatch (EventManager): request callbacks kept by
// request id and called once with the response; pushed routes and "disconnect" call every handler
// registered with on(). Handlers run on the socket's thread, as the library's do.
using System;
using System.Collections.Generic;
using Prime31;

namespace Pomelo.DotNetClient
{
	public class EventManager
	{
		readonly Dictionary<uint, Action<JsonObject>> _callBackMap = new Dictionary<uint, Action<JsonObject>>();
		readonly Dictionary<string, List<Action<JsonObject>>> _eventMap = new Dictionary<string, List<Action<JsonObject>>>();

		public void AddCallBack(uint id, Action<JsonObject> callback)
		{
			lock (this)
				_callBackMap[id] = callback;
		}

		public void InvokeCallBack(uint id, JsonObject data)
		{
			Action<JsonObject> callback;
			lock (this)
			{
				if (!_callBackMap.TryGetValue(id, out callback))
					return;
				_callBackMap.Remove(id);
			}
			invoke(callback, data);
		}

		public void AddOnEvent(string eventName, Action<JsonObject> callback)
		{
			lock (this)
			{
				List<Action<JsonObject>> list;
				if (!_eventMap.TryGetValue(eventName, out list))
					_eventMap[eventName] = list = new List<Action<JsonObject>>();
				list.Add(callback);
			}
		}

		public void InvokeOnEvent(string route, JsonObject data)
		{
			Action<JsonObject>[] callbacks;
			lock (this)
			{
				List<Action<JsonObject>> list;
				if (!_eventMap.TryGetValue(route, out list))
					return;
				callbacks = list.ToArray();
			}
			foreach (var callback in callbacks)
				invoke(callback, data);
		}

		// A throwing handler is reported and does not stop the socket's reading.
		internal static void invoke(Action<JsonObject> callback, JsonObject data)
		{
			try
			{
				callback(data);
			}
			catch (Exception e)
			{
				Console.Error.WriteLine("Pomelo handler failed: " + e);
			}
		}
	}
}
