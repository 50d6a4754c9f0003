/*
 * Creates one shared T lazily on the first read of Instance. The null check is repeated inside a
 * lock so that reads racing to be first create it under the lock.
 */
using System;

/// <summary>
/// 用于定义单例模式的泛型类
/// T用于存放类型
/// </summary>
/// <typeparam name="T">类型</typeparam>
public class Singleton<T> where T : new()
{
    private static readonly object objlock = new object();

    private static T instance;

    /// <summary>
    /// 构造函数
    /// </summary>
    public Singleton()
    {

    }

    /// <summary>
    /// 泛型属性
    /// 通过这个属性可以获取任何声明的单例
    /// </summary>
    public static T Instance
    {
        get
        {
            if (null == instance)
            {
                //等于null的时候加锁，提高效率
                lock (objlock)
                {
                    //防止线程不同步
                    if (null == instance)
                    {
                        // The new() constraint guarantees a parameterless constructor for this
                        // call; callers can still create other instances of T with new.
                        instance = Activator.CreateInstance<T>();
                    }
                }
            }
            return instance;
        }
    }
}
