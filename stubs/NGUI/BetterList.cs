// Stand-in for NGUI's BetterList<T>: a growable list whose element count is the public field
// `size`, as the scripts read it.
public class BetterList<T>
{
	T[] buffer = new T[8];
	public int size = 0;

	public T this[int i]
	{
		get { return buffer[i]; }
		set { buffer[i] = value; }
	}

	public void Add(T item)
	{
		if (size == buffer.Length) System.Array.Resize(ref buffer, buffer.Length * 2);
		buffer[size++] = item;
	}

	// Empties the list but keeps its storage (ByteReader refills one list per row).
	internal void Clear()
	{
		System.Array.Clear(buffer, 0, size);
		size = 0;
	}
}
