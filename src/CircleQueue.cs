/*
 * Fixed-capacity ring buffer used as a FIFO; when full, Push overwrites the oldest element instead
 * of growing or failing. head is the oldest slot, tail the next slot to write, and size the number
 * of live elements. The indexer, FrontValue and TailValue read without removing, and Pop clears
 * the slot it takes.
 */
using System;
using System.Text;
using System.Runtime.CompilerServices;

public class CircleQueue<T>
{
    T[] data;
    int head;
    int tail;
    int size;

    /// <summary>
    /// cap must be at least 1, or Push has no slot to write.
    /// </summary>
    public CircleQueue(int cap)
    {
        data = new T[cap];
        head = 0;
        tail = 0;
        size = 0;
    }

    public int Count { get { return size; } }

    public void Push(T val)
    {
        data[tail] = val;
        tail = NextIndex(tail);
        // With cap 3 holding A,B,C (head 0, tail 0), Push(D) writes slot 0, moves tail to 1 and
        // head to 1, so the order is B,C,D.
        if (size == data.Length) {
            head = tail;
        } else {
            ++size;
        }
    }
    public bool Pop(out T val)
    {
        val = default(T);
        if (size == 0) {
            return false;
        }
        val = data[head];
        data[head] = default(T); // free reference in case it's GC managed
        head = NextIndex(head);
        --size;
        return true;
    }
    public T Pop()
    {
        T ret;
        Pop(out ret);
        return ret;
    }
    public T this[int idx]
    {
        // idx counts from the oldest element and is not checked against Count, so larger values
        // wrap onto stale or default slots.
        get { return data[(head + idx) % data.Length]; }
    }

    int NextIndex(int idx)
    {
        if (idx + 1 >= data.Length) {
            return 0;
        }
        return idx + 1;
    }

    int PrevIndex(int idx)
    {
        if (idx == 0) {
            return data.Length - 1;
        }
        return idx -= 1;
    }

    /// <summary>
    /// Prints every raw slot in storage order, not in queue order.
    /// </summary>
    public override string ToString()
    {
        var ret = new System.Text.StringBuilder();
        ret.Append(base.ToString());
        ret.Append("{ ");
        for (var i = 0; i < data.Length; ++i) {
            if (i != 0) { 
                ret.Append(", ");
            }
            var val = data[i];
            ret.Append(val);
        }
        ret.Append(" }");
        return ret.ToString();
    }
    public T TailValue 
    { 
        get { 
            if (size == 0) {
                return default(T);
            }
            // tail is one past the newest element, so the newest is at PrevIndex(tail).
            return data[PrevIndex(tail)];
        }
    }
    public T FrontValue 
    { 
        get { 
            if (size == 0) {
                return default(T);
            }
            return data[head];
        }
    }
}
