// Stand-in for the Locus helper that runs coroutines on a hidden object that survives scene
// loads, so a wait does not depend on the behaviour that started it.
using System.Collections;
using UnityEngine;

namespace Locus.NetMessage
{
	/// <summary>
	/// Runs coroutines on a hidden, DontDestroyOnLoad object created on first use.
	/// </summary>
	public class StaticCoroutine : MonoBehaviour
	{
		static StaticCoroutine s_instance;

		public static Coroutine StartStaticCoroutine(IEnumerator routine)
		{
			if (s_instance == null)
			{
				GameObject host = new GameObject("StaticCoroutine");
				DontDestroyOnLoad(host);
				s_instance = host.AddComponent<StaticCoroutine>();
			}
			return s_instance.StartCoroutine(routine);
		}

		void Update()
		{
			// Keeps network callbacks flowing even when no ClientPeer is alive.
			NetDispatcher.Drain();
		}
	}
}
