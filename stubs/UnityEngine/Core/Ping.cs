// Stand-in for UnityEngine.Ping: an ICMP echo to an address, run in the background.
using System;
using System.Threading.Tasks;

namespace UnityEngine
{
    /// <summary>Pings an address; isDone once answered or failed, time in ms (-1 on failure).</summary>
    public sealed class Ping
    {
        volatile bool m_IsDone;
        int m_Time = -1;

        public Ping(string address)
        {
            this.ip = address;
            Task.Run(async () =>
            {
                try
                {
                    using (System.Net.NetworkInformation.Ping p = new System.Net.NetworkInformation.Ping())
                    {
                        System.Net.NetworkInformation.PingReply reply = await p.SendPingAsync(address, 4000).ConfigureAwait(false);
                        if (reply.Status == System.Net.NetworkInformation.IPStatus.Success) m_Time = (int)reply.RoundtripTime;
                    }
                }
                catch (Exception e)
                {
                    Debug.LogWarning("Ping " + address + ": " + e.Message);
                }
                finally
                {
                    m_IsDone = true;
                }
            });
        }

        public bool isDone { get { return m_IsDone; } }

        public int time { get { return m_IsDone ? m_Time : -1; } }

        public string ip { get; private set; }

        public void DestroyPing() { }
    }
}
