/*
 * Receives UDP datagrams on port 38998 on a background thread and hands them to GameManager
 * through two lists. Each nonempty datagram is copied into its own List<byte> and appended to
 * arrayFlip while flipFlop is true, arrayFlop otherwise. GameManager reads the other list, clears
 * it and toggles flipFlop.
 */
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;

public class UDPReceive : MonoBehaviour
{
    static UdpClient udp;
    Thread thread;
    public bool flipFlop = false;

    public GameManager gameManager;
    public List<List<byte>> arrayFlip = new List<List<byte>>();
    public List<List<byte>> arrayFlop = new List<List<byte>>();

    void Start()
    {
        thread = new Thread(new ThreadStart(ThreadMethod));
        thread.Start();
    }

    void Update()
    {
    }

    void ThreadMethod()
    {
        // Receive blocks until a datagram arrives, and the endpoint accepts any sender.
        udp = new UdpClient(38998);

        while (true)
        {
            IPEndPoint remoteEP = new IPEndPoint(IPAddress.Any, 38998);
            byte[] data = udp.Receive(ref remoteEP);

            if (data.Length > 0)
            {
                List<byte> listEntry = new List<byte>();

                listEntry.AddRange(data);

                if (flipFlop)
                {
                    arrayFlip.Add(listEntry);
                }
                else
                {
                    arrayFlop.Add(listEntry);
                }
            }
        }
    }

    /// <summary>
    /// Aborting the thread and closing the socket at quit ends the endless blocking receive loop.
    /// </summary>
    private void OnApplicationQuit()
    {
        if (thread != null)
        {
            thread.Abort();
        }
        if (udp != null)
        {
            udp.Close();
        }
    }
}
