using System;
using System.Collections.Generic;

/// <summary>
/// A value seen through a getter and a setter (a PlayerPrefs entry, a material property...).
/// Value is read from the getter every time. A change is a set to a value that differs from the
/// current one: it raises Changed, then ChangedPassive. A handler added to Changed also runs at
/// once with the current value; ChangedPassive handlers run on changes only.
/// </summary>
public class Ref<T> : IValue<T>
{
    readonly Func<T> get;
    readonly Action<T> set;
    Action<T> changed;

    public event Action<T> ChangedPassive;

    public Ref(Func<T> get, Action<T> set)
    {
        this.get = get;
        this.set = set;
    }

    public event Action<T> Changed
    {
        add
        {
            changed += value;
            value(Value);
        }
        remove { changed -= value; }
    }

    public T Value
    {
        get { return get(); }
        set
        {
            var isChange = !EqualityComparer<T>.Default.Equals(get(), value);
            set(value);
            if (isChange)
            {
                if (changed != null) changed(value);
                if (ChangedPassive != null) ChangedPassive(value);
            }
        }
    }
}
