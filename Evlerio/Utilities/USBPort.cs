/*
 * Buffers serial traffic in two 16384-byte ring buffers, where head is the next write index, tail
 * the next read index, and equal head and tail mean empty. Tx queues outgoing bytes and
 * PortTx(int) sends them, advancing the transmit tail. PortRx pulls incoming bytes, which RxPeek,
 * RxCount and RxControl inspect and RxEat consumes. OpenUSBPort must succeed first, and it resets
 * both rings.
 */
using System;
using System.IO.Ports;

namespace Evlerio.Utilities
{
	/// <summary>
	/// Serial port wrapper with circular transmit and receive buffers.
	/// </summary>
	public class USBPort
	{
		SerialPort	m_port = new SerialPort();

		byte[] m_TxBuffer = new byte[16384];
		int m_nTxBufferTail;
		int m_nTxBufferHead;

		byte[] m_RxBuffer = new byte[16384];
		int m_nRxBufferTail;
		int m_nRxBufferHead;


		public USBPort()
		{

		}
		
		/// <summary>
		/// Open comm port
		/// </summary>
		/// <param name="strPort">String ot form "COMxx"</param>
		/// <param name="nBaud">Baud rate</param>
		public bool OpenUSBPort(string strPort, int nBaud)
		{
			// Fails if the port is already open or strPort is not among the reported port names.
			if(m_port.IsOpen)
				return false;
			String[] ports = SerialPort.GetPortNames();
			int i;
			for(i=0; i< ports.Length; i++)
			{
				if (ports[i]!=strPort)
					continue;
				m_port.PortName = strPort;
				m_port.BaudRate = nBaud;
				m_port.DataBits = 8;
				m_port.Parity = Parity.None;
				m_port.StopBits = StopBits.Two;
				m_port.Handshake = Handshake.None;
				m_port.ReadBufferSize = 4096;
				m_port.Open();
				break;
			}
			if(i>=ports.Length)
				return false;

			RxClr();
			TxClr();
			return true;
		}

		public void CloseSerialPort()
		{
			m_port.Close();
			TxClr();
			RxClr();
		}


        #region Circular Buffers

		public void RxClr()
		{
			m_nRxBufferTail = 0;
			m_nRxBufferHead = 0;
		}

		public void TxClr()
		{
			m_nTxBufferTail = 0;
			m_nTxBufferHead = 0;
		}

		public int TxCount()
		{
			if (m_nTxBufferHead >= m_nTxBufferTail)
			{
				return (((m_nTxBufferHead) - (m_nTxBufferTail)));
			}
			else
			{
				// Wrapped case: head 10 and tail 16380 give 10 + 16384 - 16380 = 14 bytes.
				return (((m_nTxBufferHead) + 16384 - (m_nTxBufferTail)));
			}
		}

		public int RxCount()
		{
			if (m_nRxBufferHead >= m_nRxBufferTail)
			{
				return (((m_nRxBufferHead) - (m_nRxBufferTail)));
			}
			else
			{
				return (((m_nRxBufferHead) + 16384 - (m_nRxBufferTail)));
			}
		}

		public void RxEat(int nCount)
		{
			m_nRxBufferTail += nCount;
			if (m_nRxBufferTail >= 16384)
			{
				m_nRxBufferTail -= 16384;
			}
		}

		public  byte RxPeek(int nOffset)
		{
			int nTail;

			nTail = m_nRxBufferTail + nOffset;
			if (nTail >= 16384)
				nTail -= 16384;

			return m_RxBuffer[nTail];
		}


		public bool RxControl(string strRx)
		{
			int i;

			// Slides one byte at a time. On a match it consumes the string and returns true,
			// otherwise it drops the oldest byte. Once fewer bytes remain than strRx.Length, it
			// returns false.
			for (; (RxCount() >= strRx.Length); )
			{
				i = 0; string s = "";
				for (; i < strRx.Length; i++)
				{
					s += (char) RxPeek(i);
				}
				if (s == strRx)
				{
					RxEat(strRx.Length);
					return true;
				}
				RxEat(1);
			}
			return false;
		}

        #endregion

		#region	USB Communication

		public void PortRx()
		{
			int	t_nCount=0;
			int i;
			byte[] buff = new byte[4096];
			
			t_nCount =  m_port.BytesToRead;
            if (t_nCount > buff.Length)
                t_nCount = buff.Length;

			if(t_nCount>0)
                m_port.Read(buff, 0, t_nCount);
			
			// If the ring holds data and this batch would fill its free space, the batch is not
			// stored, though it was already read from the port. For example, tail 100 and head
			// 16000 leave 484 slots, so 484 or more bytes are dropped.
			if (m_nRxBufferTail != m_nRxBufferHead)
			{	
				if((m_nRxBufferTail < m_nRxBufferHead) 
					&& (t_nCount >= m_nRxBufferTail + 16384 - m_nRxBufferHead))
					return;
				if((m_nRxBufferTail > m_nRxBufferHead) 
					&& (t_nCount >= m_nRxBufferTail - m_nRxBufferHead))
					return;
			}
			
			for (i = 0; i < t_nCount; i++)
			{
				m_RxBuffer[m_nRxBufferHead] = buff[i];
				if (++m_nRxBufferHead >= 16384)
				{
					m_nRxBufferHead = 0;
				}
			}
		}


		public void PortTx(int nCount)
		{
			int t_nCount;
			
			// Splits the send at the array's end: tail 16380 and nCount 10 send 4 bytes, then 6
			// from index 0, leaving the tail at 6.
			if (m_nTxBufferTail + nCount < 16384)
			{
                m_port.Write(m_TxBuffer, m_nTxBufferTail, nCount);
			}
			else
			{
                int t_nFirst = 16384 - m_nTxBufferTail;
                t_nCount = nCount - t_nFirst;
                if (t_nFirst > 0)
                    m_port.Write(m_TxBuffer, m_nTxBufferTail, t_nFirst);
                if (t_nCount > 0)
                    m_port.Write(m_TxBuffer, 0, t_nCount);
			}
			m_nTxBufferTail += nCount;
			
			if (m_nTxBufferTail >= 16384)
			{
				m_nTxBufferTail -= 16384;
			}
		}

		/// <summary>
		/// Writes straight to the port; the transmit ring is neither used nor changed.
		/// </summary>
		public void PortTx(string str)
		{
            m_port.Write(str);
		}

		public void Tx(byte[] nBuf, int nOffset, int nSize)
		{
			int t_nTail;
			int i;
			
			if (nOffset + TxCount() >= 16384)
				return;
				
			t_nTail = m_nTxBufferHead + nOffset;
            if (t_nTail >= 16384)
                t_nTail -= 16384;

			for(i = 0;i < nSize;i++)
			{
				// Skips the slot just before the tail, so one slot stays empty and a full ring
				// never looks empty. A byte that would land there is dropped.
				if((t_nTail == 16384 -1) && (m_nTxBufferTail != 0)
					|| (t_nTail !=16384 -1) && (t_nTail !=m_nTxBufferTail - 1))
				{
					m_TxBuffer[t_nTail++] = nBuf[i];
					if (t_nTail >= 16384)
					{
						t_nTail = 0;
					}
				}
			}
			
			// The head lands after the last stored byte, so any gap left by nOffset counts as
			// queued data.
			m_nTxBufferHead = t_nTail;
		}
        #endregion
    }
}
