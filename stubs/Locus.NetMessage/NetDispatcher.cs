// Part of the Locus.NetMessage stand-in: hands work from the socket threads to the Unity main
// thread. Socket threads only Post; the queue is drained by ClientPeer.Update and by the waits on
// a response, both of which run on the main thread, so every call into game code (listener
// callbacks, [LidRPC] methods, DTO constructors and setters during decoding, custom serializers,
// response completion) happens there.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;

namespace Locus.NetMessage
{
	internal static class NetDispatcher
	{
		static readonly ConcurrentQueue<Action> s_queue = new ConcurrentQueue<Action>();
		static readonly List<NetConnection> s_connections = new List<NetConnection>();
		static bool s_draining;

		/// <summary>Queues work for the main thread (any thread).</summary>
		public static void Post(Action action)
		{
			s_queue.Enqueue(action);
		}

		/// <summary>Connections whose pending operations are checked for timeouts (main thread).</summary>
		public static void Track(NetConnection connection)
		{
			if (!s_connections.Contains(connection))
				s_connections.Add(connection);
		}

		public static void Untrack(NetConnection connection)
		{
			s_connections.Remove(connection);
		}

		/// <summary>
		/// Runs the queued work and completes timed-out operations (main thread). A call made from
		/// inside queued work returns at once, so callbacks never nest.
		/// </summary>
		public static void Drain()
		{
			if (s_draining)
				return;
			s_draining = true;
			try
			{
				Action action;
				while (s_queue.TryDequeue(out action))
				{
					try
					{
						action();
					}
					catch (Exception e)
					{
						NetLog.Error("exception in a network callback", e);
					}
				}

				double now = NetTime.Now;
				NetConnection[] connections = s_connections.ToArray();
				for (int i = 0; i < connections.Length; i++)
					connections[i].CheckTimeouts(now);
			}
			finally
			{
				s_draining = false;
			}
		}
	}
}
