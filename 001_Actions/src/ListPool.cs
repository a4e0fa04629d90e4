/*
 * Reuses List<T> instances through a static stack for each element type. Get pops a list or
 * allocates a new one, and Release clears a list and pushes it back.
 */
using System.Collections.Generic;

public static class ListPool<T>
{
    private static Stack<List<T>> stack = new Stack<List<T>>();

    public static List<T> Get()
    {
        if (stack.Count > 0)
        {
            return stack.Pop();
        }

        return new List<T>();
    }

    public static void Release(List<T> list)
    {
        list.Clear();
        stack.Push(list);
    }
}
