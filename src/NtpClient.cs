/*
 * Holds a time value, now, and a status flag, running. Awake and StartSyncTime set them to the
 * device clock and 0. GetNetworkTime asks an NTP server over UDP instead, stores the reply as
 * local time, and sets running to 0 on a reply or -1 when nothing was read.
 */
using UnityEngine;
using System;
using System.Net.Sockets;
using System.Net;


public class NtpClient : Singleton<NtpClient> {

	public DateTime now;
	public int running { get; private set; }

	// Use this for initialization
	void Awake () {
		running = -1;
		now = DateTime.Now;
		running = 0;
	}

	public void StartSyncTime () {
		now = DateTime.Now;
		running = 0;
	}

	private void GetNetworkTime() {
		byte[] ntpData = new byte[48];
		ntpData[0] = 0x1B;

		IPAddress[] addresses = Dns.GetHostEntry("pool.ntp.org").AddressList;
		IPEndPoint ipEndPoint = new IPEndPoint(addresses[0], 123);
		Socket socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
		socket.Connect(ipEndPoint);
		socket.Send(ntpData);
		socket.ReceiveTimeout = 10 * 1000;//10s

		int recv = socket.Receive(ntpData);
		Debug.Log("GetNetworkTime socket.Receive(ntpData) len = " + recv);

		socket.Close();


		if (recv > 0) {
			// Bytes 40-47 hold the reply's transmit timestamp as big-endian whole seconds since
			// 1900 UTC followed by a 32-bit fraction.
			ulong intPart = (ulong)ntpData[40] << 24 | (ulong)ntpData[41] << 16 | (ulong)ntpData[42] << 8 | (ulong)ntpData[43];
			ulong fracPart = (ulong)ntpData[44] << 24 | (ulong)ntpData[45] << 16 | (ulong)ntpData[46] << 8 | (ulong)ntpData[47];
			
			// The fraction becomes milliseconds after division by 2^32, so 0x80000000 adds 500.
			var milliseconds = (intPart * 1000) + ((fracPart * 1000) / 0x100000000L);
			now = (new DateTime(1900, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddMilliseconds((long)milliseconds)).ToLocalTime();

			running = 0;
		} else {
			running = -1;
		}
	}


}
