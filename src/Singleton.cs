/*
 * Returns a single T per closed type, created on first access.
 */
using System;

public class Singleton<T> where T : class, new ()
{
	private static T instance;

    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                instance = Activator.CreateInstance<T>();
            }

            return instance;
        }
    }
}
