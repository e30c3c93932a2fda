// Stand-in for the NGUI UI kit (BetterList): headless, written for this project.
using System;

/// A list that exposes its buffer: the first size items of buffer are the contents.
public class BetterList<T>
{
    public T[] buffer;
    public int size = 0;

    public delegate int CompareFunc(T left, T right);

    public T this[int i]
    {
        get { return buffer[i]; }
        set { buffer[i] = value; }
    }

    public void Add(T item)
    {
        if (buffer == null || size == buffer.Length)
        {
            T[] more = new T[buffer == null ? 32 : Math.Max(buffer.Length << 1, 32)];
            if (buffer != null && size > 0) Array.Copy(buffer, more, size);
            buffer = more;
        }
        buffer[size++] = item;
    }

    public void RemoveAt(int index)
    {
        if (buffer == null || index < 0 || index >= size) return;
        --size;
        Array.Copy(buffer, index + 1, buffer, index, size - index);
        buffer[size] = default(T);
    }

    public void Clear() { size = 0; }

    /// Stable sort of the first size items.
    public void Sort(CompareFunc comparer)
    {
        for (int i = 1; i < size; ++i)
        {
            T item = buffer[i];
            int j = i - 1;
            while (j >= 0 && comparer(buffer[j], item) > 0)
            {
                buffer[j + 1] = buffer[j];
                --j;
            }
            buffer[j + 1] = item;
        }
    }
}
