using System;
using System.Collections.Generic;

namespace Newtonsoft.Json.Utilities
{
  internal class ThreadSafeStore<TKey, TValue>
  {
    Dictionary<TKey, TValue> _store;
    readonly object _lock = new object();
    readonly Func<TKey, TValue> _creator;

    public ThreadSafeStore(Func<TKey, TValue> creator)
    {
      if (creator == null) throw new ArgumentNullException("creator");
      this._creator = creator;
    }

    public TValue Get(TKey key)
    {
      if (this._store == null)
        return this.AddValue(key);
      TValue obj;
      if (!this._store.TryGetValue(key, out obj))
        return this.AddValue(key);
      else
        return obj;
    }

    TValue AddValue(TKey key)
    {
      // The creator runs outside the lock, so two threads can both build a value for one key;
      // whichever is stored first is returned to both.
      TValue obj1 = this._creator(key);
      lock (this._lock)
      {
        if (this._store == null)
        {
          this._store = new Dictionary<TKey, TValue>();
          this._store[key] = obj1;
        }
        else
        {
          TValue obj2;
          if (this._store.TryGetValue(key, out obj2))
            return obj2;
          // Copy, then swap, so readers in Get, which take no lock, never see a dictionary being
          // changed.
          Dictionary<TKey, TValue> dictionary = new Dictionary<TKey, TValue>((IDictionary<TKey, TValue>)this._store);
          dictionary[key] = obj1;
          this._store = dictionary;
        }
        return obj1;
      }
    }
  }
}
