// Stand-in for the CircularBuffer library bundled with SRDebugger: a fixed-capacity ring buffer.
using System;
using System.Collections;
using System.Collections.Generic;

namespace CircularBuffer
{
	/// <summary>
	/// Keeps the last Capacity items; pushing onto a full buffer drops the item at the other end.
	/// Index 0 is the front (oldest).
	/// </summary>
	public class CircularBuffer<T> : IEnumerable<T>
	{
		readonly T[] m_buffer;
		int m_start;
		int m_size;

		public CircularBuffer(int capacity)
		{
			if (capacity < 1)
				throw new ArgumentException("Circular buffer cannot have negative or zero capacity.", "capacity");
			m_buffer = new T[capacity];
		}

		public int Capacity { get { return m_buffer.Length; } }

		public int Size { get { return m_size; } }

		public bool IsFull { get { return m_size == m_buffer.Length; } }

		public bool IsEmpty { get { return m_size == 0; } }

		public T this[int index]
		{
			get
			{
				CheckIndex(index);
				return m_buffer[(m_start + index) % m_buffer.Length];
			}
			set
			{
				CheckIndex(index);
				m_buffer[(m_start + index) % m_buffer.Length] = value;
			}
		}

		public T Front()
		{
			CheckIndex(0);
			return this[0];
		}

		public T Back()
		{
			CheckIndex(0);
			return this[m_size - 1];
		}

		/// <summary>Adds at the back; on a full buffer the front item is dropped.</summary>
		public void PushBack(T item)
		{
			if (IsFull)
			{
				m_buffer[m_start] = item;
				m_start = (m_start + 1) % m_buffer.Length;
			}
			else
			{
				m_buffer[(m_start + m_size) % m_buffer.Length] = item;
				m_size++;
			}
		}

		/// <summary>Adds at the front; on a full buffer the back item is dropped.</summary>
		public void PushFront(T item)
		{
			m_start = (m_start + m_buffer.Length - 1) % m_buffer.Length;
			m_buffer[m_start] = item;
			if (!IsFull)
				m_size++;
		}

		public void PopBack()
		{
			CheckIndex(0);
			m_buffer[(m_start + m_size - 1) % m_buffer.Length] = default(T);
			m_size--;
		}

		public void PopFront()
		{
			CheckIndex(0);
			m_buffer[m_start] = default(T);
			m_start = (m_start + 1) % m_buffer.Length;
			m_size--;
		}

		public void Clear()
		{
			Array.Clear(m_buffer, 0, m_buffer.Length);
			m_start = 0;
			m_size = 0;
		}

		public T[] ToArray()
		{
			T[] result = new T[m_size];
			for (int i = 0; i < m_size; i++)
				result[i] = this[i];
			return result;
		}

		public IEnumerator<T> GetEnumerator()
		{
			for (int i = 0; i < m_size; i++)
				yield return this[i];
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		void CheckIndex(int index)
		{
			if (index < 0 || index >= m_size)
				throw new IndexOutOfRangeException(string.Format("Cannot access index {0}. Buffer size is {1}", index, m_size));
		}
	}
}
